/*
 * Keeps modem firmware in a local folder in line with the server's manifest. CheckUpdate downloads
 * the server manifest to a temp file and compares the version token of its first image filename
 * with the local one. When the server is newer, the temp path stays in tempManifest for
 * ApplyUpdate; otherwise it is deleted. ApplyUpdate downloads each listed image, moves the images
 * into the folder, swaps in the new manifest, and deletes old images the new manifest no longer
 * lists.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Specialized;
using System.Xml;

namespace UpdateWizard
{
    /// <summary>
    /// This class implements an update for Modem Firmware
    /// </summary>
    public class UpdateFirmware : UpdateBase
	{
        /// <summary>
        /// Fixed address: unlike the other updaters it is not passed through ServerBase, so the
        /// UpdateServer setting does not change it.
        /// </summary>
        private static string url_base = "http://www.calritra.example/support/firmware/current/";
        private string path;
        /// <summary>
        /// Temp path of the newer server manifest, or null when no update is pending; CheckUpdate
        /// sets it and ApplyUpdate reads it.
        /// </summary>
        private string tempManifest;

        /// <summary>
        /// Constructs the Firmware Update
        /// </summary>
        /// <param name="path">containing folder for the firmware, such as sys/lua/update</param>
        public UpdateFirmware( string path )
		{
            this.path = path;
		}

        public override string Description
        {
            get
            {
                return "Modem firmware";
            }
        }

        public override int UpdateWeight
        {
            get
            {
                // UpdatePage gives each updater a share of the bar in proportion to its weight, so
                // with only a PRL updater (weight 2) beside it, this one fills 10 of 12 parts.
                return 10;
            }
        }

        /// <summary>
        /// Checks for firmware updates
        /// </summary>
        /// <param name="status">label, to show activity messages</param>
        /// <param name="progress">progress bar, not used</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool CheckUpdate(Label status, ProgressBar progress, ref string msg)
        {
            OnControlThread(status, delegate { status.Text = "Downloading firmware manifest..."; });
            tempManifest = DownloadFile( url_base + "manifest.xml" );

            // Load local manifest.xml and read image file name
            XmlDocument xDocLocal = new XmlDocument();
            xDocLocal.Load(path + @"\manifest.xml");
            XmlNode filename = xDocLocal.SelectSingleNode("//image[1]/filename");
            // The version is the third underscore-separated part of the name before its first dot:
            // a name like fw_modem_123.bin yields 123, and a name with fewer than two underscores
            // throws.
            string fw1 = filename.InnerText.Split('.')[0].Split('_')[2];

            // Load downloaded manifest.xml and read image file name
            xDocLocal.Load(tempManifest);
            filename = xDocLocal.SelectSingleNode("//image[1]/filename");
            string fw2 = filename.InnerText.Split('.')[0].Split('_')[2];

            if (IsNewer(fw2, fw1))
            {
                UpdateBase.Log.Write(msg = "Modem firmware (" + fw1 + " to " + fw2 + ")");

                return true;
            }

            File.Delete(tempManifest);
            tempManifest = null;
            UpdateBase.Log.Write(msg = "Modem firmware " + fw1 + " is up-to-date");
            return false;
        }

        /// <summary>
        /// Update Firmware files
        /// </summary>
        /// <param name="status">label, to show activity messages</param>
        /// <param name="progress">progress bar to show update progress</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool ApplyUpdate(Label status, ProgressBar progress, ref string msg)
        {
            // Null when CheckUpdate found nothing newer or was not run, so no file is touched.
            if (tempManifest == null)
            {
                UpdateBase.Log.Write(msg = "Modem firmware is already up-to-date");
                return false;
            }

            // Load downloaded manifest.xml and directory update
            XmlDocument xDocLocal = new XmlDocument();
            xDocLocal.Load(tempManifest);

            StringDictionary updateSet = new StringDictionary();
            XmlNodeList images = xDocLocal.SelectNodes("//image/filename");
            for (int i = 0; i < images.Count; i++)
            {
                string image = images[i].InnerText;
                if (!IsInFolder(image))
                {
                    throw new Exception("Invalid firmware file name in manifest: " + image);
                }
                OnControlThread(status, delegate { status.Text = "Downloading " + image + "..."; });
                // Downloads fill the first 800 steps above 1000000: with 4 images, image 2 shows
                // 1000000 + 2*800/4 = 1000400.
                OnControlThread(progress, delegate { progress.Value = 1000000 + i * 800 / images.Count; });
                // A file name listed twice in the manifest is downloaded only once, since
                // updateSet maps each temp file to its destination.
                if (!updateSet.ContainsValue(path + @"\" + image))
                {
                    string tmp = DownloadFile(url_base + image );
                    if (tmp != null)
                    {
                        updateSet.Add(tmp, path + @"\" + image);
                    }
                }
            }

            int p = 0;
            foreach (string tmp in updateSet.Keys)
            {
                string fn = updateSet[tmp];
                OnControlThread(status, delegate { UpdateBase.Log.Write(status.Text = "Installing " + fn.Split('\\')[fn.Split('\\').Length - 1] + "..."); });
                // Installing fills steps 800 to 900; the delegate runs synchronously, so p
                // advances once per file.
                OnControlThread(progress, delegate { progress.Value =  1000800 + p++ * 100 / updateSet.Count; });
                if (File.Exists(fn))
                {
                    File.Delete(fn);
                }
                File.Move( tmp, fn );
            }

            // Load local manifest.xml to find the previous images
            xDocLocal.Load(path + @"\manifest.xml");

            // Update manifest.xml
            OnControlThread(status, delegate { UpdateBase.Log.Write(status.Text = "Replacing manifest.xml..."); });
            // The old manifest was read into xDocLocal just before this, so its image list
            // survives the replacement.
            File.Delete(path + @"\manifest.xml");
            File.Move(tempManifest, path + @"\manifest.xml");

            // Delete unused files
            images = xDocLocal.SelectNodes("//image/filename");
            for (int i = 0; i < images.Count; i++)
            {
                string image = images[i].InnerText;
                // Images just installed are kept, and names resolving outside the folder are never
                // deleted.
                if (updateSet.ContainsValue(path + @"\" + image) || !IsInFolder(image))
                {
                    continue;
                }
                OnControlThread(status, delegate { UpdateBase.Log.Write(status.Text = "Removing " + image + "..."); });
                OnControlThread(progress, delegate { progress.Value = 1000900 + i * 100 / images.Count; });
                File.Delete( path + @"\" + image );
            }

            UpdateBase.Log.Write(msg = "Modem firmware updated");
            return true;
        }

        private bool IsInFolder(string name)
        {
            string baseDir = Path.GetFullPath(path + @"\");
            string full = Path.GetFullPath(path + @"\" + name);
            // The resolved path must lie below the folder and not be the folder itself: with path
            // C:\fw, the name ..\x.bin resolves to C:\x.bin and an empty name to C:\fw\, and both
            // are rejected.
            return full.Length > baseDir.Length
                && full.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
	}
}

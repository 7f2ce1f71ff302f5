using System;
using System.Xml;
using System.IO;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace UpdateWizard
{
	/// <summary>
	/// This class implements an update for Preferred Roaming Lists
	/// </summary>
	public class UpdatePRL : UpdateBase
	{
        private static string url_base = ServerBase("http://www.calritra.example/support/") + "ace/current/";
        private string pathXML;
        private string pathPRL;
        private string tempPRLdef;
        private System.Collections.Generic.Dictionary<string, string> updateSet = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>
        /// Constructs the update
        /// </summary>
        /// <param name="pathXML">location of prl_mdn.xml and prl_actv.xml, such as "ace/sys/db/prl/xml"</param>
        /// <param name="pathPRL">location of prli*.prl files, such as "./ace/sys/db/prl"</param>
        public UpdatePRL(string pathXML, string pathPRL)
		{
            this.pathXML = pathXML;
            this.pathPRL = pathPRL;
		}

        public override string Description
        {
            get {
                return "Preferred Roaming Lists";
            }
        }

        public override int UpdateWeight
        {
            get {
                return 2;
            }
        }

        /// <summary>
		/// Checks for PRL updates
		/// </summary>
        /// <param name="status">label used to display download progress</param>
        /// <param name="progress">progress bar, not used</param>
        /// <param name="msg">output string to be displayed, if no error occured</param>
        /// <returns>true if an update is available, false otherwise</returns>
        public override bool CheckUpdate(Label status, ProgressBar progress, ref string msg)
        {
            OnControlThread(status, delegate { status.Text = "Downloading PRL definition..."; });
            tempPRLdef = DownloadFile( url_base + "XSL/prldef.xml" );

            // Load local prl_mdn.xml and process version
            XmlDocument xDocLocal = new XmlDocument();
            xDocLocal.Load(pathXML);
            string versionMajor = xDocLocal.SelectSingleNode("/body/version/@major").InnerText;
            string versionMinor = xDocLocal.SelectSingleNode("/body/version/@minor").InnerText;

            // Load downloaded PRL definition and process version
            xDocLocal.Load(tempPRLdef);
            string versionMajor2 = xDocLocal.SelectSingleNode("/body/version/@major").InnerText;
            string versionMinor2 = xDocLocal.SelectSingleNode("/body/version/@minor").InnerText;

            if (String.Compare(versionMajor2, versionMajor) != 0)
            {
                throw new Exception("Updated PRLs are not supported.\nPlease upgrade this application.");
            }

            if (IsNewer(versionMinor2, versionMinor))
            {
                updateSet.Add(tempPRLdef, pathXML);
                UpdateBase.Log.Write(msg = "PRLs (" + versionMinor + " to " + versionMinor2 + ")");
                return true;
            }

            File.Delete(tempPRLdef);
            tempPRLdef = null;
            UpdateBase.Log.Write(msg = "PRLs " + versionMinor + " are up-to-date");
            return false;
        }

        /// <summary>
        /// Update PRL files
        /// </summary>
        /// <param name="status">label used to downloaded PRL files name</param>
        /// <param name="progress">progress bar that trace download progress</param>
        /// <param name="msg">output string to be displayed, if no error occured</param>
        /// <returns>false if there was nothing to update, true if success</returns>
        public override bool ApplyUpdate(Label status, ProgressBar progress, ref string msg)
        {
            if (tempPRLdef == null)
            {
                msg = "PRLs are already up-to-date";
                return false;
            }

            // Load PRLdef tempFile and prl file list
            XmlDocument prlDefDoc = new XmlDocument();
            prlDefDoc.Load(tempPRLdef);

            XmlNodeList prlFiles = prlDefDoc.SelectNodes("//prlFile");
            for (int i = 0; i < prlFiles.Count; i++)
            {
                string prlFile = prlFiles[i].InnerText;
                if (!IsInFolder(prlFile))
                {
                    throw new Exception("Invalid PRL file name in definition: " + prlFile);
                }
                OnControlThread(status, delegate { status.Text = "Downloading " + prlFile + "..."; });
                OnControlThread(progress, delegate { progress.Value = 1000000 + i * 900 / prlFiles.Count; });
                if (!updateSet.ContainsValue(pathPRL + @"\" + prlFile))
                {
                    string tempPRL = DownloadFile(url_base + "prl/" + prlFile );
                    if (tempPRL != null)
                    {
                        updateSet.Add(tempPRL, pathPRL + @"\" + prlFile);
                    }
                }
            }

            int p = 0;
            foreach (string tmp in updateSet.Keys)
            {
                string fn = updateSet[tmp];
                OnControlThread(status, delegate { UpdateBase.Log.Write(status.Text = "Installing " + fn.Split('\\')[fn.Split('\\').Length - 1] + "..."); });
                OnControlThread(progress, delegate { progress.Value =  1000900 + p++ * 100 / updateSet.Count; });
                if (File.Exists(fn))
                {
                    File.Delete(fn);
                }
                File.Move( tmp, fn );
            }

            UpdateBase.Log.Write(msg = "PRLs updated");
            return true;
        }

        private bool IsInFolder(string name)
        {
            string baseDir = Path.GetFullPath(pathPRL + @"\");
            string full = Path.GetFullPath(pathPRL + @"\" + name);
            return full.Length > baseDir.Length
                && full.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
	}
}

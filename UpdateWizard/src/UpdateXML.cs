using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;

namespace UpdateWizard
{
    /// <summary>
    /// This class implements an update for an arbitrary local XML file.
    /// </summary>
    public class UpdateXML : UpdateBase
	{
        private static string url_base = ServerBase("http://www.calritra.example/support/") + "ace/current/config/";
        private string path;
        private string ns;
        private string tempFile;
        private string description;
        private string currentVer;
        private bool okToUpdate = true;

        /// <summary>
        /// Constructs an XML update object
        /// </summary>
        /// <param name="path">local file path of the XML file, e.g. path/file.xml</param>
        /// <param name="ns">Namespace (schema location) of the XML file</param>
        /// <param name="description">Description of configuration type, e.g. "App Config"</param>
        public UpdateXML( string path, string ns, string description )
		{
            this.path = path;
            this.ns = ns;
            this.description = description;
        }

        public override string Description
        {
            get {
                return description;
            }
        }

        /// <summary>
		/// Checks for XML updates
		/// </summary>
        /// <param name="status">label used to display download progress</param>
        /// <param name="progress">progress bar that trace download progress</param>
        /// <param name="msg">output string to be displayed, if no error occured</param>
        /// <returns>true if a new version was found, false otherwise</returns>
        public override bool CheckUpdate(Label status, ProgressBar progress, ref string msg)
        {
            OnControlThread(status, delegate { status.Text = "Downloading XML configurations..."; });
            tempFile = DownloadFile(url_base + ServerXMLMap.ServerFileName(ns));
            Application.DoEvents();

            XmlDocument xDocLocal = new XmlDocument();
            XmlDocument xDocOnline = new XmlDocument();

            // Unable to download new file
            if (tempFile == null)
            {
                msg = "";
                return false;
            }

            try
            {
                xDocLocal.Load(path);
            }
            catch
            {
                throw new FileNotFoundException("Local config file not found or not WELL FORMED\n" + path);
            }
            try
            {
                xDocOnline.Load(tempFile);
            }
            catch
            {
                throw new Exception("Server config file not found or not WELL FORMED\n" + tempFile);
            }

            // Retrieve the local version
            XmlNode xnLocal = xDocLocal.SelectSingleNode(@"/*[local-name()='" + XmlConvert.EncodeLocalName("{" + ns + "}VersionInfo") + @"']");
            if (xnLocal == null)
            {
                string existingNamespace = xDocLocal.DocumentElement.NamespaceURI;

                throw new Exception(string.Format("Unexpected Local File Content Type\n\tType expected: {0}\n\tCurrent: {1}", ns, existingNamespace));
            }

            // Check The Customer against the local and online
            XmlNode xnOnline = xDocOnline.SelectSingleNode(@"/*[local-name()='" + XmlConvert.EncodeLocalName("{" + ns + "}VersionInfo") + @"']");
            if (xnOnline == null)
            {
                string existingNamespace = xDocOnline.DocumentElement.NamespaceURI;

                throw new Exception(string.Format("Server Content Type incorrect\n\tType expected: {0}\n\tCurrent: {1}", ns, existingNamespace));
            }

            if (xnLocal.Attributes["Customer"].Value != xnOnline.Attributes["Customer"].Value)
            {
                msg = "Invalid Local Configuration";
                return false;
            }

            // See what the local version is
            xnLocal = xnLocal.Attributes["Major"];
            xnOnline = xnOnline.Attributes["Major"];
            string versionLocal = xnLocal.Value + ".";
            string versionOnline = xnOnline.Value + ".";

            // See what the online version is
            xnOnline = xDocOnline.SelectSingleNode(@"/*[local-name()='" + XmlConvert.EncodeLocalName("{" + ns + "}VersionInfo") + @"']/@Minor");
            xnLocal = xDocLocal.SelectSingleNode(@"/*[local-name()='" + XmlConvert.EncodeLocalName("{" + ns + "}VersionInfo") + @"']/@Minor");
            versionLocal += xnLocal.Value;
            versionOnline += xnOnline.Value;

            // Version has increased, load the pair of XSL files and check for FIELD DELETIONS
            if (versionOnline != versionLocal)
            {
                if (Description == "App Configuration")
                {
                    okToUpdate = false;
                    MessageBox.Show("The user will need to manually update application configurations after updating to this release.", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                currentVer = versionLocal;
                UpdateBase.Log.Write(msg = "New version found " + versionOnline);
                return true;
            }

            UpdateBase.Log.Write(msg = "Up to date with " + description + " (" + versionLocal + ")");
            return false;
        }

        /// <summary>
        /// Update XML file
        /// </summary>
        /// <param name="status">label used to downloaded XML file name</param>
        /// <param name="progress">progress bar that trace download progress</param>
        /// <param name="msg">output string to be displayed, if no error occured</param>
        /// <returns>false on failure, true if success</returns>
        public override bool ApplyUpdate(Label status, ProgressBar progress, ref string msg)
        {
            OnControlThread(status, delegate { status.Text = "Applying downloaded update..."; });
            UpdateBase.Log.Write("XML tempfile at: " + tempFile);
            UpdateBase.Log.Write("Updating file:   " + path);
            string backupPath = Path.GetTempFileName();
            UpdateManager updatePackage = new UpdateManager(path, tempFile);
            if (updatePackage.Hresult != 0)
            {
                throw new Exception(string.Format("Failed to update {0}\n\nDetail: {1}", path, updatePackage.ErrorText));
            }
            updatePackage.FireUpdateDelegate();


            UpdateBase.Log.Write(msg = "RF Configuration Tags: " + currentVer + " -> " + description + ServerXMLMap.Version(ns));

            return true;
        }
    }
}

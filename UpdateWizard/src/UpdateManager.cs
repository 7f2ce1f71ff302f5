using System;
using System.IO;
using System.Xml;

namespace UpdateWizard
{
    /// <summary>
    /// Replaces a local XML file with a downloaded one. The constructor checks both files (Hresult 0 when
    /// they can be used, else an error code with ErrorText); FireUpdateDelegate makes the replacement.
    /// </summary>
    public class UpdateManager
    {
        private string path;
        private string tempFile;
        private int hresult;
        private string errorText = "";

        public UpdateManager(string path, string tempFile)
        {
            this.path = path;
            this.tempFile = tempFile;
            try
            {
                new XmlDocument().Load(tempFile);
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))))
                {
                    throw new DirectoryNotFoundException("Folder not found: " + Path.GetDirectoryName(path));
                }
            }
            catch (Exception ex)
            {
                hresult = ex.HResult != 0 ? ex.HResult : -1;
                errorText = ex.Message;
            }
        }

        public int Hresult
        {
            get { return hresult; }
        }

        public string ErrorText
        {
            get { return errorText; }
        }

        public void FireUpdateDelegate()
        {
            File.Copy(tempFile, path, true);
            File.Delete(tempFile);
            UpdateBase.Log.Write("Replaced " + path);
        }
    }
}

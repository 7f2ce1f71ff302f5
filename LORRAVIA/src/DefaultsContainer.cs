using Alphaleonis.Win32.Filesystem;
using System.IO;
using System;
using File = Alphaleonis.Win32.Filesystem.File;

namespace LORRAVIA
{
    /// <summary>
    /// Serialization and persistence of a single, XML config file that is unique to the program and machine.
    /// 
    /// </summary>
    public abstract class DefaultsContainer : PropertyChangedRaiser, IXMLConvertible, IHasDefaults
    {

        /* ------------------ Serialization of any IHasDefaults Instance ------------------
         * 
         * DescriptionString -> overrideable to declare what the config file represents, see fileName...
         * fileName -> name of the persistent file stored for a given machine: e.g., a constant
         * appDataPath -> should define to the current user
         * 
         * Other Functions:
         * public bool SaveCurrentAsDefaults()
         * public void RestoreFromDefaults()
         */

        /// <summary>
        /// Overrideable string identifying what the defaults file represents...i.e., what class is serializing it.
        /// </summary>
        public abstract string DescriptionString { get; }

        /// <summary>
        /// Get the file name where the serialized container is housed on this machine.
        /// </summary>
        protected abstract string defaultFileName { get; }

        /// <summary>
        /// Get the path to store the attached file.
        /// </summary>
        protected abstract string appDataPath { get; }

        public abstract XObjectElement toXML(XObjectElement root, XDocumentWithMetadata xDoc);
        public abstract void fromXML(XObjectElement root, XDocumentWithMetadata xDoc);

        /// <summary>
        /// Store this boolean deinclude in a XML-based config file: e.g., snappy_opts.xml.
        /// </summary>
        public bool SaveCurrentAsDefaults()
        {
            try
            {
                // appDataPath must already exist; a missing directory makes File.Create throw and
                // the method return false.
                string full_path = string.Format(@"{0}\{1}", appDataPath, defaultFileName);

                // Create the xml defaults
                using (FileStream fileStream = File.Create(full_path)) { fileStream.Close(); } // Ensures file created.

                //// Ensure it is a normal file before trying to save (there are other flags that may be set, so use HasFlag)
                if (!File.GetAttributes(full_path).HasFlag(FileAttributes.ReadOnly))
                {
                    XDocumentWithMetadata xDoc = new XDocumentWithMetadata();
                    XObjectElement root = toXML(new XObjectElement("ResultsToUse", typeof(DefaultsContainer)), xDoc);
                    // The result of Save is not checked, so true is returned once the write has
                    // been attempted without an exception.
                    bool rslt = xDoc.Save(full_path, root, out string msg);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Restore a boolean deinclude structure from a persistent file: must match config file type that was stored.
        /// </summary>
        public void RestoreFromDefaults()
        {
            string full_path = string.Format(@"{0}\{1}", appDataPath, defaultFileName);

            // Now that we have the default values from above, store these values into the results to use class.
            // Create the xml defaults
            if (File.Exists(full_path))
            {
                try
                {
                    // load from from xml, then store
                    XDocumentWithMetadata xDoc = new XDocumentWithMetadata();

                    // load the results
                    XObjectElement root;
                    // Load failures and parse exceptions are swallowed, so the current values stay
                    // as they were.
                    root = xDoc.Load(full_path, out string msg);

                    if (root != null)
                    {
                        // parse data
                        fromXML(root, xDoc);
                    }

                }
                catch (Exception)
                {
                }
            }
            else
            {
                //nothing available --> restore to default settings
                SaveCurrentAsDefaults();
            }
        }
    }
}

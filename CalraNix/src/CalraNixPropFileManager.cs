/*
 * Lets the user choose a .rsdataprop file through WPF file dialogs and reads or writes a
 * CalraNixPropFile with it. Loading returns null when the dialog is cancelled, the chosen file is
 * missing, loading throws or no root element comes back. Saving does nothing on cancel, creates or
 * truncates the file, and writes the XML under a "Project" root only when the file lacks the
 * ReadOnly attribute.
 */
using Microsoft.Win32;
using LORRAVIA;
using System.IO;

namespace CalraNix
{
    public static class CalraNixPropFileManager
    {
        public const string FileFilter = "CalraNixProp Project File (*.rsdataprop)|*.rsdataprop";

        public static CalraNixPropFile LoadCalraNixPropFile()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            CalraNixPropFile result = null;
            dlg.Filter = FileFilter;
            // ShowDialog returns a nullable bool; both false and null count as cancel, which
            // leaves result null.
            if (dlg.ShowDialog().GetValueOrDefault())
            {
                string fileName = dlg.FileName;
                if (!File.Exists(fileName))
                {
                    return null;
                }
                XDocumentWithMetadata xdoc = new XDocumentWithMetadata();
                LORRAVIA.XObjectElement xElement = null;
                try
                {
                    // Any exception from loading gives null instead of reaching the caller; the
                    // metadata output is discarded.
                    xElement = xdoc.Load(fileName, out _);
                }
                catch (System.Exception)
                {
                    return null;
                }
                if (xElement != null)
                {
                    result = new CalraNixPropFile();
                    result.fromXML(xElement, xdoc);
                }
            }
            return result;
        }

        public static void SaveCalraNixPropFile(CalraNixPropFile fileToSave)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = FileFilter;
            string fileName;
            if (dlg.ShowDialog().GetValueOrDefault())
            {
                fileName = dlg.FileName;
            }
            else
            {
                return;
            }
            CalraNixPropFile valueToSave = fileToSave;
            using (FileStream s = File.Create(fileName))
            {
                // The stream from File.Create is closed before xDoc.Save writes to the same path
                // by name.
                s.Close();

                // With the ReadOnly attribute set, nothing is written and the method ends without
                // any signal to the caller.
                if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                {
                    LORRAVIA.XDocumentWithMetadata xDoc = new LORRAVIA.XDocumentWithMetadata();
                    // The root element is named "Project" and tagged with this type, matching the
                    // element that LoadCalraNixPropFile hands to fromXML.
                    LORRAVIA.XObjectElement xRoot = new LORRAVIA.XObjectElement("Project", typeof(CalraNixPropFile));
                    LORRAVIA.XObjectElement xElement = valueToSave.toXML(xRoot, xDoc);
                    string DatafileMetadata;
                    xDoc.Save(fileName, xElement, out DatafileMetadata);
                 }
            }
        }
    }
}

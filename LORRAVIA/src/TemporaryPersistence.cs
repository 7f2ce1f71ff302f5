/*
 * Builds unique temporary file paths inside one per-application folder under the system temp path,
 * and deletes the recorded files when the WPF application exits. Only paths from the instance
 * method getTemporaryFile are recorded, so files named through the static helpers are not removed
 * on exit.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Path = Alphaleonis.Win32.Filesystem.Path;
using File = Alphaleonis.Win32.Filesystem.File;
using Directory = Alphaleonis.Win32.Filesystem.Directory;
using System.Reflection;

namespace LORRAVIA
{
    public class TemporaryPersistence
    {
        List<string> _tempFiles;
        public TemporaryPersistence(Application app)
        {
            app.Exit += CleanupHandler;
            _tempFiles = new List<string>();
        }
        public static string getTemporaryDirectory()
        {
            //get the temporary directory
            string proc = "RFC";
            try
            {
                // Reading the title throws when the attribute is absent, and the catch keeps the
                // fallback name.
                proc = ((System.Reflection.AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(System.Reflection.AssemblyTitleAttribute))).Title;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }

            // Folder name is the temp path plus "DallatixTemp" plus the entry assembly title, or
            // "RFC" if reading the title throws.
            string tempFolder = Path.GetTempPath() + "DallatixTemp" + proc;
            // The folder is created on demand, so callers can write into the returned path
            // straight away.
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            return tempFolder;
        }
        public string getTemporaryFile(string prefix, string ext)
        {
            string name = get_temp_file(prefix, ext);
            _tempFiles.Add(name);
            return name;
        }
        public static string get_temp_file(string prefix, string ext)
        {
            // Example: prefix "log", ext "TXT" gives "<temp folder>\log.<guid>.txt"; an empty
            // prefix gives "<guid>.txt".
            ext = ext.ToLower();
            if (!ext.StartsWith("."))
            {
                ext = '.' + ext;
            }

            string prefix1 = prefix;
            if (prefix != "")
            {
                prefix1 = prefix + ".";
            }
            return getTemporaryDirectory() + Path.DirectorySeparatorChar + prefix1 + Guid.NewGuid() + ext;

        }
        public void CleanupHandler(object sender, ExitEventArgs args)
        {
            // Recorded paths whose files were never created or were already removed are skipped.
            foreach (string fn in _tempFiles)
            {
                if (File.Exists(fn))
                {

                    File.Delete(fn);
                }
            }
        }

    }
}

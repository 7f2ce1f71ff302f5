using System;

namespace UpdateWizard
{
    /// <summary>
    /// Maps the namespace of a local XML file to its file name on the update server and to the format
    /// version of that file this application reads.
    /// </summary>
    public class ServerXMLMap
    {
        private static readonly string[][] map =
        {
            new string[] { "http://updates.example/WebAce/modemdef", "modemdef.xml", "1" },
        };

        public static string ServerFileName(string ns)
        {
            return Find(ns)[1];
        }

        public static string Version(string ns)
        {
            return " (format " + Find(ns)[2] + ")";
        }

        private static string[] Find(string ns)
        {
            foreach (string[] entry in map)
            {
                if (entry[0] == ns)
                {
                    return entry;
                }
            }
            throw new ArgumentException("No server file known for " + ns);
        }
    }
}

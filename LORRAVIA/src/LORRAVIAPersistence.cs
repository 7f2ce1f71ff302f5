using System.Text.RegularExpressions;

namespace LORRAVIA
{
    public static class LORRAVIAPersistence
    {
        /// <summary>
        /// Windows drops spaces at the end of file and folder names, so a path is kept without
        /// them: the spaces at the end of the path are removed, and with
        /// <paramref name="trimEachFolder"/> also those at the end of every folder name in it.
        /// A null path is returned as null.
        /// </summary>
        public static string getPathWithoutSpacesAtEnd(string path, bool trimEachFolder)
        {
            if (path == null)
            {
                return null;
            }
            if (trimEachFolder)
            {
                path = Regex.Replace(path, @" +(?=[\\/])", "");
            }
            return path.TrimEnd(' ');
        }
    }
}

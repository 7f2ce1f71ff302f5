namespace LORRAVIA
{
    /// <summary>
    /// Marshal file filters for use with file dialogs (typically OpenFileDialog objects).
    /// @since 8.13.2023
    /// </summary>
    public class FileFilterUtil
    {
        /// <summary>
        /// Define a file filter based on a label and list of extensions.  This filter can be merged into others.
        /// </summary>
        /// <typeparam name="text">example: AXY Records</typeparam>
        /// <typeparam name="exts">axy, snr</typeparam>
        /// <returns>string</returns>
        public static string GetFilter(string lab, params string[] exts)
        {
            // A blank label or null extension list yields an empty filter, which Merge then skips.
            if(string.IsNullOrWhiteSpace(lab) || exts == null)
            { return ""; }

            string items = "";
            for (int i = 0; i < exts.Length; i++)
            {
                string ext = exts[i];
                if (!string.IsNullOrEmpty(ext)) // add non-empty to tokenized string
                { items += ((items.Length > 0 ? ";" : "") + "*."+ext); }
            }
            if(string.IsNullOrWhiteSpace(items))
            { return ""; }
            else
            { return lab+"|"+ items; }
        }

        /// <summary>
        /// Merge the filters using the proper delimiter.
        /// </summary>
        /// <typeparam name="lab_ext"></typeparam>
        /// <returns></returns>
        public static string Merge(params string[] lab_ext)
        {
            string list = "";
            if (lab_ext == null)
            {
                return list;
            }

            for (int i = 0; i < lab_ext.Length; i++)
            {
                string filter = lab_ext[i];
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    // Filter pairs are joined with '|'; blank entries are skipped.
                    list += ((list.Length > 0 ? "|" : "") + filter);
                }
            }

            return list;
        }
    }
}

/*
 * Reads a paired index text file and binary data file: the index holds a signature line followed
 * by a tree of headings, and the binary file holds a signature followed by values found through
 * byte offsets taken from that tree. Open checks both signatures and builds the SubSection tree
 * with ReadTOC; OpenIdx does the same for the index alone. When the index asks for it, Open first
 * extracts the binary file from a one-entry zip archive into a temporary file. The Seek methods
 * move the binary stream to a section's offset and record that section in last_sub, and the Read
 * overloads then decode values in sequence, either as raw binary or, in debug mode, as
 * length-prefixed ASCII text. Close releases the readers and deletes the temporary file unless it
 * is being kept until application exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows;
using Alphaleonis.Win32.Filesystem;
using File = Alphaleonis.Win32.Filesystem.File;
using Path = Alphaleonis.Win32.Filesystem.Path;


namespace LORRAVIA
{
    /// <summary>
    /// Holds the parsed index tree and the open readers as shared state for one opened pair at a
    /// time; each Open or OpenIdx starts a new tree.
    /// </summary>
    public class BinIdxReader
    {
        /// <summary>
        /// Expected first line of the index file; ZIP_SIGNATURE marks an index whose binary file is
        /// inside a zip archive, and either one may carry a "_DEBUG" suffix.
        /// </summary>
        public const string IDX_SIGNATURE = "RFCBINIDXFILE1_IDX";
        /// <summary>
        /// Compared against the first bytes of the binary file, read as ASCII with one byte per
        /// character.
        /// </summary>
        public const string BIN_SIGNATURE = "RFCBINIDXFILE1_BIN";
        public const string ZIP_SIGNATURE = "RFCBINIDXFILE1_IDX_ZIP";

        /// <summary>
        /// One node of the heading tree: name is the heading title, pos is the byte offset in the
        /// binary file that Seek moves to, tokens are the non-heading index lines that follow the
        /// heading, and subs are the child headings in file order.
        /// </summary>
        protected class SubSection
        {
            internal string name;
            internal List<string> tokens;
            internal long pos;
            internal SubSection parent;
            internal List<SubSection> subs;

            /// <summary>
            /// Only the root is built directly; every other node comes from add_sub, which sets its
            /// parent.
            /// </summary>
            internal SubSection()
            {
                parent = null;
                pos = 0;

                tokens = new List<string>();
                subs = new List<SubSection>();
            }

            /// <summary>
            /// Appends the child in file order and returns it, so that ReadTOC can make it the
            /// current node.
            /// </summary>
            internal SubSection add_sub(string section_name, long file_pos){
                SubSection sub = new SubSection();
                sub.pos = file_pos;
                sub.name = section_name;
                sub.parent = this;
                subs.Add(sub);
                return sub;
            }

            /// <summary>
            /// Exact, case-sensitive match; if names repeat, the first child in order wins, and
            /// null means there is no match.
            /// </summary>
            internal SubSection find_sub(string section_name) {
                return subs.Find(s => s.name == section_name);
            }
        }
        
        
        /// <summary>
        /// Root of the heading tree, whose children are the top-level sections; it is null before
        /// the first Open and after Close, and the seek methods check for that.
        /// </summary>
        protected SubSection sub_root;
        /// <summary>
        /// Node reached by the most recent successful seek; the one-argument SeekToSubSection
        /// searches its children.
        /// </summary>
        protected SubSection last_sub;
        protected BinaryReader bin_reader;
        protected StreamReader idx_reader;

        /// <summary>
        /// Set only by read_idx_signature; switches the Read overloads to the text encoding.
        /// </summary>
        protected bool m_debug_mode;
        protected bool m_is_zip;
        /// <summary>
        /// Path of the binary file extracted from the zip archive; Close or delete_temp_files
        /// deletes it.
        /// </summary>
        protected string m_temp_file_to_delete;
        /// <summary>
        /// When true, Close leaves the extracted file in place so a later Open can reuse it, and
        /// delete_temp_files removes it when the application exits.
        /// </summary>
        protected bool m_retain_temp_uncompressed;

        public BinIdxReader() {
            sub_root = null;
            last_sub = null;
            m_debug_mode = false;
            m_is_zip = false;
            m_retain_temp_uncompressed = false;
        }

        /// <summary>
        /// Subscribes CleanupHandler to the WPF application's Exit event, so Application.Current
        /// must exist; each call adds one more subscription.
        /// </summary>
        public void set_keep_uncompressed_till_end() {
            m_retain_temp_uncompressed = true;
            Application.Current.Exit += CleanupHandler;
        }

        /// <summary>
        /// Opens and parses only the index, found by replacing filePath's extension with
        /// idx_extension; this opens no binary reader. On success the index reader stays open until
        /// Close.
        /// </summary>
        public bool OpenIdx(string filePath, string idx_extension)
        {
            bool rslt = true;
            // A fresh root, so headings from a previously opened index are not merged into the new
            // tree.
            sub_root = new SubSection();
            last_sub = null;

            try
            {
                FileStream m_idx = File.Open(Path.ChangeExtension(filePath, idx_extension),
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read);
                idx_reader = new StreamReader(m_idx);
            }
            catch
            {
                rslt = false;
                idx_reader = null;
            }

            if (rslt)
            {
                // The signature check consumes the first line, so ReadTOC starts at the headings.
                rslt = read_idx_signature();
            }

            if (rslt)
            {
                rslt = ReadTOC();
            }
            
            // On failure the index reader is closed here, while sub_root keeps whatever part of
            // the tree ReadTOC built before it stopped.
            if (!rslt)
            {
                if (idx_reader != null)
                {
                    idx_reader.Close();
                }
                return false;
            }

            return rslt;
        }

        /// <summary>
        /// Opens the index and binary files that share filePath's base name, each with its own
        /// extension; a zipped binary is instead taken from filePath with a .zip extension. Both
        /// signatures are checked before the tree is read, and on failure both readers are closed.
        /// </summary>
        public bool Open(string filePath, string idx_extension, string bin_extension)
        {
            bool rslt = true;
            sub_root = new SubSection();
            last_sub = null;


            try
            {
                FileStream m_idx = File.Open(Path.ChangeExtension(filePath, idx_extension),
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read);
                idx_reader = new StreamReader(m_idx);
            }
            catch
            {
                rslt = false;
                idx_reader = null;
            }

            if (rslt)
            {
                rslt = read_idx_signature();
            }

            // Default binary path; it is replaced below by the extracted temporary file when the
            // binary is zipped.
            string path_to_bin = Path.ChangeExtension(filePath, bin_extension);


            if (rslt)
            {
                if (m_is_zip)
                {
                    // Extraction is skipped only when retention is on and a file kept from an
                    // earlier Open exists; that file is then opened again.
                    if (!m_retain_temp_uncompressed || m_temp_file_to_delete == null) //it can be held over...
                    {
                        string zip_path_to_open = Path.ChangeExtension(filePath, "zip");
                        rslt = uncompress_zip(zip_path_to_open, bin_extension);
                    }
                    path_to_bin = m_temp_file_to_delete;
                }
            }

            // This runs whatever rslt is, and rslt is never set back to true, so the cleanup below
            // still closes whatever was opened.
            try
            {
                FileStream m_bin = File.Open(path_to_bin,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read);
                bin_reader = new BinaryReader(m_bin);
            }
            catch
            {
                rslt = false;
                bin_reader = null;
            }

            // The signature is read right after opening, which leaves the binary stream positioned
            // just after the signature bytes.
            if (rslt)
            {
                rslt = read_bin_signature();
            }

            if (rslt)
            {
                // The tree is read last, once both files have passed their signature checks.
                rslt = ReadTOC();
            }

            if (!rslt)
            {
                if (idx_reader != null)
                {
                    idx_reader.Close();
                }
                if (bin_reader != null)
                {
                    bin_reader.Close();
                }
                return false;
            }

            return rslt;
        }

        /// <summary>
        /// Closes the readers and drops the tree, so the seek methods return false until the next
        /// Open.
        /// </summary>
        public void Close()
        {
            // Requires a prior Open or OpenIdx; after OpenIdx alone the binary reader is null.
            bin_reader?.Close();
            idx_reader.Close();

            // The extracted file is deleted here only when it isn't being kept until exit;
            // clearing the path makes the next zipped Open extract again.
            if (!m_retain_temp_uncompressed && m_temp_file_to_delete != null && m_temp_file_to_delete.Length > 0 )
            {
                if (File.Exists(m_temp_file_to_delete))
                {
                    File.Delete(m_temp_file_to_delete);
                }

                m_temp_file_to_delete = null;
            }

            sub_root = null;
            last_sub = null;
        }

        /// <summary>
        /// Looks up a top-level section and moves the binary stream to its offset; last_sub changes
        /// only when the seek succeeds.
        /// </summary>
        public bool SeekToSection(string name)
        {
            if (sub_root == null)
            {
                return false;
            }

            SubSection tmp = sub_root.find_sub(name);
            if (tmp == null)
            {
                return false;
            }

            if (Seek(tmp))
            {
                last_sub = tmp;
                return true;
            }
    
            return false;
        }

        /// <summary>
        /// Searches the children of last_sub, so calls can walk down one level at a time:
        /// SeekToSection("A"), then SeekToSubSection("B"), then SeekToSubSection("C") reaches
        /// A/B/C.
        /// </summary>
        public bool SeekToSubSection(string name)
        {
            if (sub_root == null || last_sub == null)
            {
                return false;
            }

            SubSection tmp = last_sub.find_sub(name);
            if (tmp == null)
            {
                return false;
            }

            if (Seek(tmp))
            {
                last_sub = tmp;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves a two-level path from the root, independent of last_sub, and then makes the
        /// node it finds current.
        /// </summary>
        public bool SeekToSubSection(string section_name, string subsection_name)
        {
            if (sub_root == null)
            {
                return false;
            }

            SubSection tmp_parent = sub_root.find_sub(section_name);
            if (tmp_parent == null)
            {
                return false;
            }

            SubSection tmp = tmp_parent.find_sub(subsection_name);
            if (tmp == null)
            {
                return false;
            }

            if (Seek(tmp))
            {
                last_sub = tmp;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the binary reader from Open; succeeds when the stream reports that it landed
        /// exactly on the stored offset.
        /// </summary>
        protected bool Seek(SubSection sub)
        {
            return bin_reader.BaseStream.Seek(sub.pos, SeekOrigin.Begin) == sub.pos;
        }

        /// <summary>
        /// Like GetSections and GetSectionTokens, this needs a tree from Open or OpenIdx, because
        /// sub_root is not checked for null.
        /// </summary>
        public bool HasSection(string name)
        {
            return sub_root.find_sub(name) != null; 
        }

        public bool HasSubSection(string section_name, string sub_name)
        {
            SubSection tmp_parent = sub_root.find_sub(section_name);
            if (tmp_parent == null)
            {
                return false;
            }

            return tmp_parent.find_sub(sub_name) != null;
        }

        /// <summary>
        /// Names of the top-level sections in index order, with duplicates kept.
        /// </summary>
        public void GetSections(out List<string> sections)
        {
            sections = new List<string>();

            foreach (SubSection x in sub_root.subs)
            {
                sections.Add(x.name);
            }
        }

        /// <summary>
        /// On success, tokens is the node's own list rather than a copy, so changing it changes the
        /// stored tree; on failure, it is a new empty list.
        /// </summary>
        public bool GetSectionTokens(string section_name, out List<string> tokens)
        {
            tokens = new List<string>();

            SubSection tmp = sub_root.find_sub(section_name);
            if (tmp != null)
            {
                tokens = tmp.tokens;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same contract as GetSectionTokens for a two-level path, but it also returns false when
        /// no tree has been built.
        /// </summary>
        public bool GetSubSectionTokens(string section_name, string subsection_name, out List<string> tokens)
        {
            tokens = new List<string>();

            if (sub_root == null)
            {
                return false;
            }

            SubSection tmp_parent = sub_root.find_sub(section_name);
            if (tmp_parent == null)
            {
                return false;
            }

            SubSection tmp = tmp_parent.find_sub(subsection_name);
            if (tmp == null)
            {
                return false;
            }
            
            tokens = tmp.tokens;

            return true;
        }

        /// <summary>
        /// Debug form is ASCII text: a five-byte header whose third byte is one base-52 digit
        /// giving the text length, then the text, then two more bytes that are read and skipped.
        /// For example, header byte 'c' gives length 2, so four bytes are read and "42" parses to
        /// 42. Otherwise a 4-byte little-endian integer is read.
        /// </summary>
        public void Read(out int val)
        {
            if (m_debug_mode)
            {
                byte[] lenbytes = bin_reader.ReadBytes(5);
                int len = base52toInt(lenbytes[2]);
                byte[] valbytes = bin_reader.ReadBytes(len + 2);
                string valstr = Encoding.ASCII.GetString(valbytes, 0, len);

                val = Convert.ToInt32(valstr);
                return;
            }

            val = bin_reader.ReadInt32();
        }

        public void Read(out double val)
        {
            if (m_debug_mode)
            {
                byte[] lenbytes = bin_reader.ReadBytes(5);
                int len = base52toInt(lenbytes[2]);
                byte[] valbytes = bin_reader.ReadBytes(len + 2);
                string valstr = Encoding.ASCII.GetString(valbytes, 0, len);

                val = Convert.ToDouble(valstr);
                return;
            }

            val = bin_reader.ReadDouble();
        }

        /// <summary>
        /// Debug form is eight bytes whose sixth byte is a character, false only when it is '0';
        /// binary form is one byte, false only when it is zero.
        /// </summary>
        public void Read(out bool val)
        {
            if (m_debug_mode)
            {
                byte[] boolbytes = bin_reader.ReadBytes(8);
                val = boolbytes[5] != '0';
                return;
            }

            byte b = bin_reader.ReadByte();
            val = b != 0;
        }

        /// <summary>
        /// The debug length uses three base-52 digits from header bytes 1 to 3, allowing up to
        /// 52³−1 = 140607 characters; the binary form is a 4-byte length followed by that many
        /// bytes. Both are decoded as ASCII, so bytes above 127 become '?'.
        /// </summary>
        public void Read(out string val)
        {
            if (m_debug_mode)
            {
                byte[] lenbytes = bin_reader.ReadBytes(5);
                int len = base52toInt(lenbytes[1], lenbytes[2], lenbytes[3]);
                byte[] valbytes = bin_reader.ReadBytes(len + 2);
                val = Encoding.ASCII.GetString(valbytes, 0, len);
                return;
            }

            int len2 = bin_reader.ReadInt32();
            byte[] valbytes2 = bin_reader.ReadBytes(len2);
            val = Encoding.ASCII.GetString(valbytes2);
        }

        /// <summary>
        /// Builds the tree from the index lines after the signature. A heading line starts with one
        /// or more '#', and their count is its level; it is followed by two lines, the byte offset
        /// and then the title. Other lines become tokens of the current heading, and those before
        /// the first heading are dropped.
        /// </summary>
        protected bool ReadTOC()
        {
            string tocline = null;
            bool success = false;
            // Level of currentSub; the first heading is always attached to the root and leaves
            // this at 1.
            int depth = 1;
            SubSection currentSub = sub_root;

            try
            {
                do
                {
                    success = true;

                    tocline = idx_reader.ReadLine();
                    if (tocline != null)
                    {
                        int sub_count = 0;
                        for (int i = 0; i < tocline.Length; i++)
                        {
                            if ('#' != tocline[i])
                            {
                                break;
                            }

                            sub_count++;
                        }

                        if (sub_count > 0)
                        {
                            // A heading may be at most one level deeper than the current one, so
                            // after a level-1 heading a "###" line fails the read.
                            if ((sub_count - depth) > 1)
                            {
                                success = false;
                                break;
                            }

                            string numstr = idx_reader.ReadLine();
                            string sub_title = idx_reader.ReadLine();
                            if (sub_title == null || sub_title.Length == 0 || numstr == null || numstr.Length == 0)
                            {
                                success = false;
                                break;
                            }

                            long pos = Convert.ToInt64(numstr);

                            // The first heading always becomes a top-level section, however many
                            // '#' it has.
                            if (currentSub == sub_root)
                            {
                                currentSub = sub_root.add_sub(sub_title, pos);
                            }
                            else
                            {
                                if (sub_count == depth)
                                {
                                    //sibling of current
                                    currentSub = currentSub.parent.add_sub(sub_title, pos);
                                }
                                else if (sub_count > depth)
                                {
                                    //child of current
                                    currentSub = currentSub.add_sub(sub_title, pos);
                                }
                                else if (sub_count < depth)
                                {
                                    //need to go up to parent's depth until it is a sibling of this one
                                    for (int i = depth; sub_count < i; i--)
                                    {
                                        currentSub = currentSub.parent;
                                    }
                                    // After climbing once per level of difference, currentSub sits
                                    // at the new heading's level. For example, at depth 3 a
                                    // level-1 heading climbs twice to the level-1 ancestor and is
                                    // added as that node's sibling.
                                    currentSub = currentSub.parent.add_sub(sub_title, pos);
                                }

                                // Records the level of the node just added, so the next heading is
                                // compared against it.
                                depth = sub_count;
                            }
                        }
                        else if(currentSub != sub_root)
                        {
                            // Token lines are stored exactly as read, without trimming or
                            // splitting.
                            currentSub.tokens.Add(tocline);
                        }
                    }
                }
                while (tocline != null);
            }
            catch (Exception )
            {
                // Any exception, such as an offset line that isn't a number, makes the whole read
                // fail.
                return false;
            }
            
            return success;
        }

        /// <summary>
        /// Scans top-level names from last to first, so the latest match in index order is
        /// returned; returns an empty string when no name matches.
        /// </summary>
        public string get_last_sub_title_that_includes_string(string test)
        {
            for (int i = sub_root.subs.Count-1; i >= 0; i--)
            {
                if (sub_root.subs[i].name.Contains(test))
                {
                    return sub_root.subs[i].name;
                }
            }

            return "";
        }

        /// <summary>
        /// For each top-level name containing test, splits the name on test and parses the last
        /// piece as an int, returning the largest value, or -1 when nothing matches. For example,
        /// test "run_" with sections "run_3" and "run_12" gives pieces "3" and "12", so the result
        /// is 12; a name equal to test leaves no pieces and is skipped.
        /// </summary>
        public int get_highest_unique_id(string test)
        {
            string[] split = new string[] { test };
            int max = -1;

            for (int i = sub_root.subs.Count - 1; i >= 0; i--)
            {
                if (sub_root.subs[i].name.Contains(test))
                {
                    string[] split_find = sub_root.subs[i].name.Split(split, StringSplitOptions.RemoveEmptyEntries);
                    if (split_find.Length > 0)
                    {
                        int id = int.Parse(split_find[split_find.Length - 1]);
                        if (id > max)
                        {
                            max = id;
                        }
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Accepts four first lines: the index or zip signature, each with or without the "_DEBUG"
        /// suffix.
        /// </summary>
        protected bool read_idx_signature()
        {
            m_is_zip = false;
            m_debug_mode = false;
            string test = idx_reader.ReadLine();
            if (test == IDX_SIGNATURE)
            {
                return true;
            }
            
            // Zip and debug flags are only ever set here, and are cleared first, so they do not
            // carry over if the same instance opens another file.
            if (test == ZIP_SIGNATURE)
            {
                m_is_zip = true;
                return true;
            }

            if (test == IDX_SIGNATURE + "_DEBUG")
            {
                m_debug_mode = true;
                return true;
            }

            if (test == ZIP_SIGNATURE + "_DEBUG")
            {
                m_debug_mode = true;
                m_is_zip = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads as many bytes as the signature has characters; a shorter file returns fewer bytes
        /// and fails the length check.
        /// </summary>
        protected bool read_bin_signature()
        {
            //read bin signature
            byte[] buf = bin_reader.ReadBytes(BIN_SIGNATURE.Length);
            if (buf != null)
            {
                if (buf.Length == BIN_SIGNATURE.Length)
                {
                    string test = Encoding.ASCII.GetString(buf);
                    if (test == BIN_SIGNATURE)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 'a' to 'z' map to 0 to 25 and 'A' to 'Z' map to 26 to 51; any other byte goes through
        /// the second formula.
        /// </summary>
        protected int base52toInt(byte b)
        {
            if (b >= 'a' && b <= 'z')
            {
                return b - 'a';
            }
            return b - 'A' + 26; //A-Z is 26 characters
        }

        /// <summary>
        /// Three digits, most significant first: 'a', 'b', 'C' give 0·2704 + 1·52 + 28 = 80.
        /// </summary>
        protected int base52toInt(byte b1, byte b2, byte b3)
        {
            int val = 0;
            val += base52toInt(b1) * 52 * 52;
            val += base52toInt(b2) * 52;
            val += base52toInt(b3);

            return val;
        }

        /// <summary>
        /// Accepts only an archive with exactly one entry, which is extracted to a new temporary
        /// path recorded in m_temp_file_to_delete; any exception returns false.
        /// </summary>
        protected bool uncompress_zip(string filePath, string bin_extension)
        {
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(filePath))
                {
                    if (archive.Entries.Count != 1)
                    {
                        return false;
                    }

                    m_temp_file_to_delete = getTemporaryFile(bin_extension);
                    archive.Entries[0].ExtractToFile(m_temp_file_to_delete);

                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Builds a path in the directory from TemporaryPersistence using a new GUID and the given
        /// extension; the file itself is not created here.
        /// </summary>
        protected string getTemporaryFile(string ext)
        {
            string temp_dir = TemporaryPersistence.getTemporaryDirectory();
            string filename_path = temp_dir + Path.DirectorySeparatorChar + Guid.NewGuid() + "." + ext;

            return filename_path;
        }

        public void CleanupHandler(object sender, ExitEventArgs args)
        {
            delete_temp_files();
        }

        /// <summary>
        /// Acts only when retention is on, the reverse of the condition in Close; clearing the path
        /// makes a second call do nothing.
        /// </summary>
        public void delete_temp_files()
        {
            if (m_retain_temp_uncompressed && m_temp_file_to_delete != null && m_temp_file_to_delete.Length > 0)
            {
                if (File.Exists(m_temp_file_to_delete))
                {
                    File.Delete(m_temp_file_to_delete);
                }

                m_temp_file_to_delete = null;
            }
        }
    }
}

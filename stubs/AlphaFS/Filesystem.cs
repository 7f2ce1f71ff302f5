// Stand-in for AlphaFS (Alphaleonis.Win32.Filesystem), which fails on Linux: forwards the members the code calls to System.IO.
using System.IO;
using System.Text;

namespace Alphaleonis.Win32.Filesystem
{
    /// <summary>
    /// Paths go straight to System.IO, so none of AlphaFS's own long-path handling on Windows
    /// applies here.
    /// </summary>
    public static class File
    {
        public static FileStream Create(string path) => System.IO.File.Create(path);
        public static bool Exists(string path) => System.IO.File.Exists(path);
        public static void Delete(string path) => System.IO.File.Delete(path);
        public static FileAttributes GetAttributes(string path) => System.IO.File.GetAttributes(path);
        public static FileStream Open(string path, FileMode mode) => System.IO.File.Open(path, mode);
        public static FileStream Open(string path, FileMode mode, FileAccess access) => System.IO.File.Open(path, mode, access);
        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share) => System.IO.File.Open(path, mode, access, share);
        public static void WriteAllText(string path, string contents) => System.IO.File.WriteAllText(path, contents);
        public static void WriteAllText(string path, string contents, Encoding encoding) => System.IO.File.WriteAllText(path, contents, encoding);
    }

    public static class Directory
    {
        public static bool Exists(string path) => System.IO.Directory.Exists(path);
        public static DirectoryInfo CreateDirectory(string path) => System.IO.Directory.CreateDirectory(path);
    }

    public static class Path
    {
        public static readonly char DirectorySeparatorChar = System.IO.Path.DirectorySeparatorChar;
        public static string GetTempPath() => System.IO.Path.GetTempPath();
        public static string ChangeExtension(string path, string extension) => System.IO.Path.ChangeExtension(path, extension);
        public static string GetFileNameWithoutExtension(string path) => System.IO.Path.GetFileNameWithoutExtension(path);
    }
}

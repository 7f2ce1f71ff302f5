/*
 * Reads and writes whole files asynchronously from byte arrays, streams and JSON, and defines
 * IOType, which pairs a FileMode with a FileAccess and an optional truncate flag and opens the
 * FileStream that most writes use. The stream overloads rely on FastCopyToAsync, which copies
 * straight into or out of a MemoryStream's exposed buffer, so one side must be such a stream; the
 * caller then sets that stream's position itself. WriteFileAsync_BackupOld copies a file's
 * existing contents to a hidden ".back" file before overwriting it. The JSON helpers either own a
 * FileHandle for a single call or work on one the caller keeps open.
 */
using LORRAVIAJson;
using System;
using System.IO;
using System.Threading.Tasks;

namespace LORRAVIA.IO
{
    public static class FileIO
    {
        /// <summary>
        /// Runs the write inside Task.Run, so even the synchronous part before the first await
        /// (computing the count, opening the file) happens on a thread-pool thread instead of the
        /// caller's; the returned task completes when the inner write and flush do.
        /// </summary>
        public static Task WriteFileAsync_DedicatedThread(string filepath, byte[] buffer, int offset = 0, int maxcount = int.MaxValue, IOType? ioType = null)
        {
            return Task.Run(async () => { await WriteFileAsync(filepath, buffer, offset, maxcount, ioType); });
        }
        /// <summary>
        /// The file is opened with ioType (a FileHandle passes its own), by default overwritten or created.
        /// </summary>
        public static async Task WriteFileAsync(string filepath, byte[] buffer, int offset = 0, int maxcount = int.MaxValue, IOType? ioType = null)
        {
            // The byte count is the rest of the buffer after offset, capped by maxcount; e.g. a
            // 10-byte buffer with offset 4 and the default maxcount writes 6 bytes.
            int count = Math.Min(buffer.Length - offset, maxcount);
            // Without an ioType the file is opened with FileMode.Create, so an older, longer file
            // leaves no trailing bytes behind.
            using (FileStream fs = (ioType ?? IOType.OverwriteOrCreateNew).Open(filepath))
            {
                await fs.WriteAsync(buffer, offset, count).Continue();
                await fs.FlushAsync().Continue();
            }
        }

        /// <summary>
        /// Rejects a source whose bytes from the current position on reach int.MaxValue, since
        /// FastCopyToAsync carries lengths and offsets as int.
        /// </summary>
        private static void AssertFSLimit(Stream src)
        {
            if (src.Length - src.Position >= 2147483647L) //2GB
                throw new ArgumentOutOfRangeException("Source stream larger than 2GB limit.");
        }
        /// <summary>
        /// Returns the copy task directly instead of being async because C# forbids out parameters
        /// on async methods, so nbytes is fixed before any I/O starts. The MemoryStream side's
        /// position is never moved here, which is why callers set it afterward.
        /// </summary>
        private static Task FastCopyToAsync(Stream dest, Stream src, out int nbytes)
        {
            int srcRemaining = (int)src.Length - (int)src.Position;
            // Default count is the smaller of what the source has left and the room between the
            // destination's position and its current length; e.g. 70 bytes left and 40 bytes of
            // room gives 40. This is the count used when reading into a MemoryStream destination's
            // buffer at its position.
            nbytes = Math.Min(srcRemaining, (int)dest.Length - (int)dest.Position);
            // When the source is a MemoryStream with an exposed buffer, its bytes are written
            // straight from the underlying array and the count becomes the whole remainder
            // whatever the destination's length; e.g. Position 30 of Length 100 writes 70 bytes
            // starting at array index s.Offset + 30.
            if (src is MemoryStream msrc && msrc.TryGetBuffer(out ArraySegment<byte> s))
            {
                nbytes = srcRemaining;
                return dest.WriteAsync(s.Array, s.Offset + (int)src.Position, nbytes);
            }
            else if (dest is MemoryStream mdest && mdest.TryGetBuffer(out ArraySegment<byte> d))
                return src.ReadAsync(d.Array, d.Offset + (int)dest.Position, nbytes);
            else
                throw new ArgumentException("This path is unused. Remove this exception (and use the default method) or handle this case more optimally.");
        }

        /// <summary>
        /// Copies src from its current position to its end into a created or truncated file; src
        /// must be a MemoryStream with an exposed buffer, or FastCopyToAsync throws.
        /// </summary>
        public static async Task WriteFileAsync(string filepath, Stream src, bool advanceStream = true)
        {
            // Checked before the file is opened, so an oversized stream leaves an existing file
            // untouched instead of truncated.
            AssertFSLimit(src);
            using (FileStream fs = IOType.OverwriteOrCreateNew.Open(filepath))
            {
                long oldPos = src.Position;
                await FastCopyToAsync(fs, src, out int nbytes).Continue();
                // The copy reads src's array without moving src, so the position is set here: with
                // advanceStream it lands after the copied bytes (30 + 70 = 100 in the example
                // above), otherwise it returns to where it started.
                src.Position = advanceStream ? oldPos + nbytes : oldPos;
                await src.FlushAsync().Continue();
            }
        }

        /// <summary>
        /// Copies src from its current position to its end into destfile, truncating an existing
        /// backup so a shorter copy leaves no stale tail.
        /// </summary>
        private static async Task CreateHiddenBackupFileAsync(FileStream src, string destfile)
        {
            // Tested before opening, because OpenOrCreate creates the file and File.Exists would
            // then always be true.
            bool preExists = File.Exists(destfile);
            using (FileStream dest = IOType.ReadOverwriteOrCreateNew.Open(destfile))
            {
                await src.CopyToAsync(dest).Continue();
                await src.FlushAsync().Continue();
            }
            // Only a newly created backup is marked hidden; an existing one keeps the attributes
            // it already had.
            if (!preExists)
                File.SetAttributes(destfile, File.GetAttributes(destfile) | FileAttributes.Hidden);
        }
        /// <summary>
        /// Overwrites filepath with the buffer slice, first saving any existing contents to
        /// filepath + ".back"; a missing file is simply created and no backup is made.
        /// </summary>
        public static async Task WriteFileAsync_BackupOld(string filepath, byte[] buffer, int offset = 0, int maxcount = int.MaxValue)
        {
            // Must be read before the open below, which creates a missing file.
            bool fileExists = File.Exists(filepath);
            int count = Math.Min(buffer.Length - offset, maxcount);
            // Opened read-write without truncation so the old contents are still there to back up;
            // the stream starts at position 0, so the backup receives the whole file.
            using (FileStream sourcefs = IOType.ReadWriteOrCreateNew.Open(filepath))
            {
                if (fileExists)
                    await CreateHiddenBackupFileAsync(sourcefs, filepath + ".back").Continue();

                // After the backup copy the position sits at the old end; setting the length to
                // zero empties the file and pulls the position back to 0, so the new bytes start
                // the file.
                if (fileExists)
                    sourcefs.SetLength(0);
                await sourcefs.WriteAsync(buffer, offset, count).Continue();
                await sourcefs.FlushAsync().Continue();
            }
        }

        /// <summary>
        /// Reads at most maxcount bytes, bounded by the file's length and the buffer's room after
        /// offset, in one ReadAsync call, and returns the count that call reports, which can be
        /// less than requested.
        /// </summary>
        public static async ValueTask<int> ReadFileAsync(string filepath, byte[] buffer, int offset = 0, int maxcount = int.MaxValue)
        {
            using (FileStream fs = File.OpenRead(filepath))
            {
                // E.g. a 500-byte file, a 1000-byte buffer and offset 100 gives min(maxcount,
                // min(500, 900)) = 500.
                int count = Math.Min(maxcount, Math.Min((int)fs.Length, buffer.Length - offset));
                return await fs.ReadAsync(buffer, offset, count).Continue();
            }
        }
        /// <summary>
        /// Copies the file into dest, which must be a MemoryStream with an exposed buffer; the
        /// count is the smaller of the file's length and the room between dest's position and
        /// dest's current length, so dest must already be long enough.
        /// </summary>
        public static async ValueTask<int> ReadFileAsync(string filepath, Stream dest, bool advanceStream = true)
        {
            using (FileStream fs = File.OpenRead(filepath))
            {
                long oldPos = dest.Position;
                await FastCopyToAsync(dest, fs, out int nbytes).Continue();
                // The bytes land in dest's array without moving dest, so the position is advanced
                // by nbytes here or left at oldPos.
                dest.Position = advanceStream ? (oldPos + nbytes) : oldPos;
                // Returns the count planned by FastCopyToAsync, not a count reported by the read.
                return nbytes;
            }
        }

        /// <summary>
        /// debugMode selects a DebugFileHandle, which is also passed true as its third argument;
        /// otherwise a plain FileHandle is returned.
        /// </summary>
        public static FileHandle GetFileHandle(string filepath, IOType ioType, bool debugMode = false)
        {
            return debugMode ? new DebugFileHandle(filepath, ioType, true) : new FileHandle(filepath, ioType);
        }
        /// <summary>
        /// Owns the handle for this one call: opens it with create-or-truncate, writes the JSON,
        /// flushes, then disposes it.
        /// </summary>
        public static async Task WriteJsonFileAsync<T>(string filepath, T data, bool debugMode = false)
        {
            using (FileHandle file = GetFileHandle(filepath, IOType.OverwriteOrCreateNew, debugMode))
            {
                await file.WriteJsonAsync(data).Continue();
                await file.FlushAsync().Continue();
            }
        }
        /// <summary>
        /// Always uses a plain FileHandle with IOType.Read, whose FileMode.Open never creates the
        /// file; this path has no debug option.
        /// </summary>
        public static async ValueTask<T> ReadJsonFileAsync<T>(string filepath)
        {
            using (FileHandle file = new FileHandle(filepath, IOType.Read))
            {
                T data = await file.ReadJsonAsync<T>().Continue();
                await file.FlushAsync().Continue();
                return data;
            }
        }
        /// <summary>
        /// Works on a handle the caller owns and leaves it open; disposing it stays the caller's
        /// job.
        /// </summary>
        public static async Task WriteJsonFileAsync<T>(FileHandle file, T data)
        {
            await file.WriteJsonAsync(data).Continue();
            await file.FlushAsync().Continue();
        }
        /// <summary>
        /// Counterpart that reads from a caller-owned handle and leaves it open.
        /// </summary>
        public static async ValueTask<T> ReadJsonFileAsync<T>(FileHandle file)
        {
            T data = await file.ReadJsonAsync<T>().Continue();
            await file.FlushAsync().Continue();
            return data;
        }
    }

    /// <summary>
    /// IO Type for opening new FileStreams.
    /// </summary>
    public struct IOType
    {
        /// <summary>
        /// Private, so only the preset fields below define open modes; truncate asks Open to empty
        /// an existing file after opening it.
        /// </summary>
        private IOType(FileMode mode, FileAccess access, bool truncate = false)
        {
            Mode = mode;
            Access = access;
            _truncate = truncate;
        }
        /* -------------------------
            * e.g> new IOType(FileMode.Append, FileAccess.Write, false)
            * 
                 IfExists\NotExist |  CreateNew   CreateNotExist   Open             OpenOrCreate   Truncate       Append
            ------------------------+--------------------------------------------------------------------------------------
                 R                  | throw         read           read             read           error          error
                 W                  | throw         write<new>     write<overwrite> write          overwrite      append
                 RW                 | throw         all<new>       all              all            error          error
        
         * -------------------------*
            Notes of particular interest:
            - OpenOrCreate | FileAccess.ReadWrite
                = Opens file in read-write mode if the file exists,
                    otherwise creates a new file and opens in read-write mode.
            ------------------------*/

        public readonly FileMode Mode;
        public readonly FileAccess Access;
        /// <summary>
        /// Emulates truncation for combinations the table marks as an error with read access, so a
        /// file can be overwritten while staying readable.
        /// </summary>
        private readonly bool _truncate;

        /// <summary>
        /// E.g. Access = Read (1) and access = Write (2): the mask ~1 clears every bit but bit 0,
        /// leaving 0, which is not 2, so false; with Access = ReadWrite (3) the result is 2 and the
        /// check passes.
        /// </summary>
        public bool Has(FileAccess access)
        {
            // MaskBits clears the bits set in its mask, so masking by the complement of Access keeps
            // the requested bits that Access grants; true only when every requested bit is granted.
            return ((uint)access).MaskBits(~(uint)Access) == (uint)access;
        }
        /// <summary>
        /// Throws InvalidOperationException, with no message, when any requested access bit is not
        /// granted.
        /// </summary>
        public void Assert(FileAccess access)
        {
            if (!Has(access))
                throw new InvalidOperationException();
        }
        public FileStream Open(string filepath)
        {
            // Existence is checked before File.Open, because OpenOrCreate would otherwise make it
            // true; a newly created file is already empty and needs no truncation.
            bool truncateDelegated = _truncate && File.Exists(filepath);
            var file = File.Open(filepath, Mode, Access);
            if (truncateDelegated)
                file.SetLength(0);
            return file;
        }

        /// <summary>
        /// Presets named after the table above: those on FileMode.Open or Truncate need the file to
        /// exist, CreateNew needs it absent, and Create, OpenOrCreate and Append accept either.
        /// ReadOverwrite and ReadOverwriteOrCreateNew are the truncate-flag variants.
        /// </summary>
        public static readonly IOType
            Read = new IOType(FileMode.Open, FileAccess.Read),
            Write = new IOType(FileMode.Open, FileAccess.Write),
            ReadWrite = new IOType(FileMode.Open, FileAccess.ReadWrite),
            Overwrite = new IOType(FileMode.Truncate, FileAccess.Write),
            ReadOverwrite = new IOType(FileMode.Open, FileAccess.ReadWrite, true),
            WriteNew = new IOType(FileMode.CreateNew, FileAccess.Write),
            ReadWriteNew = new IOType(FileMode.CreateNew, FileAccess.ReadWrite),
            WriteOrCreateNew = new IOType(FileMode.OpenOrCreate, FileAccess.Write),
            ReadWriteOrCreateNew = new IOType(FileMode.OpenOrCreate, FileAccess.ReadWrite),
            ReadOverwriteOrCreateNew = new IOType(FileMode.OpenOrCreate, FileAccess.ReadWrite, true),
            OverwriteOrCreateNew = new IOType(FileMode.Create, FileAccess.Write),
            AppendOrCreateNew = new IOType(FileMode.Append, FileAccess.Write);
    }
}

using System;
using System.Threading.Tasks;

using LORRAVIAJson;

namespace LORRAVIA.IO
{
    /*
     *  Same IO operations as <see cref="FileHandle"/>, but one can enable pretty-printing of JSON
     *  files on <see cref="FlushAsync"/> with a flag.
    */
    public sealed class DebugFileHandle : FileHandle
    {
        /// <summary>
        /// Can be toggled between flushes; read on every FlushAsync.
        /// </summary>
        public bool Enabled { get; set; }

        ///<param name="enable">If true, pretty printing of JSON is enabled at construction.</param>
        public DebugFileHandle(string filepath, IOType ioType, bool enable = true)
            : base(filepath, ioType)
        {
            Enabled = enable;
        }
        
        private void _formatPretty()
        {
            var b = InternalBuffer.Get(this);
            // PrettyPrint works on a pooled copy, so the live buffer is not changed until the
            // result is written back.
            byte[] src = b.Read(old =>
            {
                JsonSerializer.PrettyPrint(old, 0, out var newArr);
                return newArr;
            });
            //Overwrite old JSON
            b.Write(src, 0, 0, src.Length);
        }
        public override Task FlushAsync()
        {
            if (Disposed) throw new ObjectDisposedException(nameof(DebugFileHandle));
            // Formatting happens before the base flush writes and resets the buffer.
            if(Enabled) _formatPretty();

            return base.FlushAsync();
        }
    }
}

using System;
using System.Collections.Concurrent;


namespace LORRAVIA.IO
{
    //Shallow handle for private write operations.
    public partial class FileHandle
    {
        /// <summary>Struct of methods to directly manipulate FileHandle._buffer without the public ops.</summary>
        protected readonly struct InternalBuffer
        {
            public readonly int Capacity;
            /// <summary>
            /// Mirrors InUse, the stream Position.
            /// </summary>
            public int Length => _buffer.InUse;

            /// <summary>
            /// A copy of the struct; the array and stream are shared with the handle, but a later
            /// Dispose is not seen here.
            /// </summary>
            private readonly _pool.Buffer _buffer;
            private InternalBuffer(_pool.Buffer buffer)
            {
                _buffer = buffer;
                Capacity = buffer.Capacity;
            }

            public void Write(byte[] src, int srcOffset, int destOffset, int count)
            {
                // Both bounds are checked so the copy can neither overread src nor pass Capacity.
                if (srcOffset+count > src.Length || count+destOffset > Capacity)
                    throw new ArgumentException();

                //In the wild, destOffset is always 0.
                Buffer.BlockCopy(src, srcOffset, _buffer.Array, destOffset, count);
                _buffer.Stream.Position = count;
            }
            public void Write(byte byte_, int destOffset)
            {
                if (destOffset+1 > Capacity)
                    throw new ArgumentException();

                //Avoid unncessary property getting.
                if (destOffset + 1 > Length)
                    _buffer.Stream.Position = destOffset + 1;

                _buffer.Array[destOffset] = byte_;
            }

            /// <summary>
            /// Passes a pooled copy of the used part of the buffer to <paramref name="method"/>.
            /// The copy is returned to the pool afterwards.
            /// </summary>
            public TResult Read<TResult>(Func<byte[], TResult> method)
            {
                // The rented array may be longer than InUse; bytes past InUse are leftover data,
                // not content.
                byte[] copy = _pool.RentArray(_buffer.InUse);
                Buffer.BlockCopy(_buffer.Array, 0, copy, 0, _buffer.InUse);

                try
                {
                    return method(copy);
                }
                finally
                {
                    // The copy returns to the pool even if method throws, so method must not keep
                    // it.
                    _pool.ReturnArray(ref copy);
                }
            }

            public static InternalBuffer Get(FileHandle handle) => 
                new InternalBuffer(handle._buffer);
        }
    }
}

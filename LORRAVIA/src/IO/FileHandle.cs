using System;
using System.Buffers;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LORRAVIA.Serialization;


namespace LORRAVIA.IO
{
    //Main structure through which asynchronous file IO will occur.
    //Minimizes allocations if file size is under 128 MB.
    public partial class FileHandle : IDisposable
    {
        #region Private

        private readonly IOType _ioType;
        private readonly string _filepath;
        private _pool.Buffer _buffer;
        /// <summary>
        /// 32 &lt;&lt; 20 is 32 MB; writes of this many bytes or more go to a dedicated thread.
        /// </summary>
        private const int _dedicatedThreadThreshold = 32 << 20;

        #region Pool (private nested class)
        private static class _pool
        {
            public const int MaxInstancesPerBucket = 50;
            /// <summary>
            /// 128 &lt;&lt; 20 is 128 MB, the largest array the pool hands out and the size every
            /// handle rents.
            /// </summary>
            public const int MaxRentSize = 128 << 20;

            /*
             *  Arrays rented from the pool are always of length Capacity.
             *  Getting and setting the Position of the stream is thread safe.
             *  Do not mess with the state of the stream or array.
            */
            public static Buffer Rent(int nbytes) =>
                new Buffer(RentArray(nbytes), nbytes);
            public static byte[] RentArray(int nbytes)
            {
                if (nbytes > MaxRentSize)
                    throw new Exception("Pool rent request too large.");
                return _arrayPool.Rent(nbytes);
            }
            public static void Return(ref Buffer buffer)
            {
                // The array goes back first, then the stream over it is disposed so nothing writes
                // into a recycled array.
                _pool._arrayPool.Return(buffer.Array);
                buffer.Stream.Dispose();
                // Marking the buffer Unusable is what makes Disposed true and a second Return
                // impossible through Dispose.
                buffer = Buffer.Unusable;
            }
            public static void ReturnArray(ref byte[] array)
            {
                _pool._arrayPool.Return(array);
                array = null;
            }
            public static bool DidReturn(ref Buffer buffer) =>
                !buffer.IsUsable;

            private static readonly ArrayPool<byte> _arrayPool
                = ArrayPool<byte>.Create(MaxRentSize, MaxInstancesPerBucket);
            
            public struct Buffer
            {
                /// <summary>
                /// Capacity -1 makes IsUsable false; Array and Stream are null, so only IsUsable
                /// may be read on it.
                /// </summary>
                public static readonly Buffer Unusable = new Buffer(null, -1, null);

                public readonly int Capacity;
                public readonly byte[] Array;
                public readonly MemoryStream Stream;

                /// <summary>
                /// Position is the number of bytes written, as the serializers leave it;
                /// InternalBuffer.Write sets Position to count to match.
                /// </summary>
                public int InUse => (int)Stream.Position;
                public bool IsUsable => Capacity > 0;
                /// <summary>
                /// True only right after Reset: full length and nothing consumed.
                /// </summary>
                public bool IsReset => Stream.Position == 0 && Stream.Length == Capacity;

                public Buffer(byte[] array, int nbytes)
                {
                    Capacity = nbytes;
                    Array = array;

                    //Writing to a stream the size of its array is thread safe.
                    Stream = new MemoryStream(array, 0, nbytes, true, true);
                }
                private Buffer(byte[] a, int c, MemoryStream s)
                {
                    Array = a;
                    Capacity = c;
                    Stream = s;
                }
                public void AtLeast(int size)
                {
                    // Only grows the length, never shrinks it, so a larger earlier length is kept.
                    if (size > Stream.Length)
                        Stream.SetLength(size);
                }
                public void Reset()
                {
                    // Restores the full length after a read shrank it to the file size.
                    Stream.SetLength(Capacity);
                    Stream.Position = 0;
                }
            }
        }
        #endregion

        ///<summary>Exception filters.</summary>
        private static bool _isBug(Exception e) =>
             e is ArgumentException ||
             e is ArgumentNullException ||
             e is ArgumentOutOfRangeException ||
             e is NotSupportedException ||
             e is ObjectDisposedException;

        private static FatalException _fatalException(Exception inner, bool inFileIO = false)
        {
            string msg = null;
            // Race is decided before the path checks, because an InvalidOperationException from a
            // busy stream says nothing about the path.
            if(inner is InvalidOperationException)
            {
                //FileStream and MemoryStream both throw this when in use.
                //MemoryStream.WriteAsync can throw it for a different reason.
                //This method only handles {Write,Read}JsonAsync,
                //so "else" (and catch filter in _trySerializeTask, _tryDeserializeTask) must be MemoryStream.
                if(inFileIO)   
                    msg = "FileHandle: file stream in use by other task.";
                else
                    msg = "FileHandle: _buffer in use by other task.";

                return new FatalException(FatalException.CauseType.Race, msg, inner);
            }

            // ArgumentException here comes from the path passed to the file API, so it is reported
            // as a bad path.
            if (inner is ArgumentException || inner is NotSupportedException)
                msg = "Error: Path is badly formatted or contains invalid characters.";
            else if (inner is PathTooLongException)
                msg = "Error: Path too long. On Windows, paths must be 248 characters or less.";
            else
                msg = "I/O error.";

            return new FatalException(FatalException.CauseType.IO, msg, inner);
        }

        ///<summary>Calls <see cref="Dispose"/> if inner task throws InvalidOperationException,
        ///and wraps exceptions from <see cref="Serializer"/> in <see cref="SerializationException"/>.
        ///Meant for serialization tasks.
        ///Bug exceptions are not wrapped.</summary>
        private async Task _trySerializeTask(Task t)
        {
            // Saved so a failed serializer can be rewound and the buffer left where it was before
            // the call.
            long oldPos = _buffer.Stream.Position;

            try
            {
                await t.ConfigureAwait(false);
            }
            catch(InvalidOperationException e)
            {
                // A busy stream means the buffer state is unknown, so the handle is given up
                // instead of rewound.
                Dispose();
                throw _fatalException(e, false);
            }
            catch (Exception e) when (!_isBug(e))
            {
                _buffer.Stream.Position = oldPos;
                throw new SerializationException(e);
            }
        }
        ///<summary>Identical to <see cref="_trySerializeTask(Task)"/>, but meant for
        ///serialization tasks returning an object.</summary>
        private async ValueTask<T> _tryDeserializeTask<T>(ValueTask<T> t)
        {
            long oldPos = _buffer.Stream.Position;

            try
            {
                return await t.ConfigureAwait(false);
            }
            catch (InvalidOperationException e)
            {
                Dispose();
                throw _fatalException(e, false);
            }
            catch (Exception e) when (!_isBug(e))
            {
                _buffer.Stream.Position = oldPos;
                throw new SerializationException(e);
            }
        }

        ///<summary>
        ///Lets <see cref="Serializer"/> write into buffer. Does not check arguments.
        ///<code>
        ///    _buffer.AtLeast(_buffer.Capacity);
        ///    return _trySerializeTask(Serializer.SerializeJsonAsync(_buffer.Stream, value, opts));
        ///</code>
        ///</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Task _writeJsonAsyncCore<T>(T value, SerializerOptions.Json opts)
        {
            // Opens the full Capacity for writing, so the serializer never hits the end of a
            // shorter length.
            _buffer.AtLeast(_buffer.Capacity);
            return _trySerializeTask(Serializer.SerializeJsonAsync(_buffer.Stream, value, opts));
        }
        ///<summary>Wrapper around <see cref="Serializer.SerializeBinaryAsync{T}(Stream, T, SerializerOptions.Binary)"/>.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Task _writeBinaryAsyncCore<T>(T value)
        {
            _buffer.AtLeast(_buffer.Capacity);
            return _trySerializeTask(Serializer.SerializeBinaryAsync(_buffer.Stream, value));
        }

        ///<summary>Reading generally cannot use the more efficient DedicatedThread methods.</summary>
        private async ValueTask<T> _readJsonAsyncCore<T>(SerializerOptions.Json opts)
        {
            // Reset first so the read can fill up to Capacity regardless of what an earlier call
            // left.
            _buffer.Reset();

            int nbytesRead = -1;
            try
            {
                nbytesRead = await 
                    FileIO.ReadFileAsync(_filepath, _buffer.Stream, false)
                .ConfigureAwait(false);
            }
            catch(Exception e)
            {
                Dispose();
                throw _fatalException(e, true);
            }

            // Trims the stream to the bytes actually read so the deserializer stops at the end of
            // the file; the position stays at 0 (advanceStream false), where the deserializer starts.
            _buffer.Stream.SetLength(nbytesRead);

            return await _tryDeserializeTask(Serializer.DeserializeJsonAsync<T>(_buffer.Stream, opts));
        }
        ///<summary>Reading generally cannot use the more efficient DedicatedThread methods.</summary>
        private async ValueTask<T> _readBinaryAsyncCore<T>()
        {
            _buffer.Reset();

            int nbytesRead = -1;
            try
            {
                nbytesRead = await 
                    FileIO.ReadFileAsync(_filepath, _buffer.Stream, false).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Dispose();
                throw _fatalException(e, true);
            }

            _buffer.Stream.SetLength(nbytesRead);

            return await _tryDeserializeTask(Serializer.DeserializeBinaryAsync<T>(_buffer.Stream));
        }
        
        ///<summary>Decides if tight loop or dedicated thread.</summary>
        private async Task _flushWriteAsync()
        {
            //Dedicated threads are a significant waste of resources below 32 MB,
            //so smaller requests use the regular asynchronous write.
            int datalen = _buffer.InUse;

            // For example, 10 MB of data goes through the plain async write; 40 MB goes through
            // the dedicated thread.
            var fsTask =
                (datalen < _dedicatedThreadThreshold) ?
                FileIO.WriteFileAsync(_filepath, _buffer.Array, 0, datalen, _ioType) :
                FileIO.WriteFileAsync_DedicatedThread(_filepath, _buffer.Array, 0, datalen, _ioType);
            try
            {
                await fsTask.ConfigureAwait(false);
                // Reset only after a successful write; on failure the handle is disposed instead.
                _buffer.Reset();
            }
            catch (Exception e)
            {
                Dispose();
                throw _fatalException(e, true);
            }
        }
        ///<summary>Returns <see cref="Task.CompletedTask"/>.</summary>
        private Task _flushReadAsync()
        {
            _buffer.Reset();
            return Task.CompletedTask;
        }
        #endregion

        // --- Public ---
        #region (De)Serialization

        ///<summary>
        ///For serializing to file. Does not check arguments.
        ///<code>
        ///    return _writeJsonAsyncCore(value, opts);
        ///</code>
        ///</summary>
        public Task WriteJsonAsync<T>(T value, SerializerOptions.Json opts)
        {
            // Access is checked before disposal, so a wrong-direction call fails first on access.
            _ioType.Assert(FileAccess.Write);
            if (Disposed) throw new ObjectDisposedException(nameof(FileHandle));
            
            return _writeJsonAsyncCore(value, opts);
        }
        ///<summary>
        ///For serializing to file. Does not check arguments.
        ///<code>
        ///    return _writeJsonAsyncCore(value, SerializerOptions.Json.Default);
        ///</code>
        ///</summary>
        public Task WriteJsonAsync<T>(T value)
        {
            _ioType.Assert(FileAccess.Write);
            if (Disposed) throw new ObjectDisposedException(nameof(FileHandle));

            return _writeJsonAsyncCore(value, SerializerOptions.Json.Default);
        }
        ///<summary>For deserializing from file. Does not check arguments.</summary>
        public ValueTask<T> ReadJsonAsync<T>(SerializerOptions.Json opts)
        {
            _ioType.Assert(FileAccess.Read);
            if (Disposed) throw new ObjectDisposedException(nameof(FileHandle));

            return _readJsonAsyncCore<T>(opts);
        }
        ///<summary>For deserializing from file. Does not check arguments.</summary>
        public ValueTask<T> ReadJsonAsync<T>()
        {
            _ioType.Assert(FileAccess.Read);
            if (Disposed) throw new ObjectDisposedException(nameof(FileHandle));
            
            return _readJsonAsyncCore<T>(SerializerOptions.Json.Default);
        }
        ///<summary>For deserializing from file.</summary>
        public ValueTask<T> ReadBinaryAsync<T>()
        {
            _ioType.Assert(FileAccess.Read);
            if (Disposed) throw new ObjectDisposedException(nameof(FileHandle));

            return _readBinaryAsyncCore<T>();
        }
        ///<summary>For serializing to file.</summary>
        public Task WriteBinaryAsync<T>(T value)
        {
            _ioType.Assert(FileAccess.Write);
            if (Disposed) throw new ObjectDisposedException(nameof(FileHandle));

            return _writeBinaryAsyncCore(value);
        }

        #endregion

        #region Flush

        public virtual Task FlushAsync()
        {
            if (Disposed) throw new ObjectDisposedException(nameof(FileHandle));

            // A handle never has both, as the constructor rejects ReadWrite.
            return _ioType.Has(FileAccess.Write) ? 
                _flushWriteAsync() : _flushReadAsync();
        }
        #endregion

        #region Dispose

        protected bool Disposed => _pool.DidReturn(ref _buffer);

        public void Dispose()
        {
            if (Disposed) return;
            _pool.Return(ref _buffer);
        }
        #endregion

        public FileHandle(string filepath, IOType ioType)
        {
            // Checked before renting so a rejected handle never takes a pooled array.
            if (ioType.Access == FileAccess.ReadWrite)
                throw new NotSupportedException("ReadWrite access not supported yet.");

            _ioType = ioType;
            _filepath = filepath;

            // Every handle rents the full 128 MB regardless of file size.
            _buffer = _pool.Rent(_pool.MaxRentSize);
        }
    }
}

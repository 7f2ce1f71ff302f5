using System;
using System.Buffers;

using LORRAVIA.Serialization;

namespace LORRAVIA.IO
{
    public partial class FileHandle : IDisposable
    {
        ///<summary>Wraps exceptions thrown by <see cref="Serializer"/>.</summary>
        public class SerializationException : Exception
        {
            /// <summary>
            /// Message used when only the inner exception is known; the file contents are the usual
            /// suspect.
            /// </summary>
            private const string defaultmsg = "A serialization error occurred.\nThe file may be corrupted.";

            /// <summary>Initialize a new instance with the default message and an inner exception.</summary>
            public SerializationException(Exception inner) : base(defaultmsg, inner) { }

            /// <summary>Initialize a new instance with a custom message and an inner exception.</summary>
            public SerializationException(string message, Exception inner) : base(message, inner) { }
        }

        /// <summary>
        /// Thrown after the handle has disposed itself; the handle cannot be used again.
        /// </summary>
        public class FatalException : Exception
        {
            public readonly CauseType PossibleCause;

            internal FatalException(CauseType cause, string message, Exception inner)
                : base(message, inner)
            {
                PossibleCause = cause;
            }
            /// <summary>
            /// IO covers path and I/O failures; Race means a stream was used by two tasks at once.
            /// </summary>
            public enum CauseType
            {
                IO,
                Race
            }
        }
    }
}

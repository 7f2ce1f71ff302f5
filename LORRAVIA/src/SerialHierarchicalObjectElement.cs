using System;
using System.IO;

namespace LORRAVIA
{
    /// <summary>
    /// One object of a binary tagged document. An object is written as
    ///   [OBJECT marker][tag string][Int64 length of the body][body],
    /// where the body holds the object's values, each as [type marker][value], and its child
    /// objects. The length is filled in when the object is ended, so a reader can skip an object
    /// whole. Reading checks every marker and throws InvalidDataException on a mismatch and
    /// EndOfStreamException where the data is cut short.
    /// </summary>
    public class SerialHierarchicalObjectElement : ISerialHierarchicalObjectForWriting
    {
        private const byte OBJECT_MARKER = 0x4F; // 'O'
        private const byte INT32_MARKER = 0x49;  // 'I'
        private const byte STRING_MARKER = 0x53; // 'S'
        private const byte NULL_STRING_MARKER = 0x4E; // 'N'

        private readonly BinaryWriter _writer;
        private readonly BinaryReader _reader;
        private readonly long _lengthPosition;
        private readonly long _bodyStart;
        private readonly long _bodyEnd;
        private SerialHierarchicalObjectElement _openChild;

        public string Tag { get; }

        /// <summary>
        /// Starts writing an object with the given tag at the writer's position.
        /// </summary>
        public SerialHierarchicalObjectElement(string tag, BinaryWriter writer)
        {
            Tag = tag;
            _writer = writer;
            _writer.Write(OBJECT_MARKER);
            _writer.Write(tag);
            _lengthPosition = _writer.BaseStream.Position;
            _writer.Write(0L);
            _bodyStart = _writer.BaseStream.Position;
        }

        /// <summary>
        /// Reads the head of an object at the reader's position. A null expectedTag takes any tag.
        /// </summary>
        public SerialHierarchicalObjectElement(BinaryReader reader, string expectedTag)
        {
            _reader = reader;
            byte marker = _reader.ReadByte();
            if (marker != OBJECT_MARKER)
            {
                throw new InvalidDataException("An object was expected at position " + (_reader.BaseStream.Position - 1) + ".");
            }
            Tag = _reader.ReadString();
            if (expectedTag != null && expectedTag != Tag)
            {
                throw new InvalidDataException("Object \"" + expectedTag + "\" was expected, \"" + Tag + "\" was found.");
            }
            long length = _reader.ReadInt64();
            _bodyStart = _reader.BaseStream.Position;
            _bodyEnd = _bodyStart + length;
            if (length < 0 || _bodyEnd > _reader.BaseStream.Length)
            {
                throw new EndOfStreamException("Object \"" + Tag + "\" is cut short.");
            }
        }

        #region Reading
        public SerialHierarchicalObjectElement ReadObjectElement(string expectedTag)
        {
            _checkInside(1);
            return new SerialHierarchicalObjectElement(_reader, expectedTag);
        }

        /// <summary>
        /// Moves the reader to the end of this object, past whatever of it was not read.
        /// </summary>
        public void skipToEnd()
        {
            _reader.BaseStream.Seek(_bodyEnd, SeekOrigin.Begin);
        }

        public int ReadInt32()
        {
            _readMarker(INT32_MARKER, "an integer");
            _checkInside(sizeof(int));
            return _reader.ReadInt32();
        }

        public string ReadString()
        {
            _checkInside(1);
            byte marker = _reader.ReadByte();
            if (marker == NULL_STRING_MARKER)
            {
                return null;
            }
            if (marker != STRING_MARKER)
            {
                throw new InvalidDataException("a string was expected in object \"" + Tag + "\" at position " + (_reader.BaseStream.Position - 1) + ".");
            }
            string value = _reader.ReadString();
            if (_reader.BaseStream.Position > _bodyEnd)
            {
                throw new EndOfStreamException("Object \"" + Tag + "\" is cut short.");
            }
            return value;
        }

        private void _readMarker(byte expected, string what)
        {
            _checkInside(1);
            if (_reader.ReadByte() != expected)
            {
                throw new InvalidDataException(what + " was expected in object \"" + Tag + "\" at position " + (_reader.BaseStream.Position - 1) + ".");
            }
        }

        private void _checkInside(int size)
        {
            if (_reader.BaseStream.Position + size > _bodyEnd)
            {
                throw new EndOfStreamException("Read past the end of object \"" + Tag + "\".");
            }
        }
        #endregion

        #region Writing
        /// <summary>
        /// Starts a child object; end it with endWriteNewObject on this object before writing more here.
        /// </summary>
        public SerialHierarchicalObjectElement beginWriteNewObject(string tag)
        {
            if (_openChild != null)
            {
                throw new InvalidOperationException("Object \"" + _openChild.Tag + "\" is still open.");
            }
            _openChild = new SerialHierarchicalObjectElement(tag, _writer);
            return _openChild;
        }

        public void endWriteNewObject()
        {
            if (_openChild != null)
            {
                ((ISerialHierarchicalObjectForWriting)_openChild).endWriteThis();
                _openChild = null;
            }
        }

        public void Write(int value)
        {
            _writer.Write(INT32_MARKER);
            _writer.Write(value);
        }

        public void Write(string value)
        {
            if (value == null)
            {
                _writer.Write(NULL_STRING_MARKER);
                return;
            }
            _writer.Write(STRING_MARKER);
            _writer.Write(value);
        }

        void ISerialHierarchicalObjectForWriting.endWriteThis()
        {
            endWriteNewObject();
            long end = _writer.BaseStream.Position;
            _writer.BaseStream.Seek(_lengthPosition, SeekOrigin.Begin);
            _writer.Write(end - _bodyStart);
            _writer.BaseStream.Seek(end, SeekOrigin.Begin);
        }
        #endregion
    }
}

/*
 * Reads and writes a binary document laid out as one root object that holds a content object
 * followed by a metadata object of string key/value pairs. Loading runs beginLoad, then the caller
 * reads the returned content element, then endLoad; saving runs beginSave, the caller writes into
 * the returned element, then endSave appends the metadata and closes the file. beginLoad reads the
 * metadata before handing back the content, so stored version labels are known while content is
 * parsed. The facade methods read and write colours and matrices straight on the open reader or
 * writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Windows.Media;

using System.Runtime.CompilerServices;
using Alphaleonis.Win32.Filesystem;
using Alphaleonis.Win32;



namespace LORRAVIA
{
    public class SerialHierarchicalDocumentWithMetadata
    {
        public const string ROOT_TAG_NAME = "SerialHierarchicalDocumentWithMetadata";
        public const string METADATA_TAG_NAME = "Metadata";
        public const string NULL_DATA = "NULL_" + "{4E4F892B-E902-400B-9928-326F1F8D3D55}";

        /// <summary>
        /// Root element of the file open for loading or saving; null between operations and after a
        /// failed load.
        /// </summary>
        private SerialHierarchicalObjectElement _shRoot = null;



        public const string DEFAULT_FILE_VERSION_LABEL = "DEFAULT_FILE_VERSION";
        public const double DEFAULT_FILE_VERSION = 2.007; 

        public SerialHierarchicalDocumentWithMetadata()
        {
            Metadata = new Dictionary<string, string>();
            ArbitraryData = new Dictionary<string, object>();
        }

        #region Properties
        public string FilePath { get; private set; } = null;
        public Dictionary<string, string> Metadata { get; private set; } = null;
        /// <summary>
        /// Stores version as invariant-culture text, e.g. 2.007 with "F3" becomes "2.007" on any
        /// locale. Returns false and keeps the existing text when label is already present.
        /// </summary>
        public bool addVersionMetadata(string label, double version, string formatString = "F3")
        {
            bool success = false;
            string versionStr = version.ToString(formatString, CultureInfo.InvariantCulture);
            if (!Metadata.ContainsKey(label))
            {
                Metadata.Add(label, versionStr);
                success = true;
            }
            return success;
        }
        public double getVersionMetadata(string label)
        {
            double version = Double.NaN;
            string versionStr;
            if (Metadata.TryGetValue(label, out versionStr))
            {
                try
                {
                    if (!Double.TryParse(versionStr, NumberStyles.Float, CultureInfo.InvariantCulture, out version))
                    {
                        version = Convert.ToDouble(versionStr);
                    }
                }
                catch (Exception)
                {
                    version = Double.NaN;
                }
            }
            return version;
        }

        /// <summary>
        /// Created empty and never read or cleared by this class, so its contents last as long as
        /// the document object.
        /// </summary>
        public Dictionary<string, object> ArbitraryData { get; private set; } = null;
        #endregion //Properties

        #region Document Interface
        /**************************************************************** Document Interface ****************************************************************/
        public SerialHierarchicalObjectElement beginLoad(string filePath, string expectedLabel, out string log,
            FileMode mode = FileMode.Open, FileAccess access = FileAccess.Read, FileShare share = FileShare.Read)
        {
            // Returns the content element with the file left open for reading, or null with log
            // holding the error message and the file closed.
            SerialHierarchicalObjectElement result = null;
            log = null;

            try
            {
                InternalReader = new BinaryReader(Alphaleonis.Win32.Filesystem.File.Open(filePath, mode, access, share));
            }
            catch (Exception exc)
            {
                InternalReader = null;
                log = exc.Message;
            }
            
            if (null != InternalReader)
            {   // It loaded ok, start reading...
                // A failure here leaves _shRoot null and log set, so the block below is skipped
                // and result stays null.
                loadRootObject(ref log);
                if (null != _shRoot)
                {   // Load sh stuff
                    try
                    {
                        // Start of the content object, just past the root header.
                        long currentPosition = InternalReader.BaseStream.Position;
                        result = _shRoot.ReadObjectElement(expectedLabel);
                        // Skips the content body so the metadata object that follows it can be
                        // read first.
                        result.skipToEnd();

                        // Load document stuff
                        loadMetadata();

                        // Back to begining of object
                        InternalReader.BaseStream.Seek(currentPosition, SeekOrigin.Begin);
                        // Rereads the content header after seeking back, so the caller starts at
                        // the content's beginning with Metadata already filled.
                        result = _shRoot.ReadObjectElement(null);
                    }
                    catch(Exception exc)
                    {
                        result = null;
                        log = exc.Message;
                    }
                }
            }
            
            if(null == result)
            {   // Failed, close file and clear root object
                _shRoot = null;
                if(null != InternalReader)
                {
                    InternalReader.Close();
                    InternalReader.Dispose();
                }
            }

            return result;
        }
        /// <summary>
        /// Only valid after a successful beginLoad; InternalReader is null when the file could not
        /// be opened.
        /// </summary>
        public void endLoad()
        {
            _shRoot = null;
            InternalReader.Close();
            InternalReader.Dispose();
        }

        /// <summary>
        /// FileMode.Create by default replaces an existing file, and FileShare.None keeps it locked
        /// until endSave. When the file cannot be opened it returns null with log set.
        /// </summary>
        public SerialHierarchicalObjectElement beginSave(string filePath, string contentLabel, out string log,
            FileMode mode = FileMode.Create, FileAccess access = FileAccess.ReadWrite, FileShare share = FileShare.None)
        {
            log = null;
            try {
                InternalWriter = new BinaryWriter(Alphaleonis.Win32.Filesystem.File.Open(filePath, mode, access, share));
            } catch (Exception exc)
            {
                InternalWriter = null;
                log = exc.Message;
            }

            SerialHierarchicalObjectElement result = null;
            if (null != InternalWriter)
            {
                // Opens the root element on the writer, then the content object inside it, which
                // the caller fills.
                _shRoot = new SerialHierarchicalObjectElement(ROOT_TAG_NAME, InternalWriter);
                result = _shRoot.beginWriteNewObject(contentLabel);
            }
            return result;
        }
        /// <summary>
        /// Order matters: the content object is closed before the metadata object is written after
        /// it, and the root is closed last, matching the layout beginLoad reads. Metadata added up
        /// to this call is saved.
        /// </summary>
        public void endSave()
        {
            _shRoot.endWriteNewObject();
            saveMetadata();
            ((ISerialHierarchicalObjectForWriting)_shRoot).endWriteThis();
            _shRoot = null;

            InternalWriter.Flush();
            InternalWriter.Close();
            InternalWriter.Dispose();
        }
        #endregion //Document Interface

        #region Unit Testing
        /**************************************************************** Support/Unit Testing ****************************************************************/
        public static string GetReaderFieldName()
        {
            // nameof keeps the returned text in step if the property is renamed.
            return nameof(InternalReader);
        }
        public static string GetWriterFieldName()
        {
            return nameof(InternalWriter);
        }
        #endregion //Unit Testing

        #region Implementation
        /**************************************************************** Implementation ****************************************************************/
        protected BinaryReader InternalReader { get; private set; } = null;
        protected BinaryWriter InternalWriter { get; private set; } = null;

        /// <summary>
        /// Returns null, and leaves no root, when the file does not start with the expected root
        /// object; log then holds the reason.
        /// </summary>
        protected SerialHierarchicalObjectElement loadRootObject(ref string log)
        {
            try
            {
                _shRoot = new SerialHierarchicalObjectElement(InternalReader, ROOT_TAG_NAME);
            }
            catch (Exception exc)
            {
                log = exc.Message;
                _shRoot = null;
            }
            return _shRoot;
        }
        protected void loadMetadata()
        {
            var metadataObj = _shRoot.ReadObjectElement(null);
            // The count comes before the pairs. A key already present takes the read value.
            int numMetadata = metadataObj.ReadInt32();
            for (int i = 0; i < numMetadata; ++i)
            {
                string key = metadataObj.ReadString();
                string val = metadataObj.ReadString();
                Metadata[key] = val;
            }
        }
        /// <summary>
        /// Writes the count, then each key and value, the layout loadMetadata reads back.
        /// </summary>
        protected void saveMetadata()
        {
            var metadataObj = _shRoot.beginWriteNewObject(SerialHierarchicalDocumentWithMetadata.METADATA_TAG_NAME);
            metadataObj.Write(Metadata.Count);
            foreach (var valueKvp in Metadata)
            {
                metadataObj.Write(valueKvp.Key);
                metadataObj.Write(valueKvp.Value);
            }
            _shRoot.endWriteNewObject();
        }
        #endregion //Implementation

        #region Facade
        /**************************************************************** Facade ****************************************************************/
        public void matrixToBinary(double[,] matrix)
        {
            // Writes the elements in row-major order with no dimensions, so a 4x4 matrix becomes
            // the 16 doubles fourByFourMatrixFromBinary reads back.
            foreach (double val in matrix)//get the values as a stream
            {
                InternalWriter.Write(val);
            }
        }
        /// <summary>
        /// Four bytes in A, R, G, B order, the order colourFromBinary reads; needs the writer
        /// opened by beginSave.
        /// </summary>
        public void colourToBinary(Color colour)
        {
            InternalWriter.Write(colour.A);
            InternalWriter.Write(colour.R);
            InternalWriter.Write(colour.G);
            InternalWriter.Write(colour.B);
        }
        public void colourToBinary(System.Drawing.Color colour)
        {
            InternalWriter.Write(colour.A);
            InternalWriter.Write(colour.R);
            InternalWriter.Write(colour.G);
            InternalWriter.Write(colour.B);
        }

        /// <summary>
        /// Fills each row in turn, so matrix[0,3] holds the fourth value read.
        /// </summary>
        public double[,] fourByFourMatrixFromBinary()
        {
            double[,] matrix = new double[4, 4];

            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; ++c)
                {
                    matrix[r, c] = InternalReader.ReadDouble();
                }
            }

            return matrix;
        }
        public Color colourFromBinary()
        {
            byte A = InternalReader.ReadByte();
            byte R = InternalReader.ReadByte();
            byte G = InternalReader.ReadByte();
            byte B = InternalReader.ReadByte();
            return Color.FromArgb(A, R, G, B);
        }
        public System.Drawing.Color colourDrawingFromBinary()
        {
            byte A = InternalReader.ReadByte();
            byte R = InternalReader.ReadByte();
            byte G = InternalReader.ReadByte();
            byte B = InternalReader.ReadByte();
            return System.Drawing.Color.FromArgb(A, R, G, B);
        }

        /// <summary>
        /// Same four-byte layout, read from any reader rather than the document's own.
        /// </summary>
        public static Color colourFromBinary(BinaryReader reader)
        {
            byte A = reader.ReadByte();
            byte R = reader.ReadByte();
            byte G = reader.ReadByte();
            byte B = reader.ReadByte();
            return Color.FromArgb(A, R, G, B);
        }
        public static System.Drawing.Color colourDrawingFromBinary(BinaryReader reader)
        {
            byte A = reader.ReadByte();
            byte R = reader.ReadByte();
            byte G = reader.ReadByte();
            byte B = reader.ReadByte();
            return System.Drawing.Color.FromArgb(A, R, G, B);
        }
        #endregion //Facade
    }

}

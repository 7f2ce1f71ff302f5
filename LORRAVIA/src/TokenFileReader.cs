using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace LORRAVIA
{
    /************************************************************************************
     *  TokenFileReader class used for reading information from binary files.  The binary
     *  file can only be read once, and must be done sequentially.  Every binary object
     *  has a token that identifies its position in the file.  A seek method is provided
     *  to move to specific location in the file based on tokens.
     *  
     *  Please look at the TokenFileWriter for file structure.
     *  ********************************************************************************/

    public class TokenFileReader
    {
        /// <summary>
        /// The file starts with this signature, followed by an Int64 offset to the table of
        /// contents at the end of the file.
        /// </summary>
        public const string SIGNATURE = "DVTOKENFILE";
        private long _posTOC; // position of the Table of Contents at end of file
        private Dictionary<string, long> _tokenPositions;
        /// <summary>
        /// The order in the file is kept so that the next token's offset marks where the current
        /// section ends.
        /// </summary>
        private List<string> _tokenNames; // need to keep array so that we know what the next token in the file will be to make sure we don't read past the section on seek()
        private int _lastAccessedToken;

        public TokenFileReader()
        {
            this.Reader = null;
            this._lastAccessedToken = -1;
            this._posTOC = -1;
            this._tokenPositions = null;
            this._tokenNames = null;
        }

        /// <summary>
        /// On any failure this returns false and clears the table. The stream may still be open
        /// afterwards.
        /// </summary>
        public bool Open(string filePath)
        {
            bool success = false;
            try
            {
                System.IO.FileStream fs = Alphaleonis.Win32.Filesystem.File.Open(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                this.Reader = new System.IO.BinaryReader(fs);
                success = this.ReadTOC();
            }
            catch
            {
                success = false;
            }

            if (success == false)
            {
                this._posTOC = -1;
                this._tokenPositions = null;
                this._tokenNames = null;
            }
            return success;
        }

        public BinaryReader Reader { get; private set; }

        private bool ReadTOC()
        {
            bool success = false;

            string signature = new string(this.Reader.ReadChars(SIGNATURE.Length));
            if (string.Compare(signature, SIGNATURE) == 0)
            {
                this._posTOC = this.Reader.ReadInt64();  // the position of the TOC at the end of the file
                if (this.Reader.BaseStream.Seek(_posTOC, SeekOrigin.Begin) == _posTOC)
                {
                    int numTokens = this.Reader.ReadInt32();
                    // A zero count is accepted and gives an empty table.
                    if (-1 < numTokens)
                    {
                        success = true;
                        this._tokenPositions = new Dictionary<string, long>(numTokens);
                        this._tokenNames = new List<string>(numTokens);
                        // Each entry is an Int64 offset followed by a length-prefixed string. A
                        // negative offset or a string that cannot be read fails the open. A
                        // duplicate token name makes Add throw, and the surrounding try in Open
                        // catches it.
                        for (int i = 0; i < numTokens; i++)
                        {
                            long pos = this.Reader.ReadInt64();
                            if (pos < 0)
                            {
                                success = false;
                                break;
                            }

                            string token = this.ReadString();
                            if (token == null)
                            {
                                success = false;
                                break;
                            }
                            this._tokenPositions.Add(token, pos);
                            this._tokenNames.Add(token);
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Throws if Open has not succeeded.
        /// </summary>
        public bool TokenExists(string token)
        {
            return this._tokenPositions.ContainsKey(token);
        }

        /// <summary>
        /// This method moves the file reader to the position in the file indicated by the token.
        /// </summary>
        /// <returns>false if the token could not be found in the file</returns>
        public bool SeekToToken(string token)
        {
            bool success = false;
            long pos = -1;

            if (this._tokenPositions.TryGetValue(token, out pos))
            {
                if (this.Reader.BaseStream.Seek(pos, SeekOrigin.Begin) == pos)  // Returns -1 if not successful
                {
                    // Records the index of the token so that IsEndOfSection knows where the next
                    // section starts.
                    this._lastAccessedToken = this._tokenNames.IndexOf(token);
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// This method fails after and attempt to read passed the end of the last stream by comparing
        /// the current position in the stream with the start of the next strema.
        /// </summary>
        public bool IsEndOfSection()
        {
            bool isAtEnd = false;
            // Always false until a seek has succeeded.
            if (-1 < this._lastAccessedToken)  // no token has been accessed (depends on short cirucit logic)
            {
                long currentPos = this.Reader.BaseStream.Position;
                long endPos = -1;
                // The last section runs up to the table of contents.
                if (this._lastAccessedToken == (this._tokenNames.Count - 1))
                {
                    endPos = this._posTOC; // last thing in the file is the TOC
                }
                else
                {
                    string nextToken = this._tokenNames[this._lastAccessedToken + 1];
                    endPos = this._tokenPositions[nextToken];
                }
                // This is an exact match, so a read that overruns the boundary also returns false.
                isAtEnd = (currentPos == endPos);
            }
            return isAtEnd;
        }

        /// <summary>
        /// This method reads a string from the current position by
        /// reading an int, which is the size of the string, then
        /// reading the actual string.
        /// </summary>
        /// <returns>the character string read from the file</returns>
        public string ReadString()
        {
            string str = null;
            try
            {
                int size = this.Reader.ReadInt32();
                char[] charSet = this.Reader.ReadChars(size);
                // A short read at the end of the file returns null, not a partial string.
                if (charSet.Length == size)
                {
                    str = new string(charSet);
                }
            }
            catch
            {
                str = null;
            }
            return str;
        }

        /// <summary>
        /// This method closes the file reader and reinitializes parameters to their default values.
        /// </summary>
        public void Close()
        {
            // Throws if Open was never called.
            this.Reader.Close();

            this._lastAccessedToken = -1;
            this._posTOC = -1;
            this._tokenPositions = null;
            this._tokenNames = null;
        }
    };
}

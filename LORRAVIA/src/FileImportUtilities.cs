/*
 * Provides two separate helpers. NativeMethods wraps the kernel32 calls that load a native
 * library, look up an exported function and free the library, and turns a found export into a
 * managed delegate. ParseDelimiterSeparatedData does all its work in its constructor. GetColNum
 * first scans every file for the first row whose leading columns are numeric, which sets
 * NumColumns, StartTableValue and the per-file Headerlines. ParseFile then reads every file again,
 * splits its lines into trimmed fields and keeps only the rows of the greatest width in Datagrid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Alphaleonis.Win32.Filesystem;
using File = Alphaleonis.Win32.Filesystem.File;

// This file defines native library helpers and a class to parse delimited data strings.

namespace LORRAVIA
{
    public static class NativeMethods
    {
        [DllImport ("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
        public static extern IntPtr LoadLibrary ( string dllToLoad );
        [DllImport ("kernel32.dll", EntryPoint = "GetProcAddress")]
        public static extern IntPtr GetProcAddress ( IntPtr hModule, string procedureName );
        [DllImport ("kernel32.dll", EntryPoint = "FreeLibrary")]
        public static extern bool FreeLibrary ( IntPtr hModule );

        /// <summary>
        /// Returns null when the export isn't found, so callers must check before invoking; T must
        /// be a delegate type matching the native signature.
        /// </summary>
        public static T getDelegateForFunction<T> ( IntPtr dllHandle, string functionName ) where T : class
        {
            T shim = default(T);
            IntPtr functionPointer = GetProcAddress ( dllHandle, functionName );
            if (functionPointer != IntPtr.Zero)
            {
                shim = Marshal.GetDelegateForFunctionPointer ( functionPointer, typeof ( T ) ) as T;
            }
            return shim;
        }
    }




    /// <summary>
    /// All results are filled in by the time construction finishes; NumColumns and StartTableValue
    /// stay -1 when no row qualifies.
    /// </summary>
    public class ParseDelimiterSeparatedData
    {
        /// <summary>
        /// A copy of the caller's array, so later changes to that array don't affect parsing.
        /// </summary>
        private readonly string[] _fileNames;
        /// <summary>
        /// Number of leading fields that must parse as numbers for a row to set NumColumns.
        /// </summary>
        private readonly int _gridColumns;
        private int _numColumns;

        public int NumColumns
        {
            get { return _numColumns; }
        }

        public List<string[]> Datagrid { get; set; }

        private readonly char[] dataDelimiters;

        private int _startTableValue;
        public int StartTableValue
        {
            get { return _startTableValue; }
        }


        /// <summary>
        /// Line number at which each file starts, counted across all files from 1; for example,
        /// files of 10 and 5 lines give [1, 11].
        /// </summary>
        public List<int> Headerlines
        {
            get;
            private set;
        }

        public ParseDelimiterSeparatedData(string[] filePaths, int gCol, char[] delimiters, bool isSeismic)
        {
            _fileNames = new string[filePaths.Length];
            Array.Copy ( filePaths, _fileNames, filePaths.Length );
            _gridColumns = gCol;
            _numColumns = -1;
            _startTableValue = -1;
            dataDelimiters = delimiters;
            Datagrid = new List<string[]>();
            Headerlines = new List<int>();
            // Parsing runs here, so file errors surface as exceptions from the constructor.
            ParseFile ( isSeismic );
        }

        private void ParseFile(bool isSeismic)
        {
            // Must run first, because the non-seismic branch below sizes rows from NumColumns.
            GetColNum(); 
            for (int i = 0; i < _fileNames.Length; i++)
            {
                using (var file = new StreamReader ( File.Open ( _fileNames[i], FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) ))
                {
                    while (true)
                    {
                        string line = file.ReadLine();
                        if (line == null)
                        {
                            break;
                        }
                        // RemoveEmptyEntries collapses runs of delimiters, so fields shift left
                        // instead of leaving empty columns, and a blank line yields no fields.
                        string[] data = line.Split ( dataDelimiters, StringSplitOptions.RemoveEmptyEntries );
                        // tmp stays null for a row that is dropped; a non-null tmp, even an empty
                        // one, is added to Datagrid.
                        string[] tmp = null;

                        if (!isSeismic) 
                        // if not parsing via Seismic rules, perform classic lazy parse...
                        {
                            //lazy parse..
                            if (NumColumns != -1) // using the GetColNum as a type of calibration.
                            {
                                // Fields beyond NumColumns are dropped; shorter rows keep their
                                // own length.
                                tmp = new string[Math.Min ( NumColumns, data.Length )];
                            }
                            // if calibration failed, take data and parse based on available # of columns
                            else
                            {
                                tmp = new string[data.Count()];
                            }
                        }
                        
                        // E X P E R I M E N T A L
                        // parse by byte position in line based on sample rows of data.
                        else
                        {
                            // Only lines starting with a space or a digit are kept; an empty line
                            // gives '\0' from FirstOrDefault and is dropped, as are lines starting
                            // with letters, signs or other symbols.
                            switch (line.FirstOrDefault<char>())
                            {

                                // if line starts with one of these symbols(s) then parse out the row and return the content.
                                case ' ':
                                case '0':
                                case '1':
                                case '2':
                                case '3':
                                case '4':
                                case '5':
                                case '6':
                                case '7':
                                case '8':
                                case '9':
                                    {
                                        tmp = new string[data.Count()];
                                    }
                                    break;

                                // do not parse row, have it return null output (not counted as data...)
                                default:
                                    break;
                            }
                        }


                        if (tmp != null)
                        {
                            int j = 0;
                            // Copies trimmed fields until tmp is full; tmp is never longer than
                            // data.
                            foreach (string t in data)
                            {
                                if (j >= tmp.Length)
                                {
                                    break;
                                }
                                tmp[j] = t.Trim();
                                j++;
                            }
                            Datagrid.Add ( tmp );
                        }
                    }

                    // This width filter runs after each file over all rows gathered so far, so a
                    // later file with wider rows also removes narrower rows from earlier files.
                    // For example, rows of widths 4, 4 and 3 leave only the two rows of width 4.
                    int max = 0;
                    foreach (string[] a in Datagrid)
                    {
                        if (a.Count() > max)
                        {
                            max = a.Count();
                        }
                    }

                    var datagrid2 = new List<string[]>();

                    foreach (string[] a in Datagrid)
                    {
                        if (a.Count() == max)
                        {
                            datagrid2.Add ( a );
                        }
                    }
                    // Refilled in place, so Datagrid remains the same list object.
                    Datagrid.Clear();
                    foreach (string[] a in datagrid2)
                    {
                        Datagrid.Add ( a );
                    }
                }
            }
        }
        
        /// <summary>
        /// Looks for the first line, across all files, that has at least _gridColumns fields whose
        /// first _gridColumns fields all pass double.TryParse under the current culture. That
        /// line's field count becomes NumColumns and its combined line number becomes
        /// StartTableValue. For example, with gCol 2 and lines "Depth,Value", "m,ohm" and
        /// "1.5,20,7", NumColumns is 3 and StartTableValue is 3.
        /// </summary>
        private void GetColNum()
        {
            int counter = 1;
            bool firstColNum = true;
            for (int i = 0; i < _fileNames.Length; i++)
            {
                // Recorded before reading, so it is the combined line number of this file's first
                // line.
                Headerlines.Add ( counter );
                using (var file = new StreamReader ( File.Open ( _fileNames[i], FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) ))
                {
                    bool is_num = true;
                    string line = file.ReadLine();
                    while (line != null)
                    {
                        string[] data = line.Split ( dataDelimiters, StringSplitOptions.RemoveEmptyEntries );
                        is_num = true;
                        // Short lines, blank ones included, only advance the line count.
                        if (data.Count() < _gridColumns)
                        {
                            counter++;
                            line = file.ReadLine();
                        }
                        else
                        {
                            for (int i2 = 0; i2 < (_gridColumns); i2++)
                            {
                                if (!double.TryParse ( data[i2], out double _))
                                {
                                    is_num = false;
                                    break;
                                }
                            }

                            // firstColNum keeps the first qualifying line across all files; later
                            // qualifying lines only advance the count.
                            if (is_num && firstColNum)
                            {
                                _numColumns = data.Count();
                                _startTableValue = counter;
                                firstColNum = false;
                            }
                            counter++;
                            line = file.ReadLine();
                        }
                    }
                }
            }
        }
    }
}

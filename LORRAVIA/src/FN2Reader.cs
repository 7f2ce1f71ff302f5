using System;
using System.Collections.Generic;
using System.IO;

namespace LORRAVIA
{
    /// <summary>
    /// A reader for *.fn2 function files... typically denoted for load functions in slide3d... though there may be more formats interpretable with this reader
    /// </summary>
    public static class Fn2Reader
    {
        public struct FN2Function
        {
            public string name;
            public Units units;
            public float version;

            public List<Tuple<double, double>> points;
        }

        public class IllFormedFN2FileException : Exception
        {
            public int failedAtLine;
            
            /// <summary>
            /// failedAtLine is 1-based, counted from the header line.
            /// </summary>
            public IllFormedFN2FileException(string m, int failedAtLine) : base(m) { this.failedAtLine = failedAtLine; }
            public IllFormedFN2FileException(string m, int failedAtLine, Exception ex) : base(m, ex) { this.failedAtLine = failedAtLine; }
        }

        /// <summary>
        /// Reads an fn2 file found at the given filename
        /// </summary>
        /// <param name="fileName">The filename of the existing fn2 file to read</param>
        /// <returns>a read fn2 function, as defined in this object</returns>
        /// <exception cref="IllFormedFN2FileException">
        /// (from this method, or readFN2File):: If there is insufficient information to parse the file, ill-formed headers, or if input data cannot be converted 
        /// in the specified format, then this exception will be thrown with additional information as to the line that failed to parse
        /// </exception>
        public static FN2Function ReadFN2File(string fileName)
        {
            // The stream is opened through AlphaFS instead of System.IO.File.
            using(var sr = new StreamReader(Alphaleonis.Win32.Filesystem.File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return readFN2File(sr);
            }
        }

        /// <summary>
        /// Reads a stream reader of an fn2 file, and returns the derived fn2function.
        /// Again, an exception may be thrown during the reading of this file, which may be of importance during occasions of isolate purposeful parsing.
        /// Specifically code this method is called along with more user-specific information & purposes
        /// </summary>
        /// <param name="sr">a stream reader open and ready, pointing at the beginning of the fn2 file to read</param>
        /// <returns>a read fn2 function, as defined in this object</returns>
        /// <exception cref="IllFormedFN2FileException">
        /// If there is insufficient information to parse the file, ill-formed headers, or if input data cannot be converted 
        /// in the specified format, then this exception will be thrown with additional information as to the line that failed to parse
        /// </exception>
        public static FN2Function readFN2File(StreamReader sr)
        {
            FN2Function ret_val = new FN2Function();

            //File name is the first couple of items that matter
            int lineCount = 0;
            String line = sr.ReadLine();
            lineCount++;
            // The first line must contain "SLIDE" (which also covers "SLIDE3D") and also
            // "NORMAL/SHEAR FUNCTION".
            if (!(line.Contains("SLIDE3D") || line.Contains("SLIDE")) || !line.Contains("NORMAL/SHEAR FUNCTION"))
                throw new IllFormedFN2FileException("Expected correct file header", lineCount);

            // The header line is checked too, so a name on the first line is found without reading
            // on.
            while (line != null && !line.Contains("FUNCTION NAME:"))
            {
                line = sr.ReadLine();
                lineCount++;
            }

            if (line != null && line.Contains("FUNCTION NAME:"))
            {
                // Takes everything after the first 15 characters, which is the length of "FUNCTION
                // NAME: ", so the name must begin at the start of the line.
                ret_val.name = line.Substring(15);
                sr.ReadLine();//Blank
                line = sr.ReadLine();

                // Counts the blank line and the count line that were just read.
                lineCount += 2;

                const string num_string = "num: ";
                const string unit_string = "units: ";
                // If there is no count line, or no name line is found, the function is returned
                // with name and/or points left null.
                if (line.Contains(num_string)) //Beginning of the function has been reached
                {
                    int startIndex = line.IndexOf(num_string) + num_string.Length;
                    int numPoints;

                    if (line.Contains(unit_string))
                        numPoints = Convert.ToInt32(line.Substring(startIndex, line.IndexOf(unit_string) - startIndex));
                    else
                        numPoints = Convert.ToInt32(line.Substring(startIndex));

                    // Exactly numPoints lines are read; a file that ends early passes null to the
                    // parser and fails there as an IllFormed exception.
                    List<Tuple<double, double>> points = new List<Tuple<double, double>>(numPoints);
                    for (int loop = 0; loop < numPoints; ++loop)
                    {
                        line = sr.ReadLine();
                        lineCount++;

                        Tuple<double, double> point;
                        try
                        {
                            point = parse_fn2file_line(line);
                        }
                        catch(Exception ex)
                        {
                            throw new IllFormedFN2FileException("Unable to parse data point", lineCount, ex);
                        }

                        points.Add(point);
                    }

                    ret_val.points = points;
                }
            }

            return ret_val;
        }

        /// <summary>
        /// Parses an fn2 file line for double values
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private static Tuple<double, double> parse_fn2file_line(string line)
        {
            char[] whiteSpace = new char[] {' '};
            string[] words = line.Split(whiteSpace, StringSplitOptions.RemoveEmptyEntries);
            return new Tuple<double, double>(Convert.ToDouble(words[1]), Convert.ToDouble(words[3]));
        }
    }
}

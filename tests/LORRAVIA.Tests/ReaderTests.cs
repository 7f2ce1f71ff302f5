/*
 * Writes small files of each supported format into a private temporary directory and reads them
 * back. The formats are: a token file whose table of contents sits at its end, FN2 normal/shear
 * function files, CSV parsed in batches, binary/index pairs stored plain or inside a zip,
 * space-delimited tables, and plain text turned into an HTML info file. Malformed inputs are
 * expected to fail with false or with the failing line number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LORRAVIA;
using Xunit;

namespace LORRAVIA.Tests
{
    public class ReaderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own random directory, removed
        /// with its contents in Dispose.
        /// </summary>
        readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        public void Dispose() => Directory.Delete(_dir, true);
        string FileIn(string name) => Path.Combine(_dir, name);

        /// <summary>
        /// Writes an int length followed by the characters, the form ReadString is expected to
        /// read.
        /// </summary>
        static void WriteString(BinaryWriter w, string s) { w.Write(s.Length); w.Write(s.ToCharArray()); }

        [Fact]
        public void TokenFileSeeksToSectionsListedAtItsEnd()
        {
            var path = FileIn("data.tok");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // Layout: the signature, then an 8-byte placeholder for the table offset, then
                // section A (int 42) and section B (string). The table follows: a count, then each
                // section's offset and name. The writer then seeks back and fills in the
                // placeholder.
                w.Write(TokenFileReader.SIGNATURE.ToCharArray());
                w.Write(0L);
                long a = w.BaseStream.Position; w.Write(42);
                long b = w.BaseStream.Position; WriteString(w, "hello");
                long toc = w.BaseStream.Position;
                w.Write(2); w.Write(a); WriteString(w, "A"); w.Write(b); WriteString(w, "B");
                w.Seek(TokenFileReader.SIGNATURE.Length, SeekOrigin.Begin); w.Write(toc);
            }
            var reader = new TokenFileReader();
            Assert.True(reader.Open(path));
            Assert.False(reader.TokenExists("C"));
            Assert.True(reader.SeekToToken("B"));
            Assert.Equal("hello", reader.ReadString());
            // Each section ends where the next data begins: B at the table, and A at B's start.
            Assert.True(reader.IsEndOfSection());
            Assert.True(reader.SeekToToken("A"));
            Assert.Equal(42, reader.Reader.ReadInt32());
            Assert.True(reader.IsEndOfSection());
            reader.Close();

            // Text without the signature must not open.
            File.WriteAllText(path, "NOTATOKENFILE....");
            Assert.False(new TokenFileReader().Open(path));
        }

        [Fact]
        public void Fn2FilesGiveNamedPointLists()
        {
            var path = FileIn("f.fn2");
            // Lines: header, function name, blank, point count with units, then one "normal:
            // shear:" line per point.
            File.WriteAllLines(path, new[] { "SLIDE3D NORMAL/SHEAR FUNCTION", "FUNCTION NAME: Barton", "", "num: 2 units: 1", "normal: 0 shear: 0", "normal: 100 shear: 60.5" });
            var fn = Fn2Reader.ReadFN2File(path);
            Assert.Equal("Barton", fn.name);
            Assert.Equal(Tuple.Create(100.0, 60.5), fn.points[1]);

            File.WriteAllLines(path, new[] { "SLIDE NORMAL/SHEAR FUNCTION", "FUNCTION NAME: short", "", "num: 2", "normal: 0 shear: 0" });
            Assert.Equal(6, Assert.Throws<Fn2Reader.IllFormedFN2FileException>(() => Fn2Reader.ReadFN2File(path)).failedAtLine);
            File.WriteAllLines(path, new[] { "OTHER FILE" });
            Assert.Equal(1, Assert.Throws<Fn2Reader.IllFormedFN2FileException>(() => Fn2Reader.ReadFN2File(path)).failedAtLine);
        }

        /// <summary>
        /// Each line is split on commas into doubles. With batch argument 2 and three data lines,
        /// two tasks are expected.
        /// </summary>
        class PointReader : AsyncCSVReader<double[]>
        {
            public PointReader(string path) : base(path, 2) { SetDelimiters(','); }
            protected override Task<List<double[]>> createTask(IList<string> lines, int cap = 0) =>
                new Task<List<double[]>>(() => lines.Select(l => l.Split(Delimiters).Select(double.Parse).ToArray()).ToList());
        }

        [Fact]
        public void CsvIsParsedInBatchesAfterTheSkippedHeader()
        {
            var path = FileIn("p.csv");
            File.WriteAllLines(path, new[] { "x,y", "1,2", "3,4", "5,6" });
            var reader = new PointReader(path) { NumberOfLinesToSkip = 1 };
            Assert.True(reader.BatchParse(out var tasks));
            Assert.Equal(2, tasks.Count);
            Assert.Equal(new[] { 1.0, 3, 5 }, tasks.SelectMany(t => t.Result).Select(p => p[0]));
            // A missing file makes BatchParse return false.
            Assert.False(new PointReader(FileIn("missing.csv")).BatchParse(out _));
        }

        /// <summary>
        /// The binary holds its signature and the Results section (int 7, double 2.5). A later
        /// block holds true, then the length 4 and the bytes of "done". The index text lists the
        /// signature, then "#" with an offset, the name Results and its token. It then lists "##"
        /// with an offset and the sub-section name "Stage 2".
        /// </summary>
        void WriteBinIdx(string idxSignature, Stream bin, string idx)
        {
            using (var w = new BinaryWriter(bin))
            {
                w.Write(Encoding.ASCII.GetBytes(BinIdxReader.BIN_SIGNATURE));
                // Offsets are taken just before each block is written, so they point at its first
                // byte.
                long results = w.BaseStream.Position; w.Write(7); w.Write(2.5);
                long stage2 = w.BaseStream.Position; w.Write(true); w.Write(4); w.Write(Encoding.ASCII.GetBytes("done"));
                File.WriteAllLines(idx, new[] { idxSignature, "#", results.ToString(), "Results", "count", "##", stage2.ToString(), "Stage 2" });
            }
        }

        [Fact]
        public void BinIdxSectionsPointIntoTheBinaryOrItsZip()
        {
            var path = FileIn("model.idx");
            // The file stream is closed by the writer's using block inside WriteBinIdx.
            WriteBinIdx(BinIdxReader.IDX_SIGNATURE, File.Create(FileIn("model.bin")), path);
            var reader = new BinIdxReader();
            Assert.True(reader.Open(path, "idx", "bin"));
            Assert.True(reader.GetSectionTokens("Results", out var tokens));
            Assert.Equal(new[] { "count" }, tokens);
            Assert.True(reader.SeekToSection("Results"));
            reader.Read(out int i); reader.Read(out double d);
            Assert.Equal((7, 2.5), (i, d));
            Assert.True(reader.SeekToSubSection("Stage 2"));
            reader.Read(out bool b); reader.Read(out string s);
            Assert.Equal((true, "done"), (b, s));
            // "Stage 2" is entered under "##", so a top-level seek for it fails.
            Assert.False(reader.SeekToSection("Stage 2")); // not a top-level section
            reader.Close();

            var zipped = FileIn("zipped.idx");
            using (var zip = ZipFile.Open(FileIn("zipped.zip"), ZipArchiveMode.Create))
                WriteBinIdx(BinIdxReader.ZIP_SIGNATURE, zip.CreateEntry("zipped.bin").Open(), zipped);
            reader = new BinIdxReader();
            Assert.True(reader.Open(zipped, "idx", "bin"));
            // The two-argument form names the parent section, then the sub-section within it.
            Assert.True(reader.SeekToSubSection("Results", "Stage 2"));
            reader.Read(out b);
            Assert.True(b);
            reader.Close();
            // The same reader then opens a plain pair, and an index opened alone closes.
            Assert.True(reader.Open(path, "idx", "bin"));
            reader.Close();
            var indexOnly = new BinIdxReader();
            Assert.True(indexOnly.OpenIdx(path, "idx"));
            indexOnly.Close();

            // A binary whose start does not match the signature makes Open fail.
            File.WriteAllText(FileIn("model.bin"), "not the signature");
            Assert.False(new BinIdxReader().Open(path, "idx", "bin"));
        }

        [Fact]
        public void DelimitedRowsWiderThanTheTableAreCut()
        {
            var path = FileIn("table.txt");
            File.WriteAllLines(path, new[] { "Title", "1 2", "3 4", "5 6 7" });
            // Two columns split on spaces: the title line is not in Datagrid, and "5 6 7" is
            // expected to keep only two fields.
            var data = new ParseDelimiterSeparatedData(new[] { path }, 2, new[] { ' ' }, false);
            Assert.Equal(new[] { "1", "3", "5" }, data.Datagrid.Select(r => r[0]));
        }

        [Fact]
        public void InfoFileKeepsTheLinesAfterBlankOnes()
        {
            var path = FileIn("info.html");
            var info = new InfoFile();
            // "a\n\nb\n\n" must give a paragraph beginning with b, and no "{{" placeholder may
            // remain after Write.
            info.ConvertPlainTextToHTML(path, "a\n\nb\n\n");
            info.Write();
            var html = File.ReadAllText(path);
            Assert.Contains("<p>b<br>", html);
            Assert.DoesNotContain("{{", html);
        }
    }
}

/*
 * Benchmarks a round trip through the serializer for two workloads: six million random 2D points
 * in binary form, and 800 nested objects holding dictionaries of points and colors in JSON. Each
 * workload builds its test data once and caches it, then runs the requested number of iterations
 * one after another on the thread pool. Each iteration serializes into a preallocated
 * MemoryStream, writes that buffer to a file, reads the file back into a byte array, deserializes
 * it and checks the result against the original. Per-iteration timings are kept in a TestResults,
 * averaged, and printed alongside the wall-clock time of the whole series.
 */
using LORRAVIA.IO;
using RFCJson;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using SerializableAttribute = RFCJson.SerializableAttribute;

namespace LORRAVIA.Serialization
{
    public static class SerializerTests
    {
        /// <summary>
        /// Whole nanoseconds per Stopwatch tick, truncated by integer division; e.g. a frequency of
        /// 10,000,000 gives 100 and one of 3,000,000 gives 333. Every timing below is ticks times
        /// this value, so results carry that granularity.
        /// </summary>
        private static readonly long StopwatchNsPerTick = 1000000000 / Stopwatch.Frequency;
        /// <summary>
        /// Truncates rather than rounds: 1,999,999 ns prints as 1 ms.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] private static long Ms(long nanoseconds) { return nanoseconds / 1000000; }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] private static long TicksToNs(long ticks) { return ticks * StopwatchNsPerTick; }

        /// <summary>
        /// Being async void, it returns to its caller at the first await that does not complete at
        /// once, and the results are printed later by the continuation; callers cannot await it.
        /// </summary>
        public static async void RunBinaryPerfTest(int numRuns)
        {
            // Test data is generated before the stopwatch starts, so its cost stays out of the
            // wall-clock figure.
            Binary.PerfTest_Init();

            Stopwatch s = new Stopwatch();
            // Wall-clock time of the whole series, including the forced collections between runs
            // and the Task.Run scheduling.
            s.Start();
            var totals = await Binary.PerfTest_Queue(numRuns).Continue();
            s.Stop();

            // Scales the value Total returns for the averaged results by the run count; e.g. 5
            // runs and a Total of 2,000,000 ns print 10,000,000 ns (10 ms).
            long total_inclusiveOverhead = numRuns * totals.Total();

            Console.WriteLine("-------------------------------------------------------------------------------");
            Console.WriteLine("Test results: Binary serialization of {0:n0} 2D points" + Environment.NewLine +
                              "Number of runs: {1:n0}", Binary.TestPointsCount, numRuns);
            Console.WriteLine("Results are accurate to {0} ns.", StopwatchNsPerTick);
            Console.WriteLine("Total time: {0} ms / {1} ns", Ms(total_inclusiveOverhead), total_inclusiveOverhead);
            Console.WriteLine("Total time (inclusive of GC + test overhead): {0} ms / {1} ns", s.ElapsedMilliseconds, TicksToNs(s.ElapsedTicks));
            Console.WriteLine();

            totals.PrettyPrint();

            Console.WriteLine("-------------------------------------------------------------------------------");
        }
        /// <summary>
        /// Same sequence as the binary test, with the JSON workload's instance count and per-object
        /// size guess in the header.
        /// </summary>
        public static async void RunJsonPerfTest(int numRuns)
        {
            Json.PerfTest_Init();

            Stopwatch s = new Stopwatch();
            s.Start();
            var totals = await Json.PerfTest_Queue(numRuns).Continue();
            s.Stop();

            long total_inclusiveOverhead = numRuns * totals.Total();

            Console.WriteLine("-------------------------------------------------------------------------------");
            Console.WriteLine("Test results: Json serialization of {0:n0} instances of TypicalHeavyClass" + Environment.NewLine +
                              "Per object data: {1} bytes, Number of runs: {2:n0}", Json.NumTestClassInstances, Json.TestClassSizeGuess, numRuns);
            Console.WriteLine("Results are accurate to {0} ns.", StopwatchNsPerTick);
            Console.WriteLine("Total time: {0} ms / {1} ns", Ms(total_inclusiveOverhead), total_inclusiveOverhead);
            Console.WriteLine("Total time (inclusive of GC + test overhead): {0} ms / {1} ns", s.ElapsedMilliseconds, TicksToNs(s.ElapsedTicks));
            Console.WriteLine();

            totals.PrettyPrint();

            Console.WriteLine("-------------------------------------------------------------------------------");
        }

        /// <summary>
        /// Extension method on the averaged results; each time field is in nanoseconds and is also
        /// shown as truncated milliseconds.
        /// </summary>
        private static void PrettyPrint(this AverageTestResults avg)
        {
            Console.WriteLine("Bytes serialized: {0:n0}", avg.nbytes_serialized);
            Console.WriteLine("Serialization took {0} ms / {1} ns on average", Ms(avg.serialization_time), avg.serialization_time);
            Console.WriteLine("File write took {0} ms / {1} ns on average", Ms(avg.filewrite_time), avg.filewrite_time);
            Console.WriteLine("File read took {0} ms / {1} ns on average", Ms(avg.fileread_time), avg.fileread_time);
            Console.WriteLine("Deserialization took {0} ms / {1} ns on average", Ms(avg.deserialization_time), avg.deserialization_time);
        }

        #region Binary
        /// <summary>
        /// Round trip of a flat RFC2DValuePoint array, compared point by point for exact equality
        /// after deserialization.
        /// </summary>
        private static class Binary
        {
            public const int TestPointsCount = 6_000_000;
            private const string testFilePath = "testfile.bin";
            /// <summary>
            /// Built by PerfTest_Init and then reused by every run; null until then.
            /// </summary>
            private static RFC2DValuePoint[] _testPoints = null;
            private static readonly Random rand = new Random();

            public static void PerfTest_Init()
            {
                // Later calls keep the existing points, so every run and every repeated test
                // invocation serializes the same data.
                if (_testPoints == null)
                {
                    var tmp = new RFC2DValuePoint[TestPointsCount];
                    // Coordinates come from NextDouble, so both lie in [0, 1).
                    for (int i = 0; i < TestPointsCount; ++i)
                        tmp[i] = new RFC2DValuePoint(rand.NextDouble(), rand.NextDouble());
                    _testPoints = tmp;
                }
            }
            public static Task<AverageTestResults> PerfTest_Queue(int numTestRuns)
            {
                // Runs the whole series on the thread pool; the caller's await resumes once every
                // run has finished.
                return Task.Run(async () => { return await _perfTest(numTestRuns); });
            }

            /// <summary>
            /// Runs are sequential, each awaited before the next starts, so they never share the
            /// test file or compete for memory.
            /// </summary>
            private static async Task<AverageTestResults> _perfTest(int numTestRuns)
            {
                TestResults[] results = new TestResults[numTestRuns];
                for (int i = 0; i < numTestRuns; ++i)
                {
                    results[i] = await _perfTest_single();
                    // The forced collection after each run reclaims that run's buffers and
                    // deserialized arrays before the next run's timing starts.
                    GC.Collect();
                }
                return TestResults.Average(results);
            }
            private static async Task<TestResults> _perfTest_single()
            {
                // One result per run, carrying the tick-to-nanosecond factor used to convert every
                // timed span.
                TestResults res = new TestResults(StopwatchNsPerTick);
                // Order matters: the read step reuses the byte count and original data this step
                // stores in res, and reads the file it wrote.
                await _perfTest_SerializeAndWrite(res);
                await _perfTest_ReadAndDeserialize(res);
                return res;
            }

            private static async ValueTask _perfTest_SerializeAndWrite(TestResults res)
            {
                res.nbytes_serialized = -1;
                res.original_data = _testPoints;

                Stopwatch watch = new Stopwatch();
                // Reserves 16 bytes per point, 96,000,000 bytes for six million points, before the
                // timer starts; output up to that size fills the stream without it growing during
                // the timed call.
                MemoryStream mstream = new MemoryStream(16 * TestPointsCount); //~96 MB
                watch.Start();
                await Serializer.SerializeBinaryAsync(mstream, res.original_data).Continue();
                watch.Stop();

                // Length is the serialized byte count; the capacity reserved above can be larger.
                res.nbytes_serialized = mstream.Length;
                res.serialization_time = watch.ElapsedTicks * res.ns_per_tick;
                watch.Restart();
                // GetBuffer returns the whole underlying array, capacity included, so Length is
                // passed as maxcount to write only the serialized bytes; the timed span also
                // includes Task.Run scheduling.
                await FileIO.WriteFileAsync_DedicatedThread(testFilePath, mstream.GetBuffer(), 0, (int)mstream.Length).Continue();
                watch.Stop();
                res.filewrite_time = watch.ElapsedTicks * res.ns_per_tick;

                mstream.Dispose();
            }
            private static async ValueTask _perfTest_ReadAndDeserialize(TestResults res)
            {
                Stopwatch watch = new Stopwatch();

                // Sized exactly to the byte count recorded by the write step.
                byte[] buffer = new byte[res.nbytes_serialized];
                // The stream wraps this same array, so once ReadFileAsync fills the buffer the
                // deserializer reads those bytes from position 0 without a copy.
                MemoryStream mstream = new MemoryStream(buffer);
                watch.Start();
                // Reads into the buffer from offset 0; maxcount stays at its default, so the
                // request is capped by the file and buffer lengths.
                await FileIO.ReadFileAsync(testFilePath, buffer, 0).Continue();
                watch.Stop();
                res.fileread_time = watch.ElapsedTicks * res.ns_per_tick;
                watch.Restart();
                var newPoints = await Serializer.DeserializeBinaryAsync<RFC2DValuePoint[]>(mstream).Continue();
                watch.Stop();
                res.deserialization_time = watch.ElapsedTicks * res.ns_per_tick;

                mstream.Dispose();

                // Verification runs after the deserialization timer has stopped, so it is not in
                // the recorded times.
                _perfTest_AssertSame((RFC2DValuePoint[])res.original_data, newPoints);
            }
            private static void _perfTest_AssertSame(RFC2DValuePoint[] original, RFC2DValuePoint[] toCheckAgainst)
            {
                // Length is checked against the fixed point count, then every index is compared.
                int length = toCheckAgainst.Length;
                if (length != TestPointsCount)
                    throw new Exception("Assert failed: Length not equal to original.");
                for (int i = 0; i < length; ++i)
                {
                    RFC2DValuePoint pi = toCheckAgainst[i];
                    RFC2DValuePoint po = original[i];
                    // NaN on either side is reported before the equality test, since NaN never
                    // compares equal to itself and would otherwise appear only as a mismatch.
                    if (pi.IsNaN() || po.IsNaN())
                        throw new Exception("Assert failed: Detected NaN at index " + i);
                    // Coordinates must match exactly, with no tolerance.
                    if (pi.X != po.X || pi.Y != po.Y)
                        throw new Exception("Assert failed: Points not equal at index " + i);
                }
            }
        }
        #endregion

        #region Json
        /// <summary>
        /// Round trip of TypicalHeavyClass instances through the JSON serializer, checked field by
        /// field after deserialization.
        /// </summary>
        private static class Json
        {
            private const string testFilePath = "testfile.json";

            #region TestClasses
            /// <summary>
            /// Four-byte color whose fields are serialized; compared later with the default struct
            /// Equals, field by field.
            /// </summary>
            private struct PrivColor
            {
                /// <summary>
                /// Resolves to RFCJson's SerializableAttribute through the alias at the top of the
                /// file, not System.SerializableAttribute, which cannot be placed on fields.
                /// </summary>
                [Serializable] public byte A, R, G, B;
                /// <summary>
                /// Takes the first four bytes in A, R, G, B order; cols needs at least four
                /// elements.
                /// </summary>
                public PrivColor(byte[] cols)
                {
                    A = cols[0];
                    R = cols[1];
                    G = cols[2];
                    B = cols[3];
                }
            }
            public const int NumTestClassInstances = 800;
            private class TypicalHeavyClass
            {
                /// <summary>
                /// 50 sub-objects at their own 1800-byte estimate plus 24 bytes: 1800 * 50 + 24 =
                /// 90,024, the same figure as TestClassSizeGuess.
                /// </summary>
                public const int SizeEstimate = 1800 * 50 + 24;
                [Serializable] private string Name;
                [Serializable] private string Uid;
                [Serializable] private List<TypicalHeavySubClass> MoreData;
                [IgnoreDataMember] private readonly Random rand = new Random();

                public TypicalHeavyClass(string name, string uid)
                {
                    Name = name;
                    Uid = uid;
                    MoreData = new List<TypicalHeavySubClass>();
                    // Each instance holds 50 sub-objects, each with 50 points and 50 colors, so
                    // 800 instances carry 2,000,000 points and 2,000,000 colors.
                    for (int i = 0; i < 50; ++i)
                        MoreData.Add(new TypicalHeavySubClass(this));
                }
                /// <summary>
                /// Checks name, uid and sub-object count, then each sub-object by index, so list
                /// order must survive the round trip; the first mismatch throws with its index in
                /// the message.
                /// </summary>
                public void AssertIsSame(TypicalHeavyClass other, int i)
                {
                    string str = string.Format("Assert failed at {0}: {1}", i, TestClassName);
                    if (other.Name != this.Name)
                        throw new Exception(str + ".Name");
                    if (other.Uid != this.Uid)
                        throw new Exception(str + ".Uid");
                    if (other.MoreData.Count != this.MoreData.Count)
                        throw new Exception(str + ".MoreData.Count");
                    for (int j = 0; j < other.MoreData.Count; ++j)
                        this.MoreData[j].AssertIsSame(other.MoreData[j], j, i);
                }
            }
            private class TypicalHeavySubClass
            {
                public const int SizeEstimate = 1800;
                /// <summary>
                /// Back-reference marked IgnoreDataMember and never compared in AssertIsSame, so
                /// only the two dictionaries are checked.
                /// </summary>
                [IgnoreDataMember] private readonly TypicalHeavyClass _parent;
                [Serializable] private Dictionary<string, RFC2DPoint> Data;
                [Serializable] private Dictionary<string, PrivColor> DataCol;
                [IgnoreDataMember] private readonly Random rand = new Random();

                public TypicalHeavySubClass(TypicalHeavyClass parent)
                {
                    _parent = parent;
                    Data = new Dictionary<string, RFC2DPoint>();
                    DataCol = new Dictionary<string, PrivColor>();
                    byte[] buffer = new byte[4];
                    // Keys run from "ref0" to "ref49" in both dictionaries; the same four-byte
                    // buffer is refilled for each color, and PrivColor copies the bytes into its
                    // fields, so earlier colors keep their values.
                    for (int i = 0; i < 50; ++i)
                    {
                        Data.Add("ref" + i, new RFC2DPoint(rand.NextDouble(), rand.NextDouble()));
                        rand.NextBytes(buffer);
                        DataCol.Add("ref" + i, new PrivColor(buffer));
                    }
                }
                /// <summary>
                /// ime is this sub-object's index in the list and iparent the owning instance's
                /// index; both appear in the failure message.
                /// </summary>
                public void AssertIsSame(TypicalHeavySubClass other, int ime, int iparent)
                {
                    var str = string.Format("Assert failed at {0}, {1}: {2}", iparent, ime, "TypicalHeavySubClass");
                    if (other.Data.Keys.Count != this.Data.Keys.Count)
                        throw new Exception(str + ".Data.Keys.Count");
                    foreach (string s in Data.Keys)
                    {
                        if (!other.Data.ContainsKey(s))
                            throw new Exception(str + ".Data does not contain key " + s);
                        var pto = Data[s];
                        var pti = other.Data[s];
                        // Points are compared through IsEqualTo with a tolerance of 2^-52
                        // (2.220446049250313e-16), the spacing of doubles just above 1.0, while
                        // colors below must be exactly equal.
                        if (!pto.IsEqualTo(pti, 2.220446049250313e-16))
                            throw new Exception(str + ".Data does not match at key " + s);
                    }
                    // Each color key of this side must exist in the other's dictionary with an
                    // equal color.
                    foreach (string s in DataCol.Keys)
                    {
                        if (!other.DataCol.ContainsKey(s))
                            throw new Exception(str + ".DataCol does not contain key " + s);
                        var pto = DataCol[s];
                        var pti = other.DataCol[s];
                        if (!pto.Equals(pti))
                            throw new Exception(str + ".DataCol does not match at key " + s);
                    }
                }
            }
            #endregion

            public const string TestClassName = "TypicalHeavyClass";
            /// <summary>
            /// Per-instance estimate printed in the report and, times the instance count, used to
            /// size the serialization stream: 800 * 90,024 = 72,019,200 bytes.
            /// </summary>
            public const int TestClassSizeGuess = 90024;

            /// <summary>
            /// Built by PerfTest_Init and then shared by every run.
            /// </summary>
            private static TypicalHeavyClass[] _testData = null;

            public static void PerfTest_Init()
            {
                if (_testData == null)
                {
                    var tmp = new TypicalHeavyClass[NumTestClassInstances];
                    // Names are "name 0" to "name 799" and each uid is a fresh GUID string, so
                    // data differs between processes but not between runs in one process.
                    for (int i = 0; i < NumTestClassInstances; ++i)
                        tmp[i] = new TypicalHeavyClass("name " + i, Guid.NewGuid().ToString());
                    _testData = tmp;
                }
            }
            public static Task<AverageTestResults> PerfTest_Queue(int numTestRuns)
            {
                return Task.Run(async () => { return await _perfTest(numTestRuns); });
            }

            /// <summary>
            /// Same sequential run-then-collect loop as the binary test.
            /// </summary>
            private static async Task<AverageTestResults> _perfTest(int numTestRuns)
            {
                TestResults[] results = new TestResults[numTestRuns];
                for (int i = 0; i < numTestRuns; ++i)
                {
                    results[i] = await _perfTest_single();
                    GC.Collect();
                }
                return TestResults.Average(results);
            }
            private static async Task<TestResults> _perfTest_single()
            {
                TestResults res = new TestResults(StopwatchNsPerTick);
                await _perfTest_SerializeAndWrite(res);
                await _perfTest_ReadAndDeserialize(res);
                return res;
            }

            private static async ValueTask _perfTest_SerializeAndWrite(TestResults res)
            {
                Stopwatch watch = new Stopwatch();
                // Reserves 72,019,200 bytes before timing; the JSON output can end up smaller or
                // larger than this guess.
                MemoryStream mstream = new MemoryStream(NumTestClassInstances * TestClassSizeGuess);
                // Stored before serialization so the read step compares against these same
                // instances.
                res.original_data = _testData;
                watch.Start();
                await Serializer.SerializeJsonAsync(mstream, _testData).Continue();
                watch.Stop();

                res.nbytes_serialized = mstream.Length;
                res.serialization_time = watch.ElapsedTicks * res.ns_per_tick;
                watch.Restart();
                // Writes only the Length serialized bytes of the GetBuffer array, not its full
                // capacity.
                await FileIO.WriteFileAsync_DedicatedThread(testFilePath, mstream.GetBuffer(), 0, (int)mstream.Length).Continue();
                watch.Stop();
                res.filewrite_time = watch.ElapsedTicks * res.ns_per_tick;

                mstream.Dispose();
            }
            private static async ValueTask _perfTest_ReadAndDeserialize(TestResults res)
            {
                Stopwatch watch = new Stopwatch();

                // Sized to the recorded byte count; the wrapping stream below sees the file's
                // bytes once the read fills the array.
                byte[] buffer = new byte[res.nbytes_serialized];
                MemoryStream mstream = new MemoryStream(buffer);
                watch.Start();
                await FileIO.ReadFileAsync(testFilePath, buffer, 0).Continue();
                watch.Stop();
                res.fileread_time = watch.ElapsedTicks * res.ns_per_tick;
                watch.Restart();
                var newClasses = await Serializer.DeserializeJsonAsync<TypicalHeavyClass[]>(mstream).Continue();
                watch.Stop();
                res.deserialization_time = watch.ElapsedTicks * res.ns_per_tick;

                mstream.Dispose();

                var original = (TypicalHeavyClass[])res.original_data;
                // Both the fixed instance count and the original array's length must match before
                // the element-wise check.
                if (newClasses.Length != NumTestClassInstances || newClasses.Length != original.Length)
                    throw new Exception("Assert failed: Length");
                // Compares in the original's order, so the deserialized array must keep element
                // positions.
                for (int i = 0; i < NumTestClassInstances; ++i)
                    original[i].AssertIsSame(newClasses[i], i);
            }
        }
        #endregion
    }
}

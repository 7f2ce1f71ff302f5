/*
 * Records timing and size figures for single serialization test runs and averages many runs.
 * Average starts from the all-zero AverageTestResults and adds the five counters of each run. It
 * then divides each counter by the run count with integer division.
 */
namespace LORRAVIA.Serialization
{
    #pragma warning disable CS0649

    internal struct AverageTestResults
    {
        public static readonly AverageTestResults Zero = new AverageTestResults
                                   {
                                       serialization_time = 0,
                                       fileread_time = 0,
                                       filewrite_time = 0,
                                       deserialization_time = 0,
                                       nbytes_serialized = 0
                                   };

        public long nbytes_serialized;
        public long serialization_time;
        public long filewrite_time;
        public long deserialization_time;
        public long fileread_time;

        /// <summary>
        /// Only the four timings and the byte count are summed. The run's ns_per_tick and
        /// original_data are not carried over.
        /// </summary>
        public void Add(ref TestResults sr)
        {
            serialization_time += sr.serialization_time;
            filewrite_time += sr.filewrite_time;
            deserialization_time += sr.deserialization_time;
            fileread_time += sr.fileread_time;
            nbytes_serialized += sr.nbytes_serialized;
        }

        /// <summary>
        /// Integer division truncates each field: totals of 7 and 8 over 2 runs give 3 and 4.
        /// </summary>
        public void Divide(long value)
        {
            serialization_time /= value;
            filewrite_time /= value;
            deserialization_time /= value;
            fileread_time /= value;
            nbytes_serialized /= value;
        }

        /// <summary>
        /// Adds the four time fields only; the byte count is left out.
        /// </summary>
        public long Total()
        {
            return serialization_time + filewrite_time + deserialization_time + fileread_time;
        }
    }

    internal class TestResults
    {
        public readonly long ns_per_tick;

        public long nbytes_serialized;
        public long serialization_time;
        public long filewrite_time;
        public object original_data;
        public long deserialization_time;
        public long fileread_time;

        public TestResults(long nsPerTick)
        {
            ns_per_tick = nsPerTick;
            // Clear resets every counter, so an instance can be reused between runs.
            Clear();
        }

        public void Clear()
        {
            nbytes_serialized = 0;
            serialization_time = 0;
            filewrite_time = 0;
            original_data = null;
            deserialization_time = 0;
            fileread_time = 0;
        }

        public static AverageTestResults Average(TestResults[] arr)
        {

            var res = AverageTestResults.Zero;
            for (int i = 0; i < arr.Length; ++i)
            {
                // Passes the array slot by reference. Each element must be non-null, since Add
                // reads its fields.
                res.Add(ref arr[i]);
            }
            res.Divide(arr.Length);

            return res;
        }
    };
}

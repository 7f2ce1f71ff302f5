using System.Linq;

namespace LORRAVIA
{
    /// <summary>
    /// Basic routines to read CSV files with delimiters set in descendent classes.
    /// Uses parallel tasks for speed.
    /// </summary>
    /// <typeparam name="TResult">Generic type to indicate how the data stored in the descendent reader class.</typeparam>
    public abstract class AsyncCSVReader<TResult>
        : AsyncBatchReader<TResult>
    {
        /// <summary>
        /// Parse data from delimited-file using parallel tasks.
        /// </summary>
        /// <param name="path">Path to the data file.</param>
        /// <param name="batch_size">Number of records per separable task.</param>
        protected AsyncCSVReader(string path, int batch_size = 100)
            : base(path, batch_size)
        { }

        /// <summary>
        /// Check whether delimiters are set.
        /// </summary>
        /// <returns>True if there are any non-empty delimiters.</returns>
        protected virtual bool validateDelimiters()
        {
            // Null or an empty array counts as unset.
            return Delimiters != null && Delimiters.Any();
        }

        /// <summary>
        /// Set the output delimiters for final storage of the parsed data.
        /// </summary>
        /// <param name="delimiters"></param>
        public void SetDelimiters(params char[] delimiters)
        {
            Delimiters = delimiters;
        }

        /// <summary>
        /// Get the delimiters used to separate columns in each line read.
        /// </summary>
        public char[] Delimiters { get; private set; }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

namespace LORRAVIA
{
    /// <summary>
    /// Asynchronously parse delimited data using pre-set batch size of lines (i.e. N records at a time).
    /// This is the base of the AsyncCSVReader.
    /// </summary>
    /// <typeparam name="TResult">Generic type to indicate how the data stored in the descendent reader class.</typeparam>
    public abstract class AsyncBatchReader<TResult>
    {
        /// <summary>
        /// Location of the file to parse.
        /// </summary>
        public readonly string FilePath;

        /// <summary>
        /// Number of records to operate on at a time.
        /// </summary>
        public readonly int BatchSize;

        /// <summary>
        /// Offset to start reading lines (default = 0).
        /// </summary>
        public int NumberOfLinesToSkip;

        /// <summary>
        /// Create the parsing task that should return the type of read data.
        /// Should return null for invalid data.
        /// </summary>
        /// <param name="txts">Lines of the file (or block of lines).</param>
        /// <param name="cap">If greater than 0, then the desired final size of IList - else i.e. <= 0, determine capacity of array on the fly.</param>
        /// <returns></returns>
        protected abstract Task<List<TResult>> createTask(IList<string> txts, int cap = 0);

        /// <summary>
        /// Constructor to initialize a file batch-parse.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <param name="batch_size">How many lines to take at a time per task.</param>
        protected AsyncBatchReader(string path, int batch_size = 100)
        {
            FilePath = path;
            // Batch size is clamped to at least 1, so a zero or negative value still gives one
            // line per task.
            BatchSize = Math.Max(batch_size, 1);
        }

        /// <summary>
        /// Parse the file using Tasks.
        /// </summary>
        /// <param name="tasks">Output - list of task.</param>
        /// <returns>True if success, otherwise false.</returns>
        public bool BatchParse(out List<Task<List<TResult>>> tasks)
        {
            tasks = null;
            if (string.IsNullOrEmpty(FilePath) || !File.Exists(FilePath))
            { return false; }

            // lazy read
            var lines = File.ReadLines(FilePath);
            // line-skipping
            if (NumberOfLinesToSkip > 0)
            { lines = lines.Skip(NumberOfLinesToSkip); }

            // An empty file, or one with no lines left after skipping, reports failure with tasks
            // set to an empty list.
            if (!lines.Any())
            { return false; }

            // generate tasks
            createTasks(lines, tasks = new List<Task<List<TResult>>>());
            bool tasksCompleted = tasks.Any();
            if (tasksCompleted)
            {
                // start tasks, block and wait for all..
                Task[] arrTasks = tasks.ToArray();
                // Blocks the caller until every batch task finishes, and throws an
                // AggregateException if any of them faulted.
                Task.WaitAll(arrTasks);
            }
            return tasksCompleted;
        }

        /// <summary>
        /// Chain together a given number of lines into a batch, then send to task parser.
        /// </summary>
        /// <param name="lines">Sequence of lines from file reader.</param>
        /// <param name="tasks">Output - sequence of parsing-task objects.</param>
        protected void createTasks(IEnumerable<string> lines, List<Task<List<TResult>>> tasks)
        {
            if (lines == null || tasks == null)
            { return; }

            bool task_pending = true;

            void add_new_task(IEnumerable<string> buffer)
            {
                // The batch array is copied here because the buffer is reused for the next batch
                // while this task runs.
                Task<List<TResult>> task = createTask(buffer.ToArray(), BatchSize);
                if (task != null)
                {
                    task.Start();
                    tasks.Add(task);
                    // A null task from createTask leaves the batch pending, so its lines can be
                    // resent with the final partial batch.
                    task_pending = false;
                }
            }
            
            string[] current_batch = new string[BatchSize];
            int currentIndex = 0;
            foreach (var line in lines)
            {
                current_batch[currentIndex++] = line;
                task_pending = true;

                // With BatchSize 100 and 250 lines, two full tasks are made here and the last 50
                // go out after the loop.
                if (currentIndex == BatchSize)
                {
                    currentIndex = 0;
                    add_new_task(current_batch);
                }
            }

            if (task_pending)
            {
                // Take(currentIndex) drops leftover entries from the previous full batch; when
                // currentIndex is 0 this sends an empty batch.
                add_new_task(current_batch.Take(currentIndex));
            }
        }
    }
}

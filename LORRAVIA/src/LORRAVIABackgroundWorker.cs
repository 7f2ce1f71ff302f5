using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace LORRAVIA
{
    /// <summary>
    /// Background worker that keeps its result, its last progress and the timing of reported events
    /// </summary>
    public class LORRAVIABackgroundWorker : BackgroundWorker
    {
        public LORRAVIABackgroundWorker()
        {
            LongActionHandler = null;
            Result = null;
            event_OnComplete = null;
        }
        public Benchmark EventTimer { get; private set; } = new Benchmark();
        public object Result;
        public EventHandler<RunWorkerCompletedEventArgs> event_OnComplete;

        /// <summary>
        /// Keeps a Result set during the work over e.Result. Result stays unset on cancel or error,
        /// and event_OnComplete is raised in every case.
        /// </summary>
        public void CustomRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            // bg worker is canceled if e.Cancelled == true
            // e.Error indicates an exception, if one was encountered
            // a result already set on the custom worker is kept,
            // otherwise the result is e.Result
            if (!e.Cancelled && e.Error == null)
            {
                if (Result == null)
                {
                    if (e.Result != null)
                    {
                        Result = e.Result;
                    }
                }
            }

            // notify the main thread that the custom background worker completed only in the case
            // that the main thread has set it
            event_OnComplete?.Invoke(this, e);
        }

        public ILongActionHandler LongActionHandler { get; set; } = null;
        public int LastProgress { get; private set; } = 0;

        /// Reports progress to the long action handler
        /// using the last valid progress update passed
        public void ReportProgress(int percentProgress)
        {
            ReportProgress(percentProgress, null);
        }

        /// Reports progress to the long action handler
        /// calling the report progress
        public void ReportProgress(int percentProgress, object userState)
        {
            // Values outside 0..100 are marked -1 so that the last reported progress is sent again
            // instead.
            if (percentProgress < 0 || percentProgress > 100)
            {
                percentProgress = -1;
            }

            if (percentProgress == -1)
            {
                percentProgress = LastProgress;
            }

            if (userState != null)
            {
                base.ReportProgress(percentProgress, userState);
            }
            else
            {
                base.ReportProgress(percentProgress);
            }

            // Stored after the base call, so a -1 report never changes LastProgress.
            LastProgress = percentProgress;

            // A string user state names a new timed event; starting it stops and records any event
            // still running.
            string eventName = userState as string;
            if (!string.IsNullOrEmpty(eventName))
            {
                EventTimer.Start(eventName);
            }
        }

        /// <summary>
        /// Returns true only when the delegate yields a bool true. With no worker only Action and
        /// Func&lt;bool&gt; are run, and any other delegate type is ignored.
        /// </summary>
        public static bool RunOnGUIIfPossible(Delegate d, LORRAVIABackgroundWorker bw)
        {
            if (d == null)
            {
                return false;
            }

            Object retval = null;
            if (bw == null)
            {
                if (d is Action)
                {
                    (d as Action)();
                }
                else if (d is Func<bool>)
                {
                    retval = (d as Func<bool>)();
                }
            }
            else
            {
                // With a worker, LongActionHandler must be set, since it is called without a null
                // check.
                retval = bw.LongActionHandler.ExecOnGUI(d);
            }

            return (retval is bool ? (bool)retval : false);
        }
    }

	public static class LORRAVIABackgroundWorkerExtension
	{
		public static bool IsCancelled(this LORRAVIABackgroundWorker bw)
		{
			return (bw != null && bw.CancellationPending);
		}
	}
    /// <summary>
    /// Stopwatch that times named events one at a time and keeps every duration per name in
    /// milliseconds.
    /// </summary>
    public class Benchmark : Stopwatch
    {
        public Benchmark() : base()
        {
            current_event_name = "";
            event_time = new Dictionary<string, List<long>>();
        }

        string current_event_name;
        Dictionary<string, List<long>> event_time;

        void start_event(string event_name = "")
        {
            current_event_name = event_name;
            base.Reset();
            base.Start();
        }


        /// <summary>
        /// Hides Stopwatch.Stop, so a call through a Stopwatch reference skips the recording.
        /// </summary>
        public void Stop()
        {
            base.Stop();
            AddEventTime(current_event_name, ElapsedMilliseconds);
            current_event_name = "";
        }

        public void Start(string event_name = "")
        {
            if (this.IsRunning)
            {
                Stop();
            }

            start_event(event_name);
        }

        public string Report(bool show_window = false, bool total_time_only = false)
        {

            // Stops first so the running event is counted; an already stopped watch is not recorded
            // again.
            if (this.IsRunning)
            {
                Stop();
            }
            string msg = "";
            if (this.event_time != null)
            {
                double t_total = 0;

                foreach (var b in event_time)
                {
                    if (b.Key != null && b.Value != null)
                    {
                        // Milliseconds are summed and shown as seconds, e.g. 1500 ms gives 1.5.
                        double t = b.Value.Sum() / 1000d;
                        msg += total_time_only ? "" : b.Key + ": " + t + "\n";
                        t_total += t;
                    }
                }
                msg += "Total time " + t_total + "\n";
                if (show_window)
                {
                    System.Windows.MessageBox.Show(msg);
                }
            }

            return msg;
        }

        public void Reset()
        {
            base.Reset();
            // Clears the recorded times as well as the elapsed time.
            event_time?.Clear();
        }

        public void AddEventTime(string key, long value)
        {
            List<long> times;
            if (!event_time.TryGetValue(key, out times))
            {
                times = new List<long>();
                event_time.Add(key, times);
            }
            times.Add(value);
        }
    }
}

using System;
using System.IO;
using System.Windows.Forms;

namespace UpdateWizard
{
	/// <summary>
	/// File logger, keeps the log file open for appending after the first write
	/// </summary>
	public class SingleLog
	{
        private string path;
        private StreamWriter writer = null;

		public SingleLog(string path)
		{
            this.path = path;
		}

		/// <summary>
		/// Appends a log entry, opens the file if necessary
		/// </summary>
		/// <param name="msg"></param>
		public void Write( string msg )
		{
			// Every exception is swallowed, so logging never breaks the caller. If opening fails,
			// writer stays null and the next call retries.
			try
			{
				if (writer == null)
				{
					writer = File.AppendText(path);
					// AutoFlush puts each entry on disk immediately, since this class never closes
					// the writer.
					writer.AutoFlush = true;
				}
				writer.WriteLine( DateTime.Now.ToString() + ": " + msg );
			}
			catch
			{
			}
		}
	}
}

using System;
using System.Net;
using System.Windows.Forms;
using System.IO;

namespace UpdateWizard
{
	/// <summary>
	/// This is the base class for all updaters, providing them the means to download the updates and install them
	/// </summary>
	public abstract class UpdateBase
	{
        /// <summary>
        /// This log can be appended to by derived classes
        /// Created by static initialization to "update.log" in the host folder
        /// </summary>
        public static SingleLog Log = new SingleLog(Application.StartupPath + @"\update.Log");

        /// <summary>
        /// The update server's base address: the "UpdateServer" setting of the program's config file,
        /// else the coded address
        /// </summary>
        public static string ServerBase(string coded)
        {
            return System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] ?? coded;
        }

        public UpdateBase()
		{
		}
        
        /// <summary>
        /// When overriden in a derived class, returns a receipe description as a string
        /// </summary>
        public virtual string Description
        {
            get
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// When overriden in a derived class, returns a relative weight for the updater, for progress calculation
        /// </summary>
		/// <returns>the weight, a positive number</returns>
		public virtual int UpdateWeight
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// One of two abstract methods called by the wizard, verifies if updates are available
        /// </summary>
        /// <param name="status">status label, to show activity messages</param>
        /// <param name="progress">progress bar, to show individual derivation progress</param>
        /// <param name="msg">output parameter, used to pass text for the user to review on the next wizard page</param>
        /// <returns></returns>
		public abstract bool CheckUpdate( Label status, ProgressBar progress, ref string msg );

        /// <summary>
        /// One of two abstract methods called by the wizard, downloads and installs updates
        /// </summary>
        /// <param name="status">status label, to show activity messages</param>
        /// <param name="progress">progress bar, to show individual derivation progress</param>
        /// <param name="msg">output parameter, used to pass text for the user to review on the next wizard page</param>
        /// <returns></returns>
		public abstract bool ApplyUpdate( Label status, ProgressBar progress, ref string msg );

        /// <summary>
        /// Whole numbers are compared as numbers, so 10 is newer than 9; other text is compared
        /// as strings.
        /// </summary>
        protected static bool IsNewer(string version, string than)
        {
            int versionNumber, thanNumber;
            return (Int32.TryParse(version, out versionNumber) && Int32.TryParse(than, out thanNumber))
                ? versionNumber > thanNumber
                : String.Compare(version, than) > 0;
        }

        /// <summary>
        /// Makes a change to a status control on the control's own thread, as the wizard's pages
        /// call the updaters from their worker threads.
        /// </summary>
        protected static void OnControlThread(Control control, MethodInvoker change)
        {
            if (control.InvokeRequired)
                control.Invoke(change);
            else
                change();
        }

        /// <summary>
        /// Downloads a URL to a local temp file
        /// </summary>
        /// <param name="url">source</param>
        /// <returns>temp file path, of the download was successful</returns>
        /// <remarks>on failure, throws an exception. Caller is responsible for deleting temp file.</remarks>
        protected string DownloadFile( string url )
        {
            WebResponse rsp = null;
            Stream stm;
            BinaryReader rdr;
            FileStream fls;
            string sFile = Path.GetTempFileName();
            try
            {
                WebRequest req = WebRequest.Create( url );
                req.Timeout = 20000;
                try
                {
                    WebProxy p = WebProxy.GetDefaultProxy();
                    if (p.Address == null) throw new Exception();
                    req.Proxy = p;
                    rsp = req.GetResponse();
                }
                catch
                {
                    req = WebRequest.Create( url );
                    req.Timeout = 20000;
                    req.Proxy = new WebProxy();
                    rsp = req.GetResponse();
                }

                stm = rsp.GetResponseStream();
                rdr = new BinaryReader( stm );

                fls = new FileStream( sFile, FileMode.Create );

                byte[] chunk;
                do
                {
                    chunk = rdr.ReadBytes( 65536 );
                    fls.Write(chunk, 0, chunk.Length);
                }
                while ( chunk.Length == 65536 );
                fls.Close();
                rsp.Close();
                Log.Write( "Downloaded " + url );
            }
            catch (System.Threading.ThreadAbortException ex)
			{
                Log.Write("Download of " + url + " aborted!");
                throw ex;
            }
            catch (Exception ex)
            {
                Log.Write("Download of " + url + " failed: " + ex.Message);
                File.Delete(sFile);
                throw new Exception("Cannot access CalriTra website");
            }
            finally
            {
                if (rsp != null) rsp.Close();
            }
            return sFile;
        }
	}
}

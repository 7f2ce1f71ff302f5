using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ebay_last_minute
{
    /// <summary>
    /// The window holding the browser that places a last-minute bid. It stays hidden; its handle is made at once so
    /// the browser raises DocumentComplete on the thread that made it.
    /// </summary>
    public class itembrowser : Form
    {
        public AxSHDocVw.AxWebBrowser WebBrowser;

        public itembrowser()
        {
            WebBrowser=new AxSHDocVw.AxWebBrowser();
            ((ISupportInitialize)WebBrowser).BeginInit();
            WebBrowser.Dock=DockStyle.Fill;
            Controls.Add(WebBrowser);
            ((ISupportInitialize)WebBrowser).EndInit();
            ClientSize=new Size(640, 480);
            Text="Ebay last minute - bidding";
            System.IntPtr handle=WebBrowser.Handle;
        }
    }
}

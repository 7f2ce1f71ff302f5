// Stand-in for the Internet Explorer WebBrowser control (AxSHDocVw/MSHTML interop), a renderer: loads file and http pages on a worker thread into an MSHTML.HTMLDocument, shows the page's text and raises the control's events; no script runs.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace AxSHDocVw
{
    public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);

    public partial class DWebBrowserEvents2_StatusTextChangeEvent
    {
        public string text;
        public DWebBrowserEvents2_StatusTextChangeEvent(string text) { this.text = text; }
    }

    public partial class DWebBrowserEvents2_DocumentCompleteEvent
    {
        public object pDisp;
        public object uRL;
        public DWebBrowserEvents2_DocumentCompleteEvent(object pDisp, object uRL) { this.pDisp = pDisp; this.uRL = uRL; }
    }

    public partial class AxWebBrowser : Control, ISupportInitialize
    {
        readonly CookieContainer cookies = new CookieContainer();
        readonly TextBox view = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        int loads; // number of the latest navigation; a load that an older navigation finishes later is dropped

        public AxWebBrowser() { Controls.Add(view); }

        public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        public AxHost.State OcxState { get; set; }
        public string LocationURL { get; private set; } = "";
        public object Document { get; private set; }

        public void BeginInit() { }
        public void EndInit() { }

        public void Navigate(string url) => Open(url, null, null);

        public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
        {
            byte[] post = postData as byte[] ?? (postData is string s ? Encoding.UTF8.GetBytes(s) : null);
            Open(url, post != null && post.Length > 0 ? post : null, headers as string);
        }

        /// <summary>Raises StatusTextChange, as a page script setting window.status would.</summary>
        public void SetStatusText(string text) => Raise(() => StatusTextChange?.Invoke(this, new DWebBrowserEvents2_StatusTextChangeEvent(text)));

        internal void Open(string url, byte[] post, string headers)
        {
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)) return;
            int load = Interlocked.Increment(ref loads);
            SetStatusText("Opening " + url);
            new Thread(() => Load(load, url, post, headers)) { IsBackground = true }.Start();
        }

        void Load(int load, string url, byte[] post, string headers)
        {
            string html, location = url;
            try
            {
                bool local = !Regex.IsMatch(url, "^[a-zA-Z][a-zA-Z0-9+.-]+:");
                if (url.Equals("about:blank", StringComparison.OrdinalIgnoreCase)) html = "";
                else if (local || url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    // Windows paths of the programs: backslashes are separators on Linux too.
                    string path = local ? Path.GetFullPath(Path.DirectorySeparatorChar == '/' ? url.Replace('\\', '/') : url) : new Uri(url).LocalPath;
                    html = File.ReadAllText(path);
                    location = new Uri(path).AbsoluteUri;
                }
                else html = Fetch(url, post, headers, out location);
            }
            catch (Exception e)
            {
                html = "<html><head><title>Cannot find server</title></head><body>" + WebUtility.HtmlEncode(e.Message) + "</body></html>";
            }
            var doc = new MSHTML.HTMLDocument(html, location, this);
            string text = doc.body.innerText;
            Raise(() =>
            {
                if (load != loads) return;
                Document = doc;
                LocationURL = location;
                view.Text = text;
                DocumentComplete?.Invoke(this, new DWebBrowserEvents2_DocumentCompleteEvent(this, location));
                SetStatusText("Done");
            });
        }

        // A change to the shown document's elements shows again in the control's text.
        internal void Redraw(MSHTML.HTMLDocument doc)
        {
            string text = doc.body.innerText;
            Raise(() => { if (Document == doc) view.Text = text; });
        }

        string Fetch(string url, byte[] post, string headers, out string location)
        {
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.CookieContainer = cookies;
            if (post != null)
            {
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
            }
            foreach (string line in (headers ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                if (colon <= 0) continue;
                string name = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
                if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = value;
                else req.Headers[name] = value;
            }
            if (post != null)
                using (Stream s = req.GetRequestStream()) s.Write(post, 0, post.Length);
            HttpWebResponse resp;
            // An error status still brings a page, which is shown like any other.
            try { resp = (HttpWebResponse)req.GetResponse(); }
            catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
            using (resp)
            using (var reader = new StreamReader(resp.GetResponseStream(), (resp.ContentType ?? "").Contains("charset=") ? Encoding.GetEncoding(resp.CharacterSet) : Encoding.UTF8))
            {
                location = resp.ResponseUri.AbsoluteUri;
                return reader.ReadToEnd();
            }
        }

        // Events reach the handlers on the control's UI thread; before the control has a handle they wait for it.
        void Raise(Action raise)
        {
            if (IsDisposed) return;
            if (!IsHandleCreated)
            {
                int raised = 0;
                EventHandler created = (s, e) => { if (Interlocked.Exchange(ref raised, 1) == 0) BeginInvoke(raise); };
                HandleCreated += created;
                if (IsHandleCreated) created(this, EventArgs.Empty);
            }
            else if (InvokeRequired) BeginInvoke(raise);
            else raise();
        }
    }
}

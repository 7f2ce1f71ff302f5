// Stand-in for the Internet Explorer WebBrowser control (AxSHDocVw/MSHTML interop), a renderer: loads file and http pages on a worker thread into an MSHTML.HTMLDocument, runs its script (PageScript), shows the page's text with its input boxes and raises the control's events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using HtmlAgilityPack;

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
        readonly FlowLayoutPanel view = new FlowLayoutPanel { AutoScroll = true, Dock = DockStyle.Fill, BackColor = SystemColors.Window };
        int loads; // number of the latest navigation; a load that an older navigation finishes later is dropped
        int redraws; // 1 while a redraw waits on the UI thread
        PageScript script;

        public AxWebBrowser() { Controls.Add(view); }

        public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        public AxHost.State OcxState { get; set; }
        public string LocationURL { get; private set; } = "";
        public object Document { get; private set; }

        public void BeginInit() { }
        public void EndInit() { }

        public void Navigate(string url) => Open(url, null);

        public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
        {
            byte[] post = postData as byte[] ?? (postData is string s ? Encoding.UTF8.GetBytes(s) : null);
            Open(url, post != null && post.Length > 0 ? post : null);
        }

        internal void SetStatusText(string text) => Raise(() => StatusTextChange?.Invoke(this, new DWebBrowserEvents2_StatusTextChangeEvent(text)));

        // A javascript: address runs in the shown page's script.
        internal void Open(string url, byte[] post)
        {
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                Raise(() => script?.Run(url.Substring("javascript:".Length)));
                return;
            }
            int load = Interlocked.Increment(ref loads);
            SetStatusText("Opening " + url);
            new Thread(() => Load(load, url, post)) { IsBackground = true }.Start();
        }

        void Load(int load, string url, byte[] post)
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
                else html = Fetch(url, post, out location);
            }
            catch (Exception e)
            {
                html = "<html><head><title>Cannot find server</title></head><body>" + WebUtility.HtmlEncode(e.Message) + "</body></html>";
            }
            var doc = new MSHTML.HTMLDocument(html, location, this);
            Raise(() =>
            {
                if (load != loads) return;
                Document = doc;
                LocationURL = location;
                script = new PageScript(doc, this);
                Show(doc);
                DocumentComplete?.Invoke(this, new DWebBrowserEvents2_DocumentCompleteEvent(this, location));
                SetStatusText("Done");
            });
        }

        // Changes to the shown document's elements show again at once, after the change that caused them.
        internal void Redraw(MSHTML.HTMLDocument doc)
        {
            if (IsHandleCreated && Interlocked.Exchange(ref redraws, 1) == 0)
                BeginInvoke(new Action(() => { redraws = 0; if (Document == doc) Show(doc); }));
        }

        // A value set by the form or the script runs the element's onpropertychange handler.
        internal void PropertyChange(MSHTML.HTMLDocument doc, string handler)
        {
            if (handler != null) Raise(() => { if (Document == doc) script.Run(handler); });
        }

        // The page as lines of text, with a box for each text or password input that writes what is typed into the page.
        void Show(MSHTML.HTMLDocument doc)
        {
            var boxes = new List<HtmlNode>();
            int box = 0;
            view.SuspendLayout();
            while (view.Controls.Count > 0) view.Controls[0].Dispose();
            foreach (string line in MSHTML.HTMLElement.Lines(((MSHTML.HTMLElement)doc.body).Node, boxes))
            {
                Control last = null;
                string[] runs = line.Split('\u0001');
                for (int i = 0; i < runs.Length; i++)
                {
                    if (i > 0) view.Controls.Add(last = Box(doc, boxes[box++]));
                    if (runs[i].Trim().Length > 0)
                        view.Controls.Add(last = new Label { Text = runs[i].Trim(), AutoSize = true, MaximumSize = new Size(Math.Max(100, view.ClientSize.Width - 30), 0) });
                }
                view.SetFlowBreak(last, true);
            }
            view.ResumeLayout();
        }

        static TextBox Box(MSHTML.HTMLDocument doc, HtmlNode node)
        {
            var element = doc.Wrap(node);
            var box = new TextBox { Text = element.value, UseSystemPasswordChar = element.type == "password", Width = 8 * node.GetAttributeValue("size", 20) };
            box.TextChanged += (s, e) => node.SetAttributeValue("value", HtmlEntity.Entitize(box.Text, true, true));
            return box;
        }

        string Fetch(string url, byte[] post, out string location)
        {
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.CookieContainer = cookies;
            if (post != null)
            {
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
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

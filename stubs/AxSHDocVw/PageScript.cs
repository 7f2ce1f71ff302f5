// Stand-in for the Internet Explorer WebBrowser control (AxSHDocVw/MSHTML interop), a renderer: runs a page's JScript in Jint with the window, document, element and ActiveXObject members that the programs' pages use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Jint;
using Jint.Native;
using Jint.Native.Object;
using Jint.Runtime;
using Jint.Runtime.Interop;

namespace AxSHDocVw
{
    // The script of one loaded page, run on the control's UI thread: its <script> blocks first, then javascript:
    // addresses and onpropertychange handlers. Elements with an id are globals of that name.
    class PageScript
    {
        readonly Engine engine;
        readonly AxWebBrowser browser;

        public PageScript(MSHTML.HTMLDocument doc, AxWebBrowser browser)
        {
            this.browser = browser;
            engine = new Engine(options => options.SetWrapObjectHandler((e, target, type) =>
                target is MSHTML.HTMLElement element ? new ElementObject(e, element) : ObjectWrapper.Create(e, target, type)));
            engine.SetValue("window", new Window(browser));
            engine.SetValue("document", doc);
            engine.SetValue("prompt", new Func<string, string, string>(Prompt));
            // new ActiveXObject(progId) gives the object that create returns
            engine.SetValue("ActiveXObject", engine.Invoke(engine.Evaluate("(function (create) { return function ActiveXObject(progId) { return create(progId); }; })"),
                new Func<string, object>(Create)));
            var scripts = new List<string>();
            foreach (var node in doc.Html.DocumentNode.Descendants())
                if (node.Name == "script") scripts.Add(node.InnerHtml);
                else if (node.Id != "") engine.SetValue(node.Id, doc.Wrap(node));
            scripts.ForEach(Run);
        }

        // An error stops the running script only and shows in the status bar, as in the browser.
        public void Run(string code)
        {
            try { engine.Execute(code); }
            catch (Exception e) { browser.SetStatusText("Error on page: " + e.Message); }
        }

        // prompt(text, value): an input dialog; Cancel gives null.
        string Prompt(string text, string value)
        {
            using (var dialog = new Form { Text = "Explorer User Prompt", ClientSize = new Size(360, 95), FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent })
            {
                var box = new TextBox { Text = value ?? "", Bounds = new Rectangle(10, 35, 340, 20) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(194, 62, 75, 25) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(275, 62, 75, 25) };
                dialog.Controls.AddRange(new Control[] { new Label { Text = text, Bounds = new Rectangle(10, 10, 340, 20) }, box, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                return dialog.ShowDialog(browser.FindForm()) == DialogResult.OK ? box.Text : null;
            }
        }

        static object Create(string progId)
        {
            switch (progId.ToLowerInvariant())
            {
                case "msxml2.domdocument": return new XmlDom();
                case "scripting.filesystemobject": return new FileSystemObject();
                default: throw new NotSupportedException("Automation server can't create object " + progId);
            }
        }
    }

    // window: setting status raises the control's StatusTextChange.
    class Window
    {
        readonly AxWebBrowser browser;
        string text = "";

        public Window(AxWebBrowser browser) { this.browser = browser; }

        public string status
        {
            get => text;
            set { text = value; browser.SetStatusText(value); }
        }
    }

    // An element seen from the script: innerText and innerHTML read and write the page; any other name is the
    // element's attribute of that name, the value of a field its current value.
    class ElementObject : ObjectInstance
    {
        readonly MSHTML.HTMLElement element;

        public ElementObject(Engine engine, MSHTML.HTMLElement element) : base(engine) { this.element = element; }

        public override JsValue Get(JsValue property, JsValue receiver)
        {
            switch (property.ToString())
            {
                case "innerText": return element.innerText;
                case "innerHTML": return element.innerHTML;
                default: return element.getAttribute(property.ToString()) is string text ? text : base.Get(property, receiver);
            }
        }

        public override bool Set(JsValue property, JsValue value, JsValue receiver)
        {
            string text = TypeConverter.ToString(value);
            switch (property.ToString())
            {
                case "innerText": element.innerText = text; break;
                case "innerHTML": element.innerHTML = text; break;
                default: element.setAttribute(property.ToString(), text); break;
            }
            return true;
        }
    }

    // Msxml2.DOMDocument over System.Xml: loads from text or a file and answers XPath queries. A document that can't
    // be read or parsed gives false.
    class XmlDom
    {
        readonly XmlDocument xml = new XmlDocument { XmlResolver = null };

        public bool async { get; set; } = true;

        public bool loadXML(string text) => Load(() => xml.LoadXml(text));

        public bool load(string path) => Load(() => { using (var file = File.OpenRead(path)) xml.Load(file); });

        public List<XmlNodeObject> selectNodes(string xpath) => xml.SelectNodes(xpath).Cast<XmlNode>().Select(n => new XmlNodeObject(n)).ToList();

        public XmlNodeObject selectSingleNode(string xpath) => xml.SelectSingleNode(xpath) is XmlNode node ? new XmlNodeObject(node) : null;

        static bool Load(Action load)
        {
            try { load(); return true; }
            catch (Exception e) when (e is XmlException || e is IOException || e is UnauthorizedAccessException) { return false; }
        }
    }

    class XmlNodeObject
    {
        readonly XmlNode node;

        public XmlNodeObject(XmlNode node) { this.node = node; }

        public string text => node.InnerText;

        public string getAttribute(string name) => (node as XmlElement)?.GetAttributeNode(name)?.Value;
    }

    // Scripting.FileSystemObject: writes text files.
    class FileSystemObject
    {
        public TextStream CreateTextFile(string path, bool overwrite) => new TextStream(new StreamWriter(new FileStream(path, overwrite ? FileMode.Create : FileMode.CreateNew)));
    }

    class TextStream
    {
        readonly StreamWriter writer;

        public TextStream(StreamWriter writer) { this.writer = writer; }

        public void Write(string text) => writer.Write(text);

        public void Close() => writer.Close();
    }
}

// Stand-in for the Internet Explorer WebBrowser control (AxSHDocVw/MSHTML interop), a renderer: the MSHTML DOM members the programs and the page script call, over an HtmlAgilityPack document; forms submit through the owning AxWebBrowser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace MSHTML
{
    public partial interface IHTMLElement
    {
        string id { get; set; }
        string innerText { get; set; }
        string innerHTML { get; set; }
        string outerHTML { get; }
        object getAttribute(string name, int flags = 0);
        void setAttribute(string name, object value, int flags = 0);
        void click();
    }

    public partial interface IHTMLInputElement
    {
        string name { get; set; }
        string value { get; set; }
        string type { get; set; }
        IHTMLFormElement form { get; }
    }

    public partial interface IHTMLFormElement
    {
        string name { get; set; }
        string action { get; set; }
        string method { get; set; }
        void submit();
    }

    public partial interface IHTMLElementCollection : IEnumerable
    {
        int length { get; }
        object item(object name = null, object index = null);
    }

    public partial interface IHTMLDocument3
    {
        IHTMLElement getElementById(string id);
        IHTMLElement documentElement { get; }
        IHTMLElementCollection getElementsByName(string name);
    }

    public partial class HTMLDocument : IHTMLDocument3
    {
        internal readonly HtmlDocument Html = new HtmlDocument();
        internal readonly AxSHDocVw.AxWebBrowser Browser;

        public HTMLDocument(string html, string url, AxSHDocVw.AxWebBrowser browser)
        {
            Html.LoadHtml(html);
            this.url = url;
            Browser = browser;
        }

        public string url { get; }
        /// <summary>
        /// A page without a body element gives the html element here. MSHTML's parser adds a body
        /// element to every page it loads, so there body is not the html element.
        /// </summary>
        public IHTMLElement body => Wrap(Find(n => n.Name == "body").FirstOrDefault()) ?? documentElement;
        public IHTMLElement documentElement => Wrap(Find(n => n.Name == "html").FirstOrDefault() ?? Html.DocumentNode);
        public IHTMLElement getElementById(string id) => Find(n => Wrap(n).id == id).Select(Wrap).FirstOrDefault();
        public IHTMLElementCollection getElementsByName(string name) => Collect(n => Wrap(n).name == name);

        internal HTMLElement Wrap(HtmlNode node) => node == null ? null : new HTMLElement(node, this);
        internal IHTMLElementCollection Collect(Func<HtmlNode, bool> match) => new HTMLElementCollection(Find(match).Select(Wrap));
        IEnumerable<HtmlNode> Find(Func<HtmlNode, bool> match) => Html.DocumentNode.Descendants().Where(n => n.NodeType == HtmlNodeType.Element && match(n));
    }

    public partial class HTMLElementCollection : IHTMLElementCollection
    {
        readonly List<HTMLElement> list;

        public HTMLElementCollection(IEnumerable<HTMLElement> elements) { list = elements.ToList(); }

        public int length => list.Count;
        public object this[int index] => At(list, index);

        // item(index), item(id or name) - a collection when several match -, item(name, index).
        public object item(object name = null, object index = null)
        {
            if (!(name is string s)) return At(list, name ?? index);
            var found = list.Where(e => e.id == s || e.name == s).ToList();
            if (index != null) return At(found, index);
            return found.Count > 1 ? new HTMLElementCollection(found) : (object)found.FirstOrDefault();
        }

        public IEnumerator GetEnumerator() => list.GetEnumerator();

        static object At(List<HTMLElement> elements, object index)
        {
            int i = Convert.ToInt32(index ?? 0);
            return i >= 0 && i < elements.Count ? elements[i] : null;
        }
    }

    public partial class HTMLElement : IHTMLElement, IHTMLInputElement, IHTMLFormElement
    {
        static readonly string[] Blocks = { "p", "div", "br", "tr", "li", "h1", "h2", "h3", "h4", "h5", "h6", "table", "form", "title", "pre", "textarea" };
        internal readonly HtmlNode Node;
        readonly HTMLDocument doc;

        public HTMLElement(HtmlNode node, HTMLDocument doc)
        {
            Node = node;
            this.doc = doc;
        }

        public string id { get => Attr("id"); set => Set("id", value); }
        public string name { get => Attr("name") ?? ""; set => Set("name", value); }
        public string action { get => Attr("action") ?? ""; set => Set("action", value); }
        public string method { get => (Attr("method") ?? "get").ToLowerInvariant(); set => Set("method", value); }
        public string innerHTML { get => Node.InnerHtml; set { Node.InnerHtml = value; doc.Browser?.Redraw(doc); } }
        public string outerHTML => Node.OuterHtml;
        public IHTMLFormElement form => doc.Wrap(Node.Ancestors("form").FirstOrDefault());

        public string type
        {
            // A select element gives "select" here and a textarea "textarea". In MSHTML, as in the
            // DOM, a select's type is "select-one" or "select-multiple".
            get => Node.Name == "input" ? (Attr("type") ?? "text").ToLowerInvariant() : Node.Name == "button" ? (Attr("type") ?? "submit").ToLowerInvariant() : Node.Name;
            set => Set("type", value);
        }

        public string innerText
        {
            get => string.Join("\r\n", Lines(Node, null));
            set
            {
                Node.RemoveAllChildren();
                Node.AppendChild(Node.OwnerDocument.CreateTextNode(HtmlEntity.Entitize(value ?? "", true, true)));
                doc.Browser?.Redraw(doc);
            }
        }

        // The current value of a field: a textarea's text, a select's chosen option, else the value attribute. Setting
        // it runs the element's onpropertychange handler.
        public string value
        {
            get
            {
                if (Node.Name == "textarea") return Regex.Replace(HtmlEntity.DeEntitize(Node.InnerHtml), "^\r?\n", "");
                if (Node.Name == "select")
                {
                    var option = Options().FirstOrDefault(o => o.Attributes["selected"] != null) ?? Options().FirstOrDefault();
                    return option == null ? "" : OptionValue(option);
                }
                return Attr("value") ?? (type == "checkbox" || type == "radio" ? "on" : "");
            }
            set
            {
                if (Node.Name == "textarea") innerText = value;
                else if (Node.Name == "select")
                    foreach (var option in Options())
                        if (OptionValue(option) == value) option.SetAttributeValue("selected", "selected");
                        else option.Attributes.Remove("selected");
                else Set("value", value);
                doc.Browser?.PropertyChange(doc, Attr("onpropertychange"));
            }
        }

        public object getAttribute(string name, int flags = 0) => name.Equals("value", StringComparison.OrdinalIgnoreCase) && IsField ? value : Attr(name);

        public void setAttribute(string name, object value, int flags = 0)
        {
            if (name.Equals("value", StringComparison.OrdinalIgnoreCase) && IsField) this.value = Convert.ToString(value);
            else if (value is bool on)
            {
                if (on) Set(name, name);
                else Node.Attributes.Remove(name.ToLowerInvariant());
            }
            else Set(name, Convert.ToString(value));
        }

        // A submit button submits its form.
        public void click()
        {
            string t = type;
            // Only a submit or image button does anything here: no onclick handler runs and
            // checkboxes or radios keep their state. MSHTML's click fires the element's click
            // event and then its default action.
            if ((Node.Name == "input" && (t == "submit" || t == "image")) || (Node.Name == "button" && t == "submit")) (form as HTMLElement)?.Submit(Node);
        }

        public void submit() => Submit(null);

        // Sends the form's named fields (checked boxes only, the clicked button only) by GET or POST.
        void Submit(HtmlNode clicked)
        {
            var pairs = new List<string>();
            foreach (var field in Fields().Select(doc.Wrap))
            {
                string t = field.type;
                if (field.name == "" || field.Node.Attributes["disabled"] != null) continue;
                if (t == "submit" || t == "image" || t == "button" || t == "reset" || t == "file") { if (field.Node != clicked) continue; }
                else if ((t == "checkbox" || t == "radio") && field.Node.Attributes["checked"] == null) continue;
                // An image input that was clicked is sent as name=value here. A browser sends the
                // click position of an image input as name.x and name.y instead.
                pairs.Add(Encode(field.name) + "=" + Encode(field.value));
            }
            string query = string.Join("&", pairs);
            var target = new Uri(new Uri(doc.url), action);
            if (method == "post") doc.Browser?.Open(target.AbsoluteUri, Encoding.UTF8.GetBytes(query));
            else doc.Browser?.Open(target.GetLeftPart(UriPartial.Path) + "?" + query, null);
        }

        bool IsField => Node.Name == "input" || Node.Name == "textarea" || Node.Name == "select";
        IEnumerable<HtmlNode> Fields() => Node.Descendants().Where(n => n.Name == "input" || n.Name == "textarea" || n.Name == "select" || n.Name == "button");
        IEnumerable<HtmlNode> Options() => Node.Descendants("option");
        static string OptionValue(HtmlNode option) => option.Attributes["value"] != null
            ? HtmlEntity.DeEntitize(option.Attributes["value"].Value)
            : Regex.Replace(HtmlEntity.DeEntitize(string.Concat(option.ChildNodes.Where(c => c.NodeType == HtmlNodeType.Text).Select(c => c.InnerText))), @"\s+", " ").Trim();
        static string Encode(string s) => Uri.EscapeDataString(s).Replace("%20", "+");

        string Attr(string attribute)
        {
            var a = Node.Attributes[attribute.ToLowerInvariant()];
            return a == null ? null : HtmlEntity.DeEntitize(a.Value);
        }

        void Set(string attribute, string text)
        {
            Node.SetAttributeValue(attribute.ToLowerInvariant(), HtmlEntity.Entitize(text ?? "", true, true));
            doc.Browser?.Redraw(doc);
        }

        // The rendered text: no script or style, runs of white space as one space, blocks on lines of their own, table
        // cells apart. With boxes, each text or password input stands in its line as '\u0001' and is added to boxes.
        internal static IEnumerable<string> Lines(HtmlNode node, List<HtmlNode> boxes)
        {
            var text = new StringBuilder();
            AppendText(node, text, boxes);
            return text.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
        }

        static void AppendText(HtmlNode node, StringBuilder text, List<HtmlNode> boxes)
        {
            if (node.NodeType == HtmlNodeType.Text) text.Append(Regex.Replace(HtmlEntity.DeEntitize(node.InnerText), @"\s+", " "));
            if (node.NodeType == HtmlNodeType.Comment || node.Name == "script" || node.Name == "style") return;
            if (Blocks.Contains(node.Name)) text.Append('\n');
            if (boxes != null && node.Name == "input" && new[] { "text", "password" }.Contains(node.GetAttributeValue("type", "text").ToLowerInvariant()))
            {
                text.Append('\u0001');
                boxes.Add(node);
            }
            foreach (var child in node.ChildNodes) AppendText(child, text, boxes);
            if (Blocks.Contains(node.Name)) text.Append('\n');
            if (node.Name == "td" || node.Name == "th") text.Append(' ');
        }
    }
}

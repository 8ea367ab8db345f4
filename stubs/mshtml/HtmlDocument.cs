// Stand-in for the browser's document and window objects (mshtml HTMLDocument / HTMLWindow2): a page
// parsed with HtmlAgilityPack, its frames' windows, and the events attached to it. Loading pages is the
// browser's part (Interop.SHDocVw WebBrowserClass), which hands each page's HTML in here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

[assembly: InternalsVisibleTo("Interop.SHDocVw")]

namespace mshtml
{
    /// <summary>What a window asks of the browser that holds it: to load a page into it, or into a new window.</summary>
    internal interface INavigationHost
    {
        void Navigate(HTMLWindow2Class window, string url, byte[] postData, string headers);

        void NavigateNewWindow(HTMLWindow2Class opener, string url, byte[] postData, string headers);
    }

    internal sealed class HTMLDocumentClass : DomNode, HTMLDocument, IHTMLDocument6, IDocumentSelector, IPersistFile
    {
        private readonly Dictionary<HtmlNode, DomNode> wrappers = new Dictionary<HtmlNode, DomNode>();
        private List<DomElement> allElements;
        private string title0;

        internal readonly HTMLWindow2Class Window;

        static HTMLDocumentClass()
        {
            // A form holds its fields as children, as in the browser's tree.
            HtmlNode.ElementsFlags.Remove("form");
        }

        internal HTMLDocumentClass(HTMLWindow2Class window, string url, string html) : base(null, Parse(html))
        {
            Window = window;
            this.url = url;
            EnsureSkeleton();
            wrappers[Node] = this;
        }

        private static HtmlNode Parse(string html)
        {
            var hap = new HtmlDocument { OptionFixNestedTags = true };
            hap.LoadHtml(html ?? string.Empty);
            return hap.DocumentNode;
        }

        internal HtmlDocument Hap => Node.OwnerDocument;

        internal DomElement Root => (DomElement)Wrap(Node.ChildNodes.First(n => n.Name == "html"));

        /// <summary>The frame and iframe elements of the page, in document order.</summary>
        internal IEnumerable<HTMLFrameElementClass> FrameElements => All.OfType<HTMLFrameElementClass>();

        internal List<DomElement> All => allElements ?? (allElements = Root.Descendants().Prepend(Root).ToList());

        // The browser always builds html, head and body, whatever the page leaves out.
        private void EnsureSkeleton()
        {
            var html = Node.ChildNodes.FirstOrDefault(n => n.Name == "html");
            if (html == null)
            {
                html = Hap.CreateElement("html");
                foreach (var n in Node.ChildNodes.Where(DomNode.IsDomNode).ToList())
                {
                    n.Remove();
                    html.AppendChild(n);
                }
                Node.AppendChild(html);
            }
            var head = html.ChildNodes.FirstOrDefault(n => n.Name == "head");
            if (head == null)
            {
                head = Hap.CreateElement("head");
                html.PrependChild(head);
            }
            if (!html.ChildNodes.Any(n => n.Name == "body" || n.Name == "frameset"))
            {
                var body = Hap.CreateElement("body");
                foreach (var n in html.ChildNodes.Where(n => n != head && DomNode.IsDomNode(n)).ToList())
                {
                    n.Remove();
                    if (n.Name == "title" || n.Name == "meta" || n.Name == "link" || n.Name == "style" || n.Name == "base") head.AppendChild(n);
                    else body.AppendChild(n);
                }
                html.AppendChild(body);
            }
        }

        internal IHTMLDOMNode Wrap(HtmlNode n)
        {
            if (n == null || !(DomNode.IsDomNode(n) || n.NodeType == HtmlNodeType.Document)) return null;
            if (!wrappers.TryGetValue(n, out var wrapper))
            {
                wrappers[n] = wrapper = n.NodeType == HtmlNodeType.Text ? new DomTextNode(this, n) : CreateElement(n);
            }
            return wrapper;
        }

        private DomElement CreateElement(HtmlNode n)
        {
            switch (n.Name)
            {
                case "a": return new HTMLAnchorElementClass(this, n);
                case "span": return new HTMLSpanElementClass(this, n);
                case "html": return new HTMLHtmlElementClass(this, n);
                case "body": return new HTMLBodyClass(this, n);
                case "script": return new HTMLScriptElementClass(this, n);
                case "img": return new HTMLImgClass(this, n);
                case "input": return new HTMLInputElementClass(this, n);
                case "button": return new HTMLButtonElementClass(this, n);
                case "textarea": return new HTMLTextAreaElementClass(this, n);
                case "select": return new HTMLSelectElementClass(this, n);
                case "option": return new HTMLOptionElementClass(this, n);
                case "form": return new HTMLFormElementClass(this, n);
                case "table": return new HTMLTableClass(this, n);
                case "tr": return new HTMLTableRowClass(this, n);
                case "td":
                case "th": return new HTMLTableCellClass(this, n);
                case "frame":
                case "iframe": return new HTMLFrameElementClass(this, n);
                default: return new DomElement(this, n);
            }
        }

        internal void Changed() => allElements = null;

        internal int SourceIndex(DomElement element) => All.IndexOf(element);

        /// <summary>An address of the page resolved against the page's own (or its base element's) address.</summary>
        internal string Resolve(string href)
        {
            var baseHref = Hap.DocumentNode.Descendants("base").Select(b => b.GetAttributeValue("href", null)).FirstOrDefault(h => h != null);
            try
            {
                var pageUri = new Uri(url);
                return new Uri(baseHref != null ? new Uri(pageUri, baseHref) : pageUri, href.Trim()).AbsoluteUri;
            }
            catch (UriFormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Raises an event as the browser does: the handlers of the element, then (for events that
        /// bubble) those of its ancestors and of the document, with one event object.
        /// </summary>
        internal void Fire(DomElement element, string name, bool bubbles = true, HTMLEventObjClass e = null)
        {
            name = name.StartsWith("on", StringComparison.OrdinalIgnoreCase) ? name : "on" + name;
            e = e ?? new HTMLEventObjClass();
            e.type = name.Substring(2).ToLowerInvariant();
            e.srcElement = e.srcElement ?? element;
            element.InvokeHandlers(name, e);
            if (!bubbles) return;
            foreach (var ancestor in element.Ancestors()) ancestor.InvokeHandlers(name, e);
            InvokeHandlers(name, e);
        }

        // IHTMLDocument2
        public IHTMLElementCollection all => new HTMLElementCollectionClass(All);

        public IHTMLElement body => (IHTMLElement)Wrap(Root.Node.ChildNodes.FirstOrDefault(n => n.Name == "body" || n.Name == "frameset"));

        public IHTMLElementCollection scripts => getElementsByTagName("script");

        public string title
        {
            get => title0 ?? (Hap.DocumentNode.Descendants("title").FirstOrDefault() is HtmlNode t ? DomElement.TextOf(t).Trim() : string.Empty);
            set => title0 = value;
        }

        public string readyState => "complete";

        public IHTMLWindow2 parentWindow => Window;

        public string url { get; set; }

        // Nothing is laid out, so no element is under any point.
        public IHTMLElement elementFromPoint(int x, int y) => null;

        public IHTMLElement createElement(string eTag) => (IHTMLElement)Wrap(Hap.CreateElement(eTag.Trim('<', '>', ' ').ToLowerInvariant()));

        // IHTMLDocument3
        public bool attachEvent(string @event, object pdisp) => AttachHandler(@event, pdisp);

        public void detachEvent(string @event, object pdisp) => DetachHandler(@event, pdisp);

        public IHTMLElement documentElement => Root;

        public IHTMLElementCollection getElementsByTagName(string v) =>
            new HTMLElementCollectionClass(v == "*" ? All : All.Where(e => e.tagName.Equals(v, StringComparison.OrdinalIgnoreCase)));

        // IHTMLDocument6: the standards mode of the newest browser; the page's own markup is not emulated.
        public object documentMode => 11f;

        // IDocumentSelector
        public IHTMLElement querySelector(string v) => Selector.Match(All, v).FirstOrDefault();

        // IPersistFile: the browser saves the page as HTML.
        void IPersistFile.Save(string pszFileName, bool fRemember) => File.WriteAllText(pszFileName, Hap.DocumentNode.OuterHtml, Encoding.UTF8);

        void IPersistFile.GetClassID(out Guid pClassID) => pClassID = Guid.Empty;

        int IPersistFile.IsDirty() => 1;

        void IPersistFile.Load(string pszFileName, int dwMode) => throw new NotSupportedException();

        void IPersistFile.SaveCompleted(string pszFileName) { }

        void IPersistFile.GetCurFile(out string ppszFileName) => ppszFileName = url;
    }

    internal sealed class HTMLWindow2Class : IHTMLWindow2
    {
        internal readonly INavigationHost Host;
        internal readonly HTMLWindow2Class Parent;
        internal readonly HTMLFrameElementClass FrameElement;
        internal HTMLDocumentClass Document;

        internal HTMLWindow2Class(INavigationHost host, HTMLWindow2Class parent = null, HTMLFrameElementClass frameElement = null)
        {
            Host = host;
            Parent = parent;
            FrameElement = frameElement;
            if (frameElement != null) frameElement.ContentWindow = this;
        }

        internal HTMLWindow2Class Top => Parent?.Top ?? this;

        internal string Name => FrameElement?.name;

        internal IEnumerable<HTMLWindow2Class> Frames => Document?.FrameElements.Select(f => f.ContentWindow).Where(w => w != null) ?? Enumerable.Empty<HTMLWindow2Class>();

        private IEnumerable<HTMLWindow2Class> SelfAndDescendants => new[] { this }.Concat(Frames.SelectMany(f => f.SelfAndDescendants));

        /// <summary>Loads an address into the window a link or form targets (_self, _top, _parent, _blank or a frame name).</summary>
        internal void Navigate(string url, string target, byte[] postData, string headers)
        {
            HTMLWindow2Class window;
            switch ((target ?? string.Empty).ToLowerInvariant())
            {
                case "":
                case "_self": window = this; break;
                case "_top": window = Top; break;
                case "_parent": window = Parent ?? this; break;
                case "_blank": window = null; break;
                default: window = Top.SelfAndDescendants.FirstOrDefault(w => string.Equals(w.Name, target, StringComparison.OrdinalIgnoreCase)); break;
            }
            if (window == null) Host.NavigateNewWindow(this, url, postData, headers);
            else Host.Navigate(window, url, postData, headers);
        }

        public object item(ref object pvarIndex)
        {
            var frames = Frames.ToList();
            if (pvarIndex is int i) return i >= 0 && i < frames.Count ? frames[i] : null;
            var name = Convert.ToString(pvarIndex);
            return frames.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        void IHTMLWindow2._VtblGap1_44() { }
        void IHTMLWindow2._VtblGap2_18() { }
        void IHTMLWindow2._VtblGap3_4() { }

        public IHTMLDocument2 document => Document;

        public void scrollTo(int x, int y) { }

        /// <summary>The host's object for page script; nothing here hosts one.</summary>
        public object external => null;

        /// <summary>No one sees a message box here; the message goes to the trace.</summary>
        public void alert(string message = "") => System.Diagnostics.Trace.WriteLine(message);

        /// <summary>No one can answer here: the answer is the default the page offers.</summary>
        public object prompt(string message = "", object defstr = null) => defstr ?? string.Empty;
    }

    /// <summary>The CSS selectors querySelector takes here: tag, #id, .class and [attr] / [attr=value], joined by spaces or &gt;.</summary>
    internal static class Selector
    {
        private static readonly Regex Part = new Regex(@"^(?<tag>[\w*-]+)?(?:#(?<id>[\w-]+)|\.(?<cls>[\w-]+)|\[(?<an>[\w-]+)(?:(?<op>[~|^$*]?=)[""']?(?<av>[^""'\]]*)[""']?)?\])*$");

        internal static IEnumerable<DomElement> Match(IEnumerable<DomElement> elements, string selector)
        {
            var groups = selector.Split(',').Select(s => Regex.Replace(s.Trim(), @"\s*>\s*", " > ").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToList();
            return elements.Where(e => groups.Any(g => Matches(e, g, g.Length - 1)));
        }

        private static bool Matches(DomElement e, string[] parts, int i)
        {
            if (e == null || !MatchesSimple(e, parts[i])) return false;
            if (i == 0) return true;
            if (parts[i - 1] == ">") return i >= 2 && Matches(e.parentElement as DomElement, parts, i - 2);
            return e.Ancestors().Any(a => Matches(a, parts, i - 1));
        }

        private static bool MatchesSimple(DomElement e, string simple)
        {
            var m = Part.Match(simple);
            if (!m.Success) return false;
            if (m.Groups["tag"].Success && m.Groups["tag"].Value != "*" && !e.tagName.Equals(m.Groups["tag"].Value, StringComparison.OrdinalIgnoreCase)) return false;
            if (m.Groups["id"].Captures.Cast<Capture>().Any(c => e.Attr("id") != c.Value)) return false;
            var classes = (e.Attr("class") ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (m.Groups["cls"].Captures.Cast<Capture>().Any(c => !classes.Contains(c.Value))) return false;
            for (var k = 0; k < m.Groups["an"].Captures.Count; k++)
            {
                var value = e.Attr(m.Groups["an"].Captures[k].Value);
                if (value == null) return false;
                var op = m.Groups["op"].Captures.Cast<Capture>().FirstOrDefault(c => c.Index > m.Groups["an"].Captures[k].Index && c.Index < m.Groups["an"].Captures[k].Index + m.Groups["an"].Captures[k].Length + 1);
                if (op == null) continue;
                var expected = m.Groups["av"].Captures.Cast<Capture>().First(c => c.Index > op.Index).Value;
                switch (op.Value)
                {
                    case "=": if (value != expected) return false; break;
                    case "~=": if (!value.Split(' ').Contains(expected)) return false; break;
                    case "|=": if (value != expected && !value.StartsWith(expected + "-")) return false; break;
                    case "^=": if (!value.StartsWith(expected)) return false; break;
                    case "$=": if (!value.EndsWith(expected)) return false; break;
                    case "*=": if (!value.Contains(expected)) return false; break;
                }
            }
            return true;
        }
    }
}

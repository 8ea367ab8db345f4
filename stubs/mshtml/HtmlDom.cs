// Stand-in for the browser's DOM objects behind the mshtml interfaces (nodes, elements and the element
// kinds the code tells apart). Each object wraps one HtmlAgilityPack node of the page that was loaded;
// reads and writes go to that tree. No layout, no page script: sizes are 0 and scrolling does nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using HtmlAgilityPack;

namespace mshtml
{
    /// <summary>A node of the stand-in DOM (element, text node or the document itself).</summary>
    internal abstract class DomNode : IHTMLDOMNode
    {
        internal readonly HtmlNode Node;
        internal readonly HTMLDocumentClass Doc;
        private Dictionary<string, List<object>> handlers;

        internal DomNode(HTMLDocumentClass doc, HtmlNode node)
        {
            Doc = doc ?? (HTMLDocumentClass)this;
            Node = node;
        }

        internal static bool IsDomNode(HtmlNode n) => n.NodeType == HtmlNodeType.Element || n.NodeType == HtmlNodeType.Text;

        public int nodeType => Node.NodeType == HtmlNodeType.Element ? 1 : Node.NodeType == HtmlNodeType.Text ? 3 : 9;

        public virtual string nodeName => Node.NodeType == HtmlNodeType.Element ? Node.Name.ToUpperInvariant() : Node.Name;

        public IHTMLDOMNode parentNode => Node.ParentNode == null ? null : Doc.Wrap(Node.ParentNode);

        public bool hasChildNodes() => Node.ChildNodes.Any(IsDomNode);

        public object childNodes => new HTMLDOMChildrenCollectionClass(Node.ChildNodes.Where(IsDomNode).Select(Doc.Wrap).ToList<object>());

        public virtual object attributes => null;

        public IHTMLDOMNode firstChild => Doc.Wrap(Node.ChildNodes.FirstOrDefault(IsDomNode));

        public IHTMLDOMNode previousSibling
        {
            get
            {
                var n = Node.PreviousSibling;
                while (n != null && !IsDomNode(n)) n = n.PreviousSibling;
                return Doc.Wrap(n);
            }
        }

        public IHTMLDOMNode nextSibling
        {
            get
            {
                var n = Node.NextSibling;
                while (n != null && !IsDomNode(n)) n = n.NextSibling;
                return Doc.Wrap(n);
            }
        }

        internal bool AttachHandler(string name, object handler)
        {
            if (handler == null) return false;
            handlers = handlers ?? new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);
            if (!handlers.TryGetValue(name, out var list)) handlers[name] = list = new List<object>();
            list.Add(handler);
            return true;
        }

        internal void DetachHandler(string name, object handler)
        {
            if (handlers != null && handlers.TryGetValue(name, out var list)) list.Remove(handler);
        }

        /// <summary>
        /// Calls the handlers attached with attachEvent as the browser calls an IDispatch handler: its
        /// default member (DISPID 0) with the event object. Handlers written in .NET arrive as IReflect.
        /// </summary>
        internal void InvokeHandlers(string name, HTMLEventObjClass e)
        {
            if (handlers == null || !handlers.TryGetValue(name, out var list)) return;
            foreach (var handler in list.ToArray())
            {
                var args = new object[] { e };
                if (handler is IReflect reflect)
                    reflect.InvokeMember("[DISPID=0]", BindingFlags.InvokeMethod, null, handler, args, null, CultureInfo.InvariantCulture, null);
                else if (handler is Delegate d)
                    d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? new object[0] : args);
                else
                    handler.GetType().InvokeMember(string.Empty, BindingFlags.InvokeMethod, null, handler, args, CultureInfo.InvariantCulture);
            }
        }
    }

    internal sealed class DomTextNode : DomNode, IHTMLDOMTextNode
    {
        internal DomTextNode(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        public string data
        {
            get => WebUtility.HtmlDecode(((HtmlTextNode)Node).Text);
            set => ((HtmlTextNode)Node).Text = WebUtility.HtmlEncode(value ?? string.Empty);
        }
    }

    /// <summary>An element of the stand-in DOM; the element kinds below add their own interfaces.</summary>
    internal class DomElement : DomNode, IHTMLElement, IHTMLElement2, IHTMLElement3, IHTMLElement4
    {
        private static readonly HashSet<string> Blocks = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "address", "blockquote", "center", "dd", "div", "dl", "dt", "fieldset", "form", "h1", "h2", "h3", "h4", "h5", "h6",
            "hr", "li", "ol", "p", "pre", "table", "tr", "ul", "caption", "tbody", "thead", "tfoot", "body", "html", "option",
        };

        internal DomElement(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        internal string Attr(string name) => Node.Attributes[name.ToLowerInvariant()] is HtmlAttribute a ? WebUtility.HtmlDecode(a.Value) : null;

        internal void SetAttr(string name, string value)
        {
            Node.SetAttributeValue(name.ToLowerInvariant(), WebUtility.HtmlEncode(value ?? string.Empty));
        }

        internal bool HasAttr(string name) => Node.Attributes[name.ToLowerInvariant()] != null;

        internal void RemoveAttr(string name) => Node.Attributes.Remove(name.ToLowerInvariant());

        internal IEnumerable<DomElement> Ancestors() => Node.Ancestors().Where(n => n.NodeType == HtmlNodeType.Element).Select(n => (DomElement)Doc.Wrap(n));

        internal IEnumerable<DomElement> Descendants(string tag = "*") =>
            Node.Descendants().Where(n => n.NodeType == HtmlNodeType.Element && (tag == "*" || StringComparer.OrdinalIgnoreCase.Equals(n.Name, tag))).Select(n => (DomElement)Doc.Wrap(n));

        internal HTMLFormElementClass Form => Ancestors().OfType<HTMLFormElementClass>().FirstOrDefault();

        // IE's older names for the attributes whose names are C# or script keywords.
        private static string AttributeName(string name) =>
            name.Equals("className", StringComparison.OrdinalIgnoreCase) ? "class" : name.Equals("htmlFor", StringComparison.OrdinalIgnoreCase) ? "for" : name;

        public override object attributes => new HTMLAttributeCollectionClass(this);

        public virtual void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1)
        {
            var name = AttributeName(strAttributeName);
            if (AttributeValue is bool b)
            {
                if (b) SetAttr(name, name.ToLowerInvariant());
                else RemoveAttr(name);
                return;
            }
            SetAttr(name, Convert.ToString(AttributeValue, CultureInfo.InvariantCulture));
        }

        public virtual object getAttribute(string strAttributeName, int lFlags = 0) => Attr(AttributeName(strAttributeName));

        public bool removeAttribute(string strAttributeName, int lFlags = 1)
        {
            var name = AttributeName(strAttributeName);
            if (!HasAttr(name)) return false;
            RemoveAttr(name);
            return true;
        }

        public string tagName => Node.Name.ToUpperInvariant();

        public IHTMLElement parentElement => Node.ParentNode?.NodeType == HtmlNodeType.Element ? (IHTMLElement)Doc.Wrap(Node.ParentNode) : null;

        public IHTMLStyle style => new HTMLStyleClass(this);

        public object document => Doc;

        public void scrollIntoView(object varargStart) { }

        public int sourceIndex => Doc.SourceIndex(this);

        public string innerHTML
        {
            get => Node.InnerHtml;
            set { Node.InnerHtml = value ?? string.Empty; Doc.Changed(); }
        }

        public virtual string innerText
        {
            get => TextOf(Node);
            set
            {
                Node.RemoveAllChildren();
                Node.AppendChild(Node.OwnerDocument.CreateTextNode(WebUtility.HtmlEncode(value ?? string.Empty)));
                Doc.Changed();
            }
        }

        public string outerHTML
        {
            get => Node.OuterHtml;
            set
            {
                var holder = Node.OwnerDocument.CreateElement("div");
                holder.InnerHtml = value ?? string.Empty;
                foreach (var n in holder.ChildNodes.ToList()) Node.ParentNode.InsertBefore(n, Node);
                Node.Remove();
                Doc.Changed();
            }
        }

        /// <summary>Fires onclick (bubbling to the document), then does what the browser does for the element.</summary>
        public void click()
        {
            Doc.Fire(this, "onclick");
            DefaultAction();
        }

        internal virtual void DefaultAction()
        {
            var link = Node.AncestorsAndSelf().FirstOrDefault(n => n.Name == "a" && n.Attributes["href"] != null);
            if (link != null && !ReferenceEquals(link, Node))
            {
                ((DomElement)Doc.Wrap(link)).DefaultAction();
            }
            else if (Ancestors().FirstOrDefault(e => e.tagName == "BUTTON") is HTMLButtonElementClass button)
            {
                button.DefaultAction();
            }
        }

        public object children => new HTMLElementCollectionClass(Node.ChildNodes.Where(n => n.NodeType == HtmlNodeType.Element).Select(n => (DomElement)Doc.Wrap(n)));

        public object all => new HTMLElementCollectionClass(Descendants());

        // IHTMLElement2
        void IHTMLElement2._VtblGap1_37() { }
        void IHTMLElement2._VtblGap2_5() { }
        void IHTMLElement2._VtblGap3_11() { }
        void IHTMLElement2._VtblGap4_2() { }
        void IHTMLElement2._VtblGap5_12() { }
        void IHTMLElement2._VtblGap6_4() { }
        void IHTMLElement2._VtblGap7_13() { }

        public IHTMLRect getBoundingClientRect() => new HTMLRectClass();

        public void focus() => Doc.Fire(this, "onfocus", false);

        public int clientHeight => 0;

        public int clientWidth => 0;

        public bool attachEvent(string @event, object pdisp) => AttachHandler(@event, pdisp);

        public void detachEvent(string @event, object pdisp) => DetachHandler(@event, pdisp);

        public int scrollHeight => 0;

        public int scrollWidth => 0;

        public int scrollTop { get; set; }

        public int scrollLeft { get; set; }

        public IHTMLElement insertAdjacentElement(string @where, IHTMLElement insertedElement)
        {
            var inserted = ((DomElement)insertedElement).Node;
            inserted.Remove();
            switch ((@where ?? string.Empty).ToLowerInvariant())
            {
                case "beforebegin": Node.ParentNode.InsertBefore(inserted, Node); break;
                case "afterbegin": Node.PrependChild(inserted); break;
                case "afterend": Node.ParentNode.InsertAfter(inserted, Node); break;
                default: Node.AppendChild(inserted); break;
            }
            Doc.Changed();
            return insertedElement;
        }

        public IHTMLElementCollection getElementsByTagName(string v) => new HTMLElementCollectionClass(Descendants(v));

        // IHTMLElement3
        void IHTMLElement3._VtblGap1_11() { }
        void IHTMLElement3._VtblGap2_2() { }
        void IHTMLElement3._VtblGap3_9() { }

        public void setActive() { }

        public bool isContentEditable
        {
            get
            {
                var editable = Node.AncestorsAndSelf().Select(n => n.GetAttributeValue("contenteditable", null)).FirstOrDefault(v => v != null);
                return editable != null && !editable.Equals("false", StringComparison.OrdinalIgnoreCase) && !editable.Equals("inherit", StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool FireEvent(string bstrEventName, ref object pvarEventObject)
        {
            Doc.Fire(this, bstrEventName, true, pvarEventObject as HTMLEventObjClass);
            return true;
        }

        // IHTMLElement4
        void IHTMLElement4._VtblGap1_3() { }

        public IHTMLDOMAttribute getAttributeNode(string bstrName)
        {
            var name = AttributeName(bstrName).ToLowerInvariant();
            return HasAttr(name) ? new HTMLDOMAttributeClass(this, name) : null;
        }

        /// <summary>The text as the browser shows it: whitespace collapsed, blocks and br on lines of their own.</summary>
        internal static string TextOf(HtmlNode node)
        {
            var sb = new StringBuilder();
            AppendText(node, sb);
            var lines = sb.ToString().Split('\n').Select(l => l.Trim(' ')).ToList();
            // Runs of block breaks give one line break; lines from br stay as they are.
            var text = string.Join("\n", lines).Replace("\r", string.Empty);
            while (text.Contains("\n\n\n")) text = text.Replace("\n\n\n", "\n\n");
            return text.Trim('\n', ' ').Replace("\n", "\r\n");
        }

        private static void AppendText(HtmlNode node, StringBuilder sb)
        {
            foreach (var n in node.ChildNodes)
            {
                if (n.NodeType == HtmlNodeType.Text)
                {
                    var t = WebUtility.HtmlDecode(((HtmlTextNode)n).Text);
                    if (n.ParentNode.Name == "textarea" || n.ParentNode.Name == "pre")
                    {
                        sb.Append(t);
                        continue;
                    }
                    foreach (var c in t)
                    {
                        var ch = char.IsWhiteSpace(c) && c != '\u00a0' ? ' ' : c == '\u00a0' ? ' ' : c;
                        if (ch == ' ' && (sb.Length == 0 || sb[sb.Length - 1] == ' ' || sb[sb.Length - 1] == '\n')) continue;
                        sb.Append(ch);
                    }
                }
                else if (n.NodeType == HtmlNodeType.Element)
                {
                    if (n.Name == "script" || n.Name == "style" || n.Name == "head" || n.Name == "title") continue;
                    if (n.Name == "br") { sb.Append('\r').Append('\n'); continue; }
                    var block = Blocks.Contains(n.Name);
                    if (block && sb.Length > 0 && sb[sb.Length - 1] != '\n') sb.Append('\n');
                    AppendText(n, sb);
                    if (block) sb.Append('\n');
                    else if ((n.Name == "td" || n.Name == "th") && n.NextSibling != null) sb.Append(' ');
                }
            }
        }
    }

    internal sealed class HTMLAnchorElementClass : DomElement, IHTMLAnchorElement
    {
        internal HTMLAnchorElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        internal override void DefaultAction()
        {
            var href = Attr("href");
            if (href == null || href.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)) return;
            var url = Doc.Resolve(href);
            if (url == null) return;
            // A link to a place in the same page only scrolls.
            var here = Doc.url.Split('#')[0];
            if (url.Contains("#") && url.Split('#')[0] == here) return;
            Doc.Window.Navigate(url, Attr("target"), null, null);
        }
    }

    internal sealed class HTMLSpanElementClass : DomElement, IHTMLSpanElement
    {
        internal HTMLSpanElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }
    }

    internal sealed class HTMLHtmlElementClass : DomElement, IHTMLHtmlElement
    {
        internal HTMLHtmlElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }
    }

    internal sealed class HTMLBodyClass : DomElement, IHTMLBodyElement
    {
        internal HTMLBodyClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        public string scroll
        {
            get => Attr("scroll") ?? string.Empty;
            set => SetAttr("scroll", value);
        }
    }

    internal sealed class HTMLScriptElementClass : DomElement, IHTMLScriptElement
    {
        internal HTMLScriptElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        void IHTMLScriptElement._VtblGap1_6() { }

        public string text
        {
            get => Node.InnerHtml;
            set { Node.InnerHtml = value ?? string.Empty; Doc.Changed(); }
        }
    }

    internal sealed class HTMLImgClass : DomElement, IHTMLImgElement
    {
        internal HTMLImgClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        void IHTMLImgElement._VtblGap1_18() { }

        public string alt
        {
            get => Attr("alt") ?? string.Empty;
            set => SetAttr("alt", value);
        }

        public string src
        {
            get => Attr("src") == null ? string.Empty : Doc.Resolve(Attr("src"));
            set => SetAttr("src", value);
        }

        // Nothing is laid out, so the size is the one the page declares.
        public int width
        {
            get => int.TryParse(Attr("width"), out var w) ? w : 0;
            set => SetAttr("width", value.ToString(CultureInfo.InvariantCulture));
        }

        public int height
        {
            get => int.TryParse(Attr("height"), out var h) ? h : 0;
            set => SetAttr("height", value.ToString(CultureInfo.InvariantCulture));
        }
    }

    internal sealed class HTMLInputElementClass : DomElement, IHTMLInputElement, IHTMLInputTextElement
    {
        internal HTMLInputElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        void IHTMLInputElement._VtblGap1_27() { }

        public string type
        {
            get => (Attr("type") ?? "text").ToLowerInvariant();
            set => SetAttr("type", value);
        }

        public string value
        {
            get => Attr("value") ?? (type == "checkbox" || type == "radio" ? "on" : string.Empty);
            set => SetAttr("value", value);
        }

        public bool @checked
        {
            get => HasAttr("checked");
            set
            {
                if (!value)
                {
                    RemoveAttr("checked");
                    return;
                }
                if (type == "radio")
                {
                    // Checking a radio button clears the others of its group.
                    var scope = (DomElement)Form ?? Doc.Root;
                    foreach (var other in scope.Descendants("input").OfType<HTMLInputElementClass>())
                        if (other != this && other.type == "radio" && other.Attr("name") == Attr("name")) other.RemoveAttr("checked");
                }
                SetAttr("checked", "checked");
            }
        }

        internal override void DefaultAction()
        {
            if (HasAttr("disabled")) return;
            switch (type)
            {
                case "checkbox":
                    @checked = !@checked;
                    Doc.Fire(this, "onchange");
                    break;
                case "radio":
                    if (!@checked)
                    {
                        @checked = true;
                        Doc.Fire(this, "onchange");
                    }
                    break;
                case "submit":
                case "image":
                    Form?.Submit(this);
                    break;
                default:
                    base.DefaultAction();
                    break;
            }
        }
    }

    internal sealed class HTMLButtonElementClass : DomElement
    {
        internal HTMLButtonElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        internal override void DefaultAction()
        {
            var type = (Attr("type") ?? "submit").ToLowerInvariant();
            if (type == "submit" && !HasAttr("disabled")) Form?.Submit(this);
        }
    }

    internal sealed class HTMLTextAreaElementClass : DomElement, IHTMLTextAreaElement
    {
        internal HTMLTextAreaElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        void IHTMLTextAreaElement._VtblGap1_1() { }

        public string value
        {
            get => WebUtility.HtmlDecode(Node.InnerHtml);
            set { Node.InnerHtml = WebUtility.HtmlEncode(value ?? string.Empty); Doc.Changed(); }
        }

        public override void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1)
        {
            if (strAttributeName.Equals("value", StringComparison.OrdinalIgnoreCase)) value = Convert.ToString(AttributeValue, CultureInfo.InvariantCulture);
            else base.setAttribute(strAttributeName, AttributeValue, lFlags);
        }

        public override object getAttribute(string strAttributeName, int lFlags = 0) =>
            strAttributeName.Equals("value", StringComparison.OrdinalIgnoreCase) ? value : base.getAttribute(strAttributeName, lFlags);
    }

    internal sealed class HTMLSelectElementClass : DomElement, IHTMLSelectElement
    {
        internal HTMLSelectElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        internal List<HTMLOptionElementClass> Options => Descendants("option").OfType<HTMLOptionElementClass>().ToList();

        void IHTMLSelectElement._VtblGap1_5() { }
        void IHTMLSelectElement._VtblGap2_8() { }

        public int size
        {
            get => int.TryParse(Attr("size"), out var s) ? s : 0;
            set => SetAttr("size", value.ToString(CultureInfo.InvariantCulture));
        }

        public bool multiple
        {
            get => HasAttr("multiple");
            set => setAttribute("multiple", value);
        }

        /// <summary>The first selected option; a drop-down list with none marked shows its first option.</summary>
        public int selectedIndex
        {
            get
            {
                var options = Options;
                var i = options.FindIndex(o => o.HasAttr("selected"));
                return i >= 0 || multiple || size > 1 || options.Count == 0 ? i : 0;
            }
            set
            {
                var options = Options;
                for (var i = 0; i < options.Count; i++)
                {
                    if (i == value) options[i].SetAttr("selected", "selected");
                    else if (options[i].HasAttr("selected")) options[i].RemoveAttr("selected");
                }
            }
        }

        public int length
        {
            get => Options.Count;
            set
            {
                foreach (var option in Options.Skip(Math.Max(value, 0))) option.Node.Remove();
                Doc.Changed();
            }
        }

        public IEnumerator GetEnumerator() => Options.GetEnumerator();

        public object item(object name, object index) => HTMLElementCollectionClass.Item(Options, name, index);

        public override object getAttribute(string strAttributeName, int lFlags = 0)
        {
            if (!strAttributeName.Equals("value", StringComparison.OrdinalIgnoreCase)) return base.getAttribute(strAttributeName, lFlags);
            var i = selectedIndex;
            return i >= 0 ? Options[i].value : string.Empty;
        }
    }

    internal sealed class HTMLOptionElementClass : DomElement, IHTMLOptionElement, HTMLOptionElement
    {
        internal HTMLOptionElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        private HTMLSelectElementClass Select => Ancestors().OfType<HTMLSelectElementClass>().FirstOrDefault();

        void IHTMLOptionElement._VtblGap1_2() { }

        public bool selected
        {
            get => Select is HTMLSelectElementClass s ? s.selectedIndex == index || HasAttr("selected") : HasAttr("selected");
            set
            {
                var select = Select;
                if (value && select != null && !select.multiple) select.selectedIndex = index;
                else if (value) SetAttr("selected", "selected");
                else if (HasAttr("selected")) RemoveAttr("selected");
            }
        }

        public string value
        {
            get => Attr("value") ?? text;
            set => SetAttr("value", value);
        }

        public int index
        {
            get => Select?.Options.IndexOf(this) ?? 0;
            set { }
        }

        public string text
        {
            get => TextOf(Node).Trim();
            set => innerText = value;
        }
    }

    internal sealed class HTMLFormElementClass : DomElement, IHTMLFormElement
    {
        internal HTMLFormElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        private List<DomElement> Controls =>
            Descendants().Where(e => e is HTMLInputElementClass || e is HTMLSelectElementClass || e is HTMLTextAreaElementClass || e is HTMLButtonElementClass).ToList();

        void IHTMLFormElement._VtblGap1_22() { }

        public IEnumerator GetEnumerator() => Controls.GetEnumerator();

        public object item(object name, object index) => HTMLElementCollectionClass.Item(Controls, name, index);

        /// <summary>
        /// Submits the form as the browser does: the successful controls, url-encoded, to the action
        /// (the page itself when there is none), in the query string for GET and in the body for POST.
        /// </summary>
        internal void Submit(DomElement submitter)
        {
            Doc.Fire(this, "onsubmit");
            var fields = new List<KeyValuePair<string, string>>();
            foreach (var control in Controls)
            {
                var name = control.Attr("name");
                if (string.IsNullOrEmpty(name) || control.HasAttr("disabled")) continue;
                switch (control)
                {
                    case HTMLInputElementClass input:
                        var type = input.type;
                        if ((type == "checkbox" || type == "radio") && !input.@checked) continue;
                        if ((type == "submit" || type == "image" || type == "reset" || type == "button") && control != submitter) continue;
                        if (type == "reset" || type == "button") continue;
                        if (type == "image")
                        {
                            fields.Add(new KeyValuePair<string, string>(name + ".x", "0"));
                            fields.Add(new KeyValuePair<string, string>(name + ".y", "0"));
                            continue;
                        }
                        fields.Add(new KeyValuePair<string, string>(name, input.value));
                        break;
                    case HTMLSelectElementClass select:
                        var options = select.Options;
                        var chosen = options.Where(o => o.HasAttr("selected")).ToList();
                        if (chosen.Count == 0 && select.selectedIndex >= 0) chosen.Add(options[select.selectedIndex]);
                        fields.AddRange(chosen.Select(o => new KeyValuePair<string, string>(name, o.value)));
                        break;
                    case HTMLTextAreaElementClass textArea:
                        fields.Add(new KeyValuePair<string, string>(name, textArea.value));
                        break;
                    case HTMLButtonElementClass _:
                        if (control == submitter) fields.Add(new KeyValuePair<string, string>(name, control.Attr("value") ?? string.Empty));
                        break;
                }
            }

            var query = string.Join("&", fields.Select(f => Encode(f.Key) + "=" + Encode(f.Value)));
            var action = Doc.Resolve(submitter?.Attr("formaction") ?? Attr("action") ?? string.Empty) ?? Doc.url;
            var target = submitter?.Attr("formtarget") ?? Attr("target");
            var method = (submitter?.Attr("formmethod") ?? Attr("method") ?? "get").ToLowerInvariant();
            if (method == "post")
            {
                Doc.Window.Navigate(action, target, Encoding.UTF8.GetBytes(query), "Content-Type: application/x-www-form-urlencoded\r\n");
            }
            else
            {
                Doc.Window.Navigate(action.Split('#')[0].Split('?')[0] + "?" + query, target, null, null);
            }
        }

        private static string Encode(string s) => Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+");
    }

    internal sealed class HTMLTableClass : DomElement, IHTMLTable
    {
        internal HTMLTableClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        void IHTMLTable._VtblGap1_25() { }

        /// <summary>The rows of this table, not those of tables nested in its cells.</summary>
        public IHTMLElementCollection rows =>
            new HTMLElementCollectionClass(Descendants("tr").Where(r => r.Ancestors().OfType<HTMLTableClass>().FirstOrDefault() == this));
    }

    internal sealed class HTMLTableRowClass : DomElement, IHTMLTableRow
    {
        internal HTMLTableRowClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        void IHTMLTableRow._VtblGap1_12() { }
        void IHTMLTableRow._VtblGap2_1() { }

        public int rowIndex => Ancestors().OfType<HTMLTableClass>().FirstOrDefault() is HTMLTableClass t ? ((HTMLElementCollectionClass)t.rows).Items.IndexOf(this) : -1;

        public IHTMLElementCollection cells => new HTMLElementCollectionClass(Node.ChildNodes.Where(n => n.Name == "td" || n.Name == "th").Select(n => (DomElement)Doc.Wrap(n)));
    }

    /// <summary>A table cell (td or th).</summary>
    internal sealed class HTMLTableCellClass : DomElement
    {
        internal HTMLTableCellClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }
    }

    /// <summary>A frame or iframe: its content window holds the page its src loaded.</summary>
    internal sealed class HTMLFrameElementClass : DomElement, IHTMLFrameBase, IHTMLFrameBase2
    {
        internal HTMLFrameElementClass(HTMLDocumentClass doc, HtmlNode node) : base(doc, node) { }

        internal HTMLWindow2Class ContentWindow;

        void IHTMLFrameBase._VtblGap1_2() { }

        public string name
        {
            get => Attr("name");
            set => SetAttr("name", value);
        }

        public IHTMLWindow2 contentWindow => ContentWindow;
    }
}

// Stand-in for the browser's DOM helper objects behind the mshtml interfaces: element, child-node and
// attribute collections, attribute nodes, the inline style, the (empty) layout rectangle and event objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace mshtml
{
    internal sealed class HTMLElementCollectionClass : IHTMLElementCollection
    {
        internal readonly List<DomElement> Items;

        internal HTMLElementCollectionClass(IEnumerable<DomElement> items) => Items = items.ToList();

        void IHTMLElementCollection._VtblGap1_1() { }

        public int length
        {
            get => Items.Count;
            set { }
        }

        public IEnumerator GetEnumerator() => Items.GetEnumerator();

        public object item(object name, object index) => Item(Items, name, index);

        public object tags(object tagName) => new HTMLElementCollectionClass(Items.Where(e => e.tagName.Equals(Convert.ToString(tagName), StringComparison.OrdinalIgnoreCase)));

        /// <summary>
        /// item() of the browser's collections: a number picks by position (null past the end); a string
        /// picks the elements whose id or name it is, one element, or the index-th of several.
        /// </summary>
        internal static object Item<T>(List<T> items, object name, object index) where T : DomElement
        {
            if (name == null || name is Missing) return null;
            if (name is int || name is short || name is long || name is double || name is float || name is decimal || name is byte)
            {
                var i = Convert.ToInt32(name, CultureInfo.InvariantCulture);
                return i >= 0 && i < items.Count ? items[i] : null;
            }
            var key = Convert.ToString(name, CultureInfo.InvariantCulture);
            var found = items.Where(e => e.Attr("id") == key || e.Attr("name") == key).ToList<DomElement>();
            if (index is int n) return n >= 0 && n < found.Count ? found[n] : null;
            return found.Count == 0 ? null : found.Count == 1 ? (object)found[0] : new HTMLElementCollectionClass(found);
        }
    }

    internal sealed class HTMLDOMChildrenCollectionClass : IHTMLDOMChildrenCollection
    {
        private readonly List<object> items;

        internal HTMLDOMChildrenCollectionClass(List<object> items) => this.items = items;

        public int length => items.Count;

        public object item(int index) => index >= 0 && index < items.Count ? items[index] : null;

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    internal sealed class HTMLAttributeCollectionClass : IHTMLAttributeCollection
    {
        private readonly List<HTMLDOMAttributeClass> items;

        internal HTMLAttributeCollectionClass(DomElement element) =>
            items = element.Node.Attributes.Select(a => a.Name).Distinct().Select(n => new HTMLDOMAttributeClass(element, n)).ToList();

        public int length => items.Count;

        /// <summary>By position (a number, or a string holding one) or by name.</summary>
        public object item(ref object name)
        {
            var key = Convert.ToString(name, CultureInfo.InvariantCulture);
            if (int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i >= 0 && i < items.Count ? items[i] : null;
            return items.FirstOrDefault(a => a.nodeName.Equals(key, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    internal sealed class HTMLDOMAttributeClass : IHTMLDOMAttribute, IHTMLDOMNode
    {
        private readonly DomElement element;

        internal HTMLDOMAttributeClass(DomElement element, string name)
        {
            this.element = element;
            nodeName = name;
        }

        public string nodeName { get; }

        public object nodeValue
        {
            get => element.Attr(nodeName);
            set => element.setAttribute(nodeName, value);
        }

        public bool specified => true;

        public int nodeType => 2;

        public IHTMLDOMNode parentNode => null;

        public bool hasChildNodes() => false;

        public object childNodes => null;

        public object attributes => null;

        public IHTMLDOMNode firstChild => null;

        public IHTMLDOMNode previousSibling => null;

        public IHTMLDOMNode nextSibling => null;
    }

    /// <summary>The inline style of an element, read from and written to its style attribute.</summary>
    internal sealed class HTMLStyleClass : IHTMLStyle
    {
        private readonly DomElement element;

        internal HTMLStyleClass(DomElement element) => this.element = element;

        private List<KeyValuePair<string, string>> Declarations =>
            (element.Attr("style") ?? string.Empty).Split(';').Select(d => d.Split(new[] { ':' }, 2)).Where(p => p.Length == 2 && p[0].Trim().Length > 0)
                .Select(p => new KeyValuePair<string, string>(p[0].Trim().ToLowerInvariant(), p[1].Trim())).ToList();

        private string Get(string property) => Declarations.LastOrDefault(d => d.Key == property).Value;

        private void Set(string property, string value)
        {
            var declarations = Declarations.Where(d => d.Key != property).ToList();
            if (!string.IsNullOrEmpty(value)) declarations.Add(new KeyValuePair<string, string>(property, value));
            cssText = string.Join("; ", declarations.Select(d => d.Key + ": " + d.Value));
        }

        void IHTMLStyle._VtblGap1_76() { }
        void IHTMLStyle._VtblGap2_8() { }
        void IHTMLStyle._VtblGap3_8() { }
        void IHTMLStyle._VtblGap4_8() { }
        void IHTMLStyle._VtblGap5_43() { }

        public string border
        {
            get => Get("border");
            set => Set("border", value);
        }

        public string borderColor
        {
            get => Get("border-color");
            set => Set("border-color", value);
        }

        public string borderWidth
        {
            get => Get("border-width");
            set => Set("border-width", value);
        }

        public string borderStyle
        {
            get => Get("border-style");
            set => Set("border-style", value);
        }

        public object backgroundColor
        {
            get => Get("background-color");
            set => Set("background-color", Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public string cssText
        {
            get => element.Attr("style");
            set
            {
                if (string.IsNullOrEmpty(value)) element.removeAttribute("style");
                else element.SetAttr("style", value);
            }
        }
    }

    /// <summary>An element's box. Nothing is laid out here, so every box is empty at the origin.</summary>
    internal sealed class HTMLRectClass : IHTMLRect
    {
        public int left { get; set; }

        public int top { get; set; }

        public int right { get; set; }

        public int bottom { get; set; }
    }

    internal sealed class HTMLEventObjClass : IHTMLEventObj, IHTMLEventObj2
    {
        void IHTMLEventObj._VtblGap1_6() { }
        void IHTMLEventObj._VtblGap2_4() { }
        void IHTMLEventObj2._VtblGap1_17() { }
        void IHTMLEventObj2._VtblGap2_12() { }

        public IHTMLElement srcElement { get; set; }

        public string type { get; set; }

        public bool altKey => false;

        public bool ctrlKey => false;

        public bool shiftKey => false;

        public int keyCode { get; set; }

        public int button => 0;

        public int clientX => 0;

        public int clientY => 0;
    }
}

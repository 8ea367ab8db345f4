using System.Collections;
using System.Xml.XPath;
using mshtml;

namespace valdaNia.Core.att_ups
{
    /// <summary>
    /// An element of the page as the XPath navigator sees it: its children are the element and
    /// text nodes below it, and it moves sideways within the sibling collection it was found in.
    /// (Moved here from the older engine's node classes in 013's valdaNia.Engine.cs.)
    /// </summary>
    sealed class HtmlElementNode : HtmlNode
    {
        private IHTMLElement element;

        private IHTMLDOMChildrenCollection siblings;

        private int index;

        public HtmlElementNode(HtmlNode parent, IHTMLElement element, IHTMLDOMChildrenCollection siblings, int index) : base(parent)
        {
            this.element = element;
            this.siblings = siblings;
            this.index = index;
        }

        public HtmlElementNode(HtmlElementNode other) : base(other.GetParent())
        {
            this.element = other.element;
            this.siblings = other.siblings;
            this.index = other.index;
        }

        public override HtmlNode Clone()
        {
            return new HtmlElementNode(this);
        }

        public override XPathNodeType GetNodeType()
        {
            return XPathNodeType.Element;
        }

        public override string GetName()
        {
            return this.element != null ? this.element.tagName : string.Empty;
        }

        public override bool IsEmptyElement()
        {
            // An element with no child DOM nodes, including text, counts as empty.
            return ((IHTMLDOMChildrenCollection) ((IHTMLDOMNode) this.element).childNodes).length == 0;
        }

        public override HtmlNode MoveToFirstAttribute()
        {
            IHTMLDOMNode node = (IHTMLDOMNode) this.element;

            // 004's attribute node walks an enumerator that already stands on its attribute.
            IEnumerable attributes = node.attributes as IEnumerable;
            if (attributes != null)
            {
                IEnumerator enumerator = attributes.GetEnumerator();
                if (enumerator.MoveNext())
                {
                    return new HtmlAttributeNode(this, enumerator);
                }
            }

            return null;
        }

        public override HtmlNode MoveToNext()
        {
            if (this.siblings != null && this.index != this.siblings.length - 1)
            {
                this.index++;

                return this.ResolveSibling();
            }

            return null;
        }

        public override HtmlNode MoveToPrevious()
        {
            if (this.siblings != null && this.index != 0)
            {
                this.index--;

                return this.ResolveSibling();
            }

            return null;
        }

        public override HtmlNode MoveToFirstChild()
        {
            if (this.element == null)
            {
                return null;
            }

            IHTMLDOMChildrenCollection children = (IHTMLDOMChildrenCollection) ((IHTMLDOMNode) this.element).childNodes;

            if (children.length > 0)
            {
                object first = children.item(0);

                // A child that is not an element is taken to be a text node, and the cast throws for
                // other node kinds such as comments.
                if (first is IHTMLElement)
                {
                    return new HtmlElementNode(this, (IHTMLElement) first, children, 0);
                }

                IHTMLDOMTextNode textNode = (IHTMLDOMTextNode) first;

                return new HtmlTextNode(this, textNode, children, 0);
            }

            return null;
        }

        public override bool IsSamePosition(HtmlNode other)
        {
            HtmlElementNode node = other as HtmlElementNode;

            if (node == null)
            {
                return false;
            }

            if (this.index != node.index)
            {
                return false;
            }

            return this.GetParent().IsSamePosition(other.GetParent());
        }

        /// <summary>
        /// Mirrors the text node's version: an element sibling reuses this instance, while a text
        /// sibling returns a new text node.
        /// </summary>
        private HtmlNode ResolveSibling()
        {
            object item = this.siblings.item(this.index);

            if (item is IHTMLElement)
            {
                this.element = (IHTMLElement) item;

                return this;
            }

            IHTMLDOMTextNode textNode = (IHTMLDOMTextNode) item;

            return new HtmlTextNode(this.GetParent(), textNode, this.siblings, this.index);
        }

        public override object GetUnderlyingObject()
        {
            return this.element;
        }
    }
}

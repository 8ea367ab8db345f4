/*
 * Wraps an MSHTML text node and places it by index in its parent's children collection. Next and
 * previous moves change the index in place and reload the item at the new slot. If that slot holds
 * an element, a new element node is returned instead of this one. Clones share the text node and
 * the collection but copy the index, so each clone moves on its own.
 */
using mshtml;
using System.Xml.XPath;
using System.Runtime.CompilerServices;

namespace valdaNia.Core.att_ups
{
    sealed class HtmlTextNode : HtmlNode
    {
        private IHTMLDOMTextNode textNode;
        private IHTMLDOMChildrenCollection siblings;
        private int index;

        /// <summary>
        /// With no sibling collection, MoveToNext and MoveToPrevious both return null. This node
        /// also has no parent.
        /// </summary>
        public HtmlTextNode(IHTMLDOMTextNode textNode)
        {
            this.SetTextNode(textNode);
            this.SetSiblings(null);
            this.SetIndex(0);
        }

        public HtmlTextNode(HtmlNode parent, IHTMLDOMTextNode textNode, IHTMLDOMChildrenCollection siblings, int index) : base(parent)
        {
            this.SetTextNode(textNode);
            this.SetSiblings(siblings);
            this.SetIndex(index);
        }

        /// <summary>
        /// The index is copied by value, so moving the copy does not shift the original.
        /// </summary>
        public HtmlTextNode(HtmlTextNode other) : base(other.GetParent())
        {
            this.SetTextNode(other.GetTextNode());
            this.SetSiblings(other.GetSiblings());
            this.SetIndex(other.GetIndex());
        }

        [SpecialName]
        public override object GetUnderlyingObject()
        {
            return this.GetTextNode();
        }

        protected IHTMLDOMTextNode GetTextNode()
        {
            return (this.textNode);
        }

        protected void SetTextNode(IHTMLDOMTextNode textNode)
        {
            this.textNode = textNode;
        }

        protected IHTMLDOMChildrenCollection GetSiblings()
        {
            return (this.siblings);
        }

        protected void SetSiblings(IHTMLDOMChildrenCollection siblings)
        {
            this.siblings = siblings;
        }

        protected int GetIndex()
        {
            return (this.index);
        }

        protected void SetIndex(int index)
        {
            this.index = index;
        }

        public override HtmlNode Clone()
        {
            return new HtmlTextNode(this);
        }

        [SpecialName]
        public override XPathNodeType GetNodeType()
        {
            return XPathNodeType.Text;
        }

        public override HtmlNode MoveToNext()
        {
            // The move stops at the last slot. Example: with a collection length of 3 and index 2
            // the result is null, while index 1 moves to 2.
            if (((this.GetSiblings() != null) && (this.GetIndex() != (this.GetSiblings().length - 1)))) {
                // The index is raised before loading and stays raised even when an element node is
                // returned.
                this.SetIndex((this.GetIndex() + 1));
                return this.LoadCurrentSibling();
            }
            return null;
        }

        public override HtmlNode MoveToPrevious()
        {
            // Index 0 is the first slot, so there is nothing before it and null is returned.
            if (((this.GetSiblings() != null) && (this.GetIndex() != 0))) {
                this.SetIndex((this.GetIndex() - 1));
                return this.LoadCurrentSibling();
            }
            return null;
        }

        public override bool IsSamePosition(HtmlNode other)
        {
            if (other is HtmlTextNode) {
                // Only the index and the parent positions are compared, not the text node objects
                // themselves.
                if (this.GetIndex() == ((HtmlTextNode)(other)).GetIndex()) {
                    return ((this.GetParent().IsSamePosition(other.GetParent())));
                }
            }
            return false;
        }

        [SpecialName]
        public override string GetValue()
        {
            return (this.GetTextNode().data);
        }

        public override void SetValue(string value)
        {
            this.GetTextNode().data = value;
        }

        /// <summary>
        /// The index must already point at the new slot. An element child becomes a new HtmlElementNode,
        /// and this text node object is left unchanged.
        /// </summary>
        private HtmlNode LoadCurrentSibling()
        {
            object item = this.GetSiblings().item(this.GetIndex());
            // Any item that is not an element is treated as a text node.
            if (item is IHTMLElement) {
                IHTMLElement element = ((IHTMLElement)(item));
                return new HtmlElementNode(this.GetParent(), element, this.GetSiblings(), this.GetIndex());
            }
            this.SetTextNode(((IHTMLDOMTextNode)(item)));
            // A null item at the new slot makes the move return null. The index keeps its new
            // value.
            return ((((this.GetTextNode() == null)) ? null : ((HtmlNode)(this))));
        }
    }
}

/*
 * Acts as the root of the tree over an IHTMLDocument3. It is built with no parent, so MoveToParent
 * from here returns null. Its first child is an element node for the document element, with this
 * node as its parent. Clones share the same document. Two document nodes are at the same position
 * only when they hold the identical document reference.
 */
using mshtml;
using System.Xml.XPath;
using System.Runtime.CompilerServices;

namespace valdaNia.Core.att_ups
{
    sealed class HtmlDocumentNode : HtmlNode
    {
        private IHTMLDocument3 document;

        public HtmlDocumentNode(IHTMLDocument3 document)
        {
            this.SetDocument(document);
        }

        public HtmlDocumentNode(HtmlDocumentNode other)
        {
            this.SetDocument(other.GetDocument());
        }

        [SpecialName]
        public override object GetUnderlyingObject()
        {
            return this.GetDocument();
        }

        protected IHTMLDocument3 GetDocument()
        {
            return (this.document);
        }

        protected void SetDocument(IHTMLDocument3 document)
        {
            this.document = document;
        }

        public override HtmlNode Clone()
        {
            return new HtmlDocumentNode(this);
        }

        [SpecialName]
        public override XPathNodeType GetNodeType()
        {
            return XPathNodeType.Root;
        }

        public override HtmlNode MoveToFirstChild()
        {
            return new HtmlElementNode(this, this.GetDocument().documentElement, null, 0);
        }

        public override bool IsSamePosition(HtmlNode other)
        {
            if (other is HtmlDocumentNode) {
                return ((this.GetDocument() == ((HtmlDocumentNode)(other)).GetDocument()));
            }
            return false;
        }
    }
}

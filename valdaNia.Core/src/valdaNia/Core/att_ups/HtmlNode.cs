/*
 * Base for the HTML navigation nodes. The defaults return null, false or an empty name, so a
 * subclass overrides only the moves and queries that apply to it, and null from a move means there
 * is no such node. Each node keeps a reference to its parent, which is set once in a constructor
 * and read back by MoveToParent. Subclass IsSamePosition methods compare parents through this same
 * chain.
 */
using System.Xml.XPath;
using mshtml;

namespace valdaNia.Core.att_ups
{
    abstract class HtmlNode
    {
        /// <summary>
        /// Assigned only through the constructors, because the setter is private. It is null for
        /// the root node.
        /// </summary>
        private HtmlNode parent;

        public abstract XPathNodeType GetNodeType();
        public abstract object GetUnderlyingObject();
        public abstract HtmlNode Clone();
        public abstract bool IsSamePosition(HtmlNode other);

        protected HtmlNode()
        {
            this.SetParent(null);
        }

        protected HtmlNode(HtmlNode parent)
        {
            this.SetParent(parent);
        }

        public HtmlNode GetParent()
        {
            return (this.parent);
        }

        private void SetParent(HtmlNode parent)
        {
            this.parent = parent;
        }

        public virtual string GetName()
        {
            return (string.Empty);
        }

        public virtual bool IsEmptyElement()
        {
            return (false);
        }

        public virtual bool HasAttributes()
        {
            return (false);
        }

        public virtual HtmlNode MoveToFirstAttribute()
        {
            return (null);
        }

        public virtual HtmlNode MoveToNextAttribute()
        {
            return (null);
        }

        public virtual HtmlNode MoveToNext()
        {
            return (null);
        }

        public virtual HtmlNode MoveToPrevious()
        {
            return (null);
        }

        public virtual HtmlNode MoveToFirstChild()
        {
            return (null);
        }

        public HtmlNode MoveToParent()
        {
            return (this.GetParent());
        }

        public virtual string GetValue()
        {
            return (null);
        }

        /// <summary>
        /// By default writes are silently ignored. Only nodes that override this method change the
        /// document.
        /// </summary>
        public virtual void SetValue(string value)
        {
        }
    }
}

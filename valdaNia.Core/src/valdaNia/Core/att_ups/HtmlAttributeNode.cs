/*
 * Presents an MSHTML element's attributes as one navigable attribute node whose position is the
 * current item of an attribute enumerator. Moving to the next attribute advances that enumerator
 * in place and returns the same object, so callers that need to keep a position must clone first.
 * Name, value and underlying object all come from the current attribute. Cloning copies the
 * remaining items into a list, so both nodes then step on their own.
 */
using System;
using System.Collections.Generic;
using mshtml;
using System.Xml.XPath;
using System.Collections;
using System.Runtime.CompilerServices;

namespace valdaNia.Core.att_ups
{
    sealed class HtmlAttributeNode : HtmlNode
    {
        private IEnumerator attributes;

        public HtmlAttributeNode(HtmlNode parent, IEnumerator attributes) : base(parent)
        {
            this.SetAttributes(attributes);
        }

        /// <summary>
        /// The copy and the original each get their own enumerator over the same attributes, at the
        /// same position, so advancing one does not move the other.
        /// </summary>
        public HtmlAttributeNode(HtmlAttributeNode other) : base(other.GetParent())
        {
            IEnumerator source = other.GetAttributes();
            List<object> items = new List<object>();
            // Reading Current throws InvalidOperationException when the source has not been
            // advanced yet, so this flag records whether it already sat on an attribute.
            bool started = true;
            try {
                items.Add(source.Current);
            }
            catch (InvalidOperationException) {
                started = false;
            }
            // This drains the source, which is why the other node must also be given a fresh
            // enumerator below. Items the source had already passed are not kept. Example: a
            // source on the second of three attributes yields [second, third].
            while (source.MoveNext()) {
                items.Add(source.Current);
            }
            IEnumerator mine = items.GetEnumerator();
            IEnumerator theirs = items.GetEnumerator();
            // One MoveNext puts both new enumerators back on the item that was current. Without a
            // started source, both stay before the first item.
            if (started) {
                mine.MoveNext();
                theirs.MoveNext();
            }
            other.SetAttributes(theirs);
            this.SetAttributes(mine);
        }

        [SpecialName]
        public override object GetUnderlyingObject()
        {
            return this.GetCurrentAttribute();
        }

        [SpecialName]
        public override XPathNodeType GetNodeType()
        {
            return XPathNodeType.Attribute;
        }

        [SpecialName]
        public override string GetName()
        {
            return (((this.GetCurrentAttribute() != null)) ? this.GetCurrentAttribute().nodeName : string.Empty);
        }

        [SpecialName]
        public override string GetValue()
        {
            return ((((this.GetCurrentAttribute() != null)) ? Convert.ToString(this.GetCurrentAttribute().nodeValue) : string.Empty));
        }

        protected IEnumerator GetAttributes()
        {
            return (this.attributes);
        }

        protected void SetAttributes(IEnumerator attributes)
        {
            this.attributes = attributes;
        }

        protected IHTMLDOMAttribute GetCurrentAttribute()
        {
            try {
                // Current throws before the first item and after the last one, so both cases read
                // as no attribute. The callers then fall back to an empty name or value.
                return (this.GetAttributes().Current as IHTMLDOMAttribute);
            }
            catch (InvalidOperationException) {
                return null;
            }
        }

        public override HtmlNode Clone()
        {
            return new HtmlAttributeNode(this);
        }

        public override HtmlNode MoveToNextAttribute()
        {
            // A successful move returns this same node, now on the next attribute, and null once
            // the attributes are used up.
            return ((((this.GetAttributes().MoveNext())) ? ((HtmlNode)(this)) : null));
        }

        public override bool IsSamePosition(HtmlNode other)
        {
            if (other is HtmlAttributeNode) {
                // The current attributes are compared by reference, so two nodes match only when
                // they are on the same attribute object.
                if (this.GetAttributes().Current == ((HtmlAttributeNode)(other)).GetAttributes().Current) {
                    return ((this.GetParent().IsSamePosition(other.GetParent())));
                }
            }
            return false;
        }

        public override void SetValue(string value)
        {
            this.GetCurrentAttribute().nodeValue = value;
        }
    }
}

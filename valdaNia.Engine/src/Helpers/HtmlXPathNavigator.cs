/*
 * Presents an MSHTML document as an XPathNavigator so XPath queries can walk the live DOM. Each
 * navigator holds a current Node, which starts at a DocumentNode for the document. Every relative
 * Move method asks that node for a neighbour and adopts it only when one is returned. Names come
 * back lowercased and atomized through a NameTable that a copy shares with the navigator it was
 * made from. Members report their name and outcome to the "HTMLXPath" trace source, and those
 * routed through ThrowNotSupported only log before carrying on.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using mshtml;
using System.Diagnostics;


namespace valdaNia.Engine.Helpers
{
    public class HtmlXPathNavigator : XPathNavigator
    {
        NameTable m_nameTable;
        Node m_node;

        public HtmlXPathNavigator(IHTMLDocument3 document)
        {
            m_nameTable = new NameTable();
            // Seeding the empty string lets NamespaceURI, Prefix and BaseURI return it from Get,
            // because Get returns null for strings that were never added.
            m_nameTable.Add(string.Empty);
            m_node = new DocumentNode(document);
        }

        /// <summary>
        /// Used by Clone: the name table is shared, so both navigators hand out the same atomized
        /// names, while the position comes from m_node.Clone().
        /// </summary>
        public HtmlXPathNavigator(HtmlXPathNavigator navigator)
        {
            m_nameTable = navigator.m_nameTable;
            m_node = navigator.m_node.Clone();
        }

        private static TraceSource Trace = new TraceSource("HTMLXPath");

        public override XmlNameTable NameTable
        {
            get
            {
                ThrowNotSupported("NameTable");
                return m_nameTable;
            }
        }

        public override XPathNavigator Clone()
        {
            ThrowNotSupported("Clone");
            return new HtmlXPathNavigator(this);
        }

        public override XPathNodeType NodeType
        {
            get
            {
                XPathNodeType result = m_node.NodeType;
                Trace.TraceInformation("NodeType ({0})", result);
                return result;
            }
        }

        public override string LocalName
        {
            get
            {
                string result = Name;
                Trace.TraceInformation("LocalName ({0})", result);
                // Add stores the name if it is new, and Get returns the table's stored instance,
                // so a node named "DIV" yields the table's single "div" string.
                m_nameTable.Add(result);
                return m_nameTable.Get(result);
            }
        }

        public override string Name
        {
            get
            {
                string result = m_node.Name;
                // A node without a name reports the empty string rather than null.
                if (result == null)
                    result = string.Empty;

                string lowerResult = result.ToLowerInvariant();
                Trace.TraceInformation("Name ({0})", lowerResult);
                return lowerResult;
            }
        }

        public override string NamespaceURI
        {
            get
            {
                ThrowNotSupported("NamespaceURI");
                return m_nameTable.Get(string.Empty);
            }
        }

        public override string Prefix
        {
            get
            {
                ThrowNotSupported("Prefix");
                return m_nameTable.Get(string.Empty);
            }
        }

        public override string BaseURI
        {
            get
            {
                ThrowNotSupported("BaseURI");
                return m_nameTable.Get(string.Empty);
            }
        }

        public override bool IsEmptyElement
        {
            get
            {
                var result = m_node.IsEmptyElement;
                Trace.TraceInformation("IsEmptyElement ({0})", result);
                return result;
            }
        }

        public override bool MoveToFirstAttribute()
        {
            return MoveTo(m_node.MoveToFirstAttribute(), "MoveToFirstAttribute");
        }

        public override bool MoveToNextAttribute()
        {
            return MoveTo(m_node.MoveToNextAttribute(), "MoveToNextAttribute");
        }

        public override bool MoveToFirstNamespace(XPathNamespaceScope namespaceScope)
        {
            ThrowNotSupported("MoveToFirstNamespace");
            return false;
        }

        public override bool MoveToNextNamespace(XPathNamespaceScope namespaceScope)
        {
            ThrowNotSupported("MoveToNextNamespace");
            return false;
        }

        public override bool MoveToNext()
        {
            return MoveTo(m_node.MoveToNext(), "MoveToNext");
        }

        public override bool MoveToPrevious()
        {
            return MoveTo(m_node.MoveToPrevious(), "MoveToPrevious");
        }

        public override bool MoveToFirstChild()
        {
            return MoveTo(m_node.MoveToFirstChild(), "MoveToFirstChild");
        }

        public override bool MoveToParent()
        {
            return MoveTo(m_node.MoveToParent(), "MoveToParent");
        }

        public override bool MoveTo(XPathNavigator other)
        {
            // Only another HtmlXPathNavigator can supply a position; any other navigator type
            // returns false and leaves this one where it is.
            bool result = other is HtmlXPathNavigator;
            if (result)
                m_node = ((HtmlXPathNavigator)other).m_node.Clone();

            Trace.TraceInformation("MoveTo ({0})", result);
            return result;
        }

        public override bool MoveToId(string id)
        {
            ThrowNotSupported("MoveToId");
            return false;
        }

        public override bool IsSamePosition(XPathNavigator other)
        {
            // A navigator of another type is never at the same position; otherwise the two nodes
            // decide the comparison.
            bool result = other is HtmlXPathNavigator && m_node.IsSamePosition(((HtmlXPathNavigator)other).m_node);
            Trace.TraceInformation("IsSamePosition ({0})", result);
            return result;
        }

        public override string Value
        {
            get
            {
                ThrowNotSupported("Value");
                return m_node.Value;
            }
        }

        public override void SetValue(string value)
        {
            ThrowNotSupported("SetValue");
            m_node.SetValue(value);
        }

        public override object UnderlyingObject
        {
            get
            {
                ThrowNotSupported("UnderlyingObject");
                return m_node.UnderlyingObject;
            }
        }

        /// <summary>
        /// Records the member name on the trace source and returns without throwing, so the calling
        /// member then goes on to return its value or perform its action.
        /// </summary>
        private void ThrowNotSupported(string methodName)
        {
            Trace.TraceInformation(methodName);
        }

        /// <summary>
        /// Shared by all the relative Move methods: a null node means there is no such neighbour,
        /// so the current node stays and false is returned; otherwise the new node becomes current.
        /// The method name and result are traced either way.
        /// </summary>
        private bool MoveTo(Node node, string methodname)
        {
            var ret = node != null;

            if (ret)
            {
                this.m_node = node;
            }
            Trace.TraceInformation("{0} ({1})", methodname, ret);

            return ret;
        }
    }
}

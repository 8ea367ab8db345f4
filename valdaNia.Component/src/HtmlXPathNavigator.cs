/*
 * Lets XPath run over an MSHTML document by implementing XPathNavigator on top of NodeBase
 * objects. The navigator's position is a single NodeBase in current, which starts at a
 * DocumentRootNavigator for the document. Each MoveTo* method asks that node for a neighbour and
 * moves only when one comes back. Names are lower-cased and atomized in a name table that is
 * shared with every clone, while each clone holds its own copy of the node. Namespace, prefix and
 * base URI always come back as the atomized empty string.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using mshtml;

public sealed class HtmlXPathNavigator : XPathNavigator
{
    /// <summary>
    /// Shared by reference with every navigator cloned from this one, so atomized names from any of
    /// them are the same string instances.
    /// </summary>
    private NameTable nametable;
    /// <summary>
    /// Replaced only when a move finds a node, so a failed move leaves the navigator where it was.
    /// </summary>
    private NodeBase current;

    public HtmlXPathNavigator(IHTMLDocument3 doc)
    {
        this.nametable = new NameTable();
        // Seeded so that the NamespaceURI, Prefix and BaseURI getters, which use Get rather than
        // Add, find the empty string; XmlNameTable.Get returns null for a string it has never
        // seen.
        this.nametable.Add(string.Empty);
        this.current = new DocumentRootNavigator(doc);
    }

    public HtmlXPathNavigator(HtmlXPathNavigator other)
    {
        this.nametable = other.nametable;
        // The node is cloned so that moving either navigator afterwards does not move the other,
        // while the name table stays shared.
        this.current = other.current.Clone();
    }

    public override XmlNameTable NameTable
    {
        get
        {
            this.ThrowOnTextNode(StringTable.Get(-1313119127));
            return this.nametable;
        }
    }

    public override XPathNavigator Clone()
    {
        this.ThrowOnTextNode(StringTable.Get(-1313119111));
        return new HtmlXPathNavigator(this);
    }

    public override XPathNodeType NodeType
    {
        get
        {
            XPathNodeType type = this.current.GetNodeType();
            return type;
        }
    }

    public override string LocalName
    {
        get
        {
            // Goes through Name, so the local name is also lower-cased; Add stores it if new, and
            // Get then returns that same atomized instance, e.g. a node reporting "TD" yields the
            // table's "td".
            string str = this.Name;
            this.nametable.Add(str);
            string str2 = this.nametable.Get(str);
            return str2;
        }
    }

    public override string Name
    {
        get
        {
            // A null name from the node becomes empty, and lower-casing means XPath tests must use
            // lower-case names: //td matches a node reporting "TD", but //TD does not.
            string str = (this.current.LocalName() ?? string.Empty).ToLowerInvariant();
            return str;
        }
    }

    public override string NamespaceURI
    {
        get
        {
            this.ThrowOnTextNode(StringTable.Get(-1313119155));
            // No namespaces are exposed, so every node reports the atomized empty namespace.
            return this.nametable.Get(string.Empty);
        }
    }

    public override string Prefix
    {
        get
        {
            this.ThrowOnTextNode(StringTable.Get(-1313119144));
            return this.nametable.Get(string.Empty);
        }
    }

    public override string BaseURI
    {
        get
        {
            this.ThrowOnTextNode(StringTable.Get(-1313119187));
            return this.nametable.Get(string.Empty);
        }
    }

    public override bool IsEmptyElement
    {
        get
        {
            bool flag = this.current.HasChildren();
            return flag;
        }
    }

    public override bool MoveToFirstAttribute()
    {
        bool flag;
        try
        {
            // An ArgumentException from the node layer is reported as a failed move instead of
            // escaping to the XPath engine; the sibling, child and parent moves below follow the
            // same pattern.
            flag = this.MoveTo(this.current.FirstAttribute(), StringTable.Get(-1313119169));
        }
        catch (ArgumentException)
        {
            flag = false;
        }
        return flag;
    }

    public override bool MoveToNextAttribute()
    {
        bool flag;
        try
        {
            flag = this.MoveTo(this.current.FirstNamespace(), StringTable.Get(-1313119230));
        }
        catch (ArgumentException)
        {
            flag = false;
        }
        return flag;
    }

    public override bool MoveToFirstNamespace(XPathNamespaceScope scope)
    {
        this.ThrowOnTextNode(StringTable.Get(-1313118232));
        // Namespace nodes are never exposed, so there is nothing to move to.
        return false;
    }

    public override bool MoveToNextNamespace(XPathNamespaceScope scope)
    {
        this.ThrowOnTextNode(StringTable.Get(-1313118257));
        return false;
    }

    public override bool MoveToNext()
    {
        bool flag;
        try
        {
            flag = this.MoveTo(this.current.NextSibling(), StringTable.Get(-1313118251));
        }
        catch (ArgumentException)
        {
            flag = false;
        }
        return flag;
    }

    public override bool MoveToPrevious()
    {
        bool flag;
        try
        {
            flag = this.MoveTo(this.current.PreviousSibling(), StringTable.Get(-1313118302));
        }
        catch (ArgumentException)
        {
            flag = false;
        }
        return flag;
    }

    public override bool MoveToFirstChild()
    {
        bool flag;
        try
        {
            flag = this.MoveTo(this.current.FirstChild(), StringTable.Get(-1313118321));
        }
        catch (ArgumentException)
        {
            flag = false;
        }
        return flag;
    }

    public override bool MoveToParent()
    {
        bool flag;
        try
        {
            flag = this.MoveTo(this.current.ParentNode(), StringTable.Get(-1313118314));
        }
        catch (ArgumentException)
        {
            flag = false;
        }
        return flag;
    }

    public override bool MoveTo(XPathNavigator other)
    {
        bool x = other is HtmlXPathNavigator;
        if (x)
        {
            try
            {
                // The other navigator's node is cloned rather than shared, so the two stay
                // independent after this call.
                this.current = ((HtmlXPathNavigator)other).current.Clone();
            }
            catch (ArgumentException)
            {
            }
        }
        return x;
    }

    public override bool MoveToId(string id)
    {
        // No ID lookup is supported, so id() axes find nothing.
        return false;
    }

    public override bool IsSamePosition(XPathNavigator other)
    {
        bool flag;
        try
        {
            // A navigator of any other type is never at the same position; otherwise the
            // comparison is left to the nodes.
            flag = (other is HtmlXPathNavigator) && this.current.IsSamePosition(((HtmlXPathNavigator)other).current);
        }
        catch (ArgumentException)
        {
            flag = false;
        }
        return flag;
    }

    public override string Value
    {
        get
        {
            this.ThrowOnTextNode(StringTable.Get(-1313118363));
            // Read straight from the node on every call, without caching.
            return this.current.Value();
        }
    }

    public override void SetValue(string value)
    {
        this.ThrowOnTextNode(StringTable.Get(-1313118343));
        // The write goes straight to the underlying node.
        this.current.SetValue(value);
    }

    public override object UnderlyingObject
    {
        get
        {
            this.ThrowOnTextNode(StringTable.Get(-1313118392));
            // Exposes whatever the node wraps, so callers can reach the underlying document object
            // behind the current position.
            return this.current.Current();
        }
    }

    private void ThrowOnTextNode(string concernedMethodName)
    {
    }

    private bool MoveTo(NodeBase newNode, string concernedMethodName)
    {
        // A null node means the requested neighbour does not exist, and the caller gets false.
        bool flag = newNode != null;
        if (flag)
        {
            this.current = newNode;
        }
        return flag;
    }
}

/*
 * Wraps a text node of an HTML DOM for a navigator, keeping the sibling collection and its
 * position in it. Sibling moves change the stored index on this object: a text item is reused in
 * place, while an element item comes back as a new HtmlElementNavigator. Clone copies the node,
 * collection and index, so one copy can move without moving the other. Value reads and writes the
 * node's data directly.
 */
using System.Xml.XPath;
using mshtml;

sealed class DomTextNode : NodeBase
{
    IHTMLDOMTextNode textNode;
    IHTMLDOMChildrenCollection siblings;
    int index;

    /// <summary>
    /// .ctor
    /// </summary>
    /// <param name="owner">owner</param>
    /// <param name="node"></param>
    /// <param name="collection"></param>
    /// <param name="index"></param>
    public DomTextNode(NodeBase owner, IHTMLDOMTextNode node, IHTMLDOMChildrenCollection collection, int index) : base(owner)
    {
        this.SetTextNode(node);
        this.SetIndex(index);
        this.SetSiblings(collection);
    }

    /// <summary>
    /// .ctor
    /// </summary>
    /// <param name="node"></param>
    DomTextNode(DomTextNode node) : base(node.Parent())
    {
        this.SetTextNode(node.GetTextNode());
        this.SetIndex(node.GetIndex());
        this.SetSiblings(node.GetSiblings());
    }

    public override object Current()
    {
        return this.GetTextNode();
    }

    protected IHTMLDOMTextNode GetTextNode()
    {
        return this.textNode;
    }

    protected void SetTextNode(IHTMLDOMTextNode value)
    {
        this.textNode = value;
    }

    protected IHTMLDOMChildrenCollection GetSiblings()
    {
        return this.siblings;
    }

    protected void SetSiblings(IHTMLDOMChildrenCollection value)
    {
        this.siblings = value;
    }

    protected int GetIndex()
    {
        return this.index;
    }

    protected void SetIndex(int value)
    {
        this.index = value;
    }

    public override NodeBase Clone()
    {
        return new DomTextNode(this);
    }

    public override XPathNodeType NodeType()
    {
        return XPathNodeType.Text;
    }

    /// <summary>
    /// Moves this navigator in place. For example, with 3 siblings and index 1 it moves to index 2;
    /// at index 2 it returns null without moving. No collection means no siblings.
    /// </summary>
    public override NodeBase NextSibling()
    {
        if ((object)this.GetSiblings() == (object)null)
            return null;

        // check if last
        if (this.GetIndex() == this.GetSiblings().length - 1)
            return null; // last

        // next index
        this.SetIndex(this.GetIndex() + 1);
        return this.GetNode();
    }

    /// <summary>
    /// Mirror of NextSibling: index 0 returns null, otherwise the index drops by one before the
    /// item is fetched.
    /// </summary>
    public override NodeBase PreviousSibling()
    {
        if ((object)this.GetSiblings() == (object)null)
            return null;

        // check if first
        if (this.GetIndex() == 0)
            return null; // first

        // prev index
        this.SetIndex(this.GetIndex() - 1);
        return this.GetNode();
    }

    /// <summary>
    /// Two text nodes match when their indexes agree and their parents are at the same position.
    /// The text itself is not compared.
    /// </summary>
    public override bool IsSamePosition(NodeBase other)
    {
        if (!(other is DomTextNode))
            return false;

        // compare indexes
        if (this.GetIndex() != ((DomTextNode)other).GetIndex()) // not equal
            return false;

        // check owner node
        return this.Parent().IsSamePosition(other.Parent());
    }

    public override string Value()
    {
        return this.GetTextNode().data;
    }

    public override void SetValue(string value)
    {
        this.GetTextNode().data = value;
    }

    NodeBase GetNode()
    {
        // Element items become a separate HtmlElementNavigator with the same parent, collection
        // and index. Text items replace the wrapped node, and this object is returned.
        var node = this.GetSiblings().item(this.GetIndex());

        if (node is IHTMLElement)
        {
            var element = (IHTMLElement)node;
            return new HtmlElementNavigator(this.Parent(), element, this.GetSiblings(), this.GetIndex());
        }
        else
        {
            this.SetTextNode((IHTMLDOMTextNode)node);

            // A null item yields null instead of a navigator.
            if ((object)this.GetTextNode() == null)
                return null;

            return this;
        }
    }
}

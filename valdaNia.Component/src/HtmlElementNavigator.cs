/*
 * Adapts an MSHTML element to the NodeBase tree so XPath-style queries can walk the page DOM. Each
 * navigator holds its element, the child list it was found in and its index there. A sibling move
 * changes that index on the navigator itself. For an element it also swaps the wrapped element and
 * returns the same object, while a text item comes back as a separate DomTextNode. FirstChild
 * opens a new navigator over the element's own children.
 */
using System;
using System.Collections;
using System.Xml.XPath;
using mshtml;

internal sealed partial class HtmlElementNavigator : NodeBase
{
	private IHTMLElement element;

	/// <summary>
	/// The child list this element was reached through. While it is null, sibling moves return
	/// null.
	/// </summary>
	private IHTMLDOMChildrenCollection children;

	private int index;

	public override object Current()
	{
		return this.Element();
	}

	protected IHTMLElement Element()
	{
		return this.element;
	}

	protected void SetElement(IHTMLElement value)
	{
		this.element = value;
	}

	protected IHTMLDOMChildrenCollection Children()
	{
		return this.children;
	}

	protected void SetChildren(IHTMLDOMChildrenCollection value)
	{
		this.children = value;
	}

	protected int Index()
	{
		return this.index;
	}

	protected void SetIndex(int value)
	{
		this.index = value;
	}

	/// <summary>
	/// Sibling moves change the navigator they are called on, so a caller that must keep its place
	/// moves a clone.
	/// </summary>
	public override NodeBase Clone()
	{
		return new HtmlElementNavigator(this);
	}

	public override XPathNodeType NodeType()
	{
		return XPathNodeType.Element;
	}

	public override string LocalName()
	{
		if (this.Element() == null)
		{
			return string.Empty;
		}

		return this.Element().tagName;
	}

	public override bool HasChildren()
	{
		return ((IHTMLDOMChildrenCollection) ((IHTMLDOMNode) this.Element()).childNodes).length == 0;
	}

	public override NodeBase FirstAttribute()
	{
		// Null when there is no attribute collection or it is empty. The enumerator is passed on
		// already positioned on the first attribute.
		IHTMLDOMNode node = (IHTMLDOMNode) this.Element();
		IHTMLAttributeCollection attributes = (IHTMLAttributeCollection) node.attributes;
		if (attributes != null)
		{
			IEnumerator enumerator = attributes.GetEnumerator();
			if (enumerator.MoveNext())
			{
				return new AttributeNavigator(this, enumerator);
			}
		}

		return null;
	}

	public override NodeBase NextSibling()
	{
		if (this.Children() == null)
		{
			return null;
		}

		// Stops at the last item: with 3 children and index 2, the test 2 >= 2 returns null and
		// leaves the index unchanged.
		if (this.Index() >= this.Children().length - 1)
		{
			return null;
		}

		this.SetIndex(this.Index() + 1);
		return this.ResolveCurrent();
	}

	public override NodeBase PreviousSibling()
	{
		if (this.Children() == null)
		{
			return null;
		}

		if (this.Index() == 0)
		{
			return null;
		}

		this.SetIndex(this.Index() - 1);
		return this.ResolveCurrent();
	}

	public override NodeBase FirstChild()
	{
		if (this.Element() == null)
		{
			return null;
		}

		// The new navigator keeps this list and the found index, so its later sibling moves walk
		// the same list.
		IHTMLDOMChildrenCollection childNodes = (IHTMLDOMChildrenCollection) ((IHTMLDOMNode) this.Element()).childNodes;
		for (int i = 0; i < childNodes.length; i++)
		{
			object first = childNodes.item(i);
			// The first child that is an element or a text node is used; other node types are
			// skipped.
			if (first is IHTMLElement)
			{
				return new HtmlElementNavigator(this, (IHTMLElement) first, childNodes, i);
			}

			IHTMLDOMTextNode textNode = first as IHTMLDOMTextNode;
			if (textNode != null)
			{
				return new DomTextNode(this, textNode, childNodes, i);
			}
		}

		return null;
	}

	public override bool IsSamePosition(NodeBase other)
	{
		// Equal only for two element navigators at the same index whose parents also compare
		// equal, checked up the Parent chain.
		if (!(other is HtmlElementNavigator))
		{
			return false;
		}

		if (this.Index() != ((HtmlElementNavigator) other).Index())
		{
			return false;
		}

		return this.Parent().IsSamePosition(other.Parent());
	}

	/// <summary>
	/// Null for an index outside the list, for an item that is neither element nor text, or when
	/// the lookup throws ArgumentException; a text item
	/// comes back as a new DomTextNode sharing this list and index.
	/// </summary>
	private NodeBase ResolveCurrent()
	{
		if (this.Index() < 0 || this.Index() >= this.Children().length)
		{
			return null;
		}

		NodeBase result;
		try
		{
			object item = this.Children().item(this.Index());
			if (item is IHTMLElement)
			{
				this.SetElement((IHTMLElement) item);
				result = this;
			}
			else
			{
				IHTMLDOMTextNode textNode = item as IHTMLDOMTextNode;
				result = textNode == null ? null : new DomTextNode(this.Parent(), textNode, this.Children(), this.Index());
			}
		}
		catch (ArgumentException)
		{
			result = null;
		}

		return result;
	}
}

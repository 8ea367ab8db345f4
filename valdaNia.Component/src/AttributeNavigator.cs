/*
 * Presents the attributes of an HTML element, read through a shared enumerator, as attribute nodes
 * to the navigator base. The enumerator's current item is the navigator's position: FirstNamespace
 * advances it, and name, value, equality and writes all read that same item.
 */
using System;

internal sealed partial class AttributeNavigator : NodeBase
{
	private System.Collections.IEnumerator enumerator;
	public override object Current()
	{
		return this.CurrentAttribute();
	}

	public override System.Xml.XPath.XPathNodeType __nbbac67ee1d6c024b7cefa849()
	{
		return System.Xml.XPath.XPathNodeType.Attribute;
	}

	public override string LocalName()
	{
		if (this.CurrentAttribute() == null)
		{
			return string.Empty;
		}
		return this.CurrentAttribute().nodeName;
	}

	public override string Value()
	{
		if (this.CurrentAttribute() == null)
		{
			return string.Empty;
		}
		// A null nodeValue converts to an empty string.
		return Convert.ToString(this.CurrentAttribute().nodeValue);
	}

	protected System.Collections.IEnumerator GetEnumerator()
	{
		return this.enumerator;
	}

	protected void SetEnumerator(System.Collections.IEnumerator value)
	{
		this.enumerator = value;
	}

	/// <summary>
	/// Before the first MoveNext, or past the end, Current throws. That case is mapped to null, so
	/// LocalName and Value then give empty strings.
	/// </summary>
	protected mshtml.IHTMLDOMAttribute CurrentAttribute()
	{
		mshtml.IHTMLDOMAttribute result;
		try
		{
			result = (this.GetEnumerator().Current as mshtml.IHTMLDOMAttribute);
		}
		catch (InvalidOperationException)
		{
			result = null;
		}
		return result;
	}

	public override NodeBase __nf64a90bbcafd6ae55d1cece9()
	{
		return new AttributeNavigator(this);
	}

	public override NodeBase FirstNamespace()
	{
		if (this.GetEnumerator().MoveNext())
		{
			return this;
		}
		return null;
	}

	public override bool __n83c14ab6f924cda4aece4028(NodeBase nav)
	{
		return nav is AttributeNavigator && this.GetEnumerator().Current == ((AttributeNavigator)nav).GetEnumerator().Current && this.Parent().__n83c14ab6f924cda4aece4028(nav.Parent());
	}

	public override void __n6186f5544e6caf31acab4532(string value)
	{
		this.CurrentAttribute().nodeValue = value;
	}
}

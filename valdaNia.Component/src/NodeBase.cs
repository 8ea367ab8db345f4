/*
 * Abstract base for navigable nodes. Subclasses must supply node type, current object, cloning and
 * position comparison. The virtual members default to an empty name, no children, attributes,
 * namespaces or siblings, a null value and a setter that does nothing.
 */
using System.Xml.XPath;

internal abstract class NodeBase
{
	private NodeBase parent;

	public abstract XPathNodeType NodeType();

	public abstract object Current();

	public abstract NodeBase Clone();

	public abstract bool IsSamePosition(NodeBase other);

	public NodeBase Parent()
	{
		return this.parent;
	}

	private void SetParent(NodeBase value)
	{
		this.parent = value;
	}

	public virtual string LocalName()
	{
		return string.Empty;
	}

	public virtual bool HasChildren()
	{
		return false;
	}

	public virtual NodeBase FirstAttribute()
	{
		return null;
	}

	public virtual NodeBase FirstNamespace()
	{
		return null;
	}

	public virtual NodeBase NextSibling()
	{
		return null;
	}

	public virtual NodeBase PreviousSibling()
	{
		return null;
	}

	public virtual NodeBase FirstChild()
	{
		return null;
	}

	public NodeBase ParentNode()
	{
		return this.Parent();
	}

	public virtual string Value()
	{
		return null;
	}

	public virtual void SetValue(string value)
	{
	}
}

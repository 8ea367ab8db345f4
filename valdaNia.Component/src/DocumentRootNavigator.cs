internal sealed partial class DocumentRootNavigator : NodeBase
{
	/// <summary>
	/// The wrapped document is the navigator's only state. Current returns it, FirstChild starts at
	/// its documentElement, and two root navigators are equal only when they hold the same document
	/// reference.
	/// </summary>
	private mshtml.IHTMLDocument3 document;
	public override object Current()
	{
		return this.GetDocument();
	}

	protected mshtml.IHTMLDocument3 GetDocument()
	{
		return this.document;
	}

	protected void SetDocument(mshtml.IHTMLDocument3 value)
	{
		this.document = value;
	}

	public override NodeBase __nf64a90bbcafd6ae55d1cece9()
	{
		return new DocumentRootNavigator(this);
	}

	public override System.Xml.XPath.XPathNodeType __nbbac67ee1d6c024b7cefa849()
	{
		return System.Xml.XPath.XPathNodeType.Root;
	}

	/// <summary>
	/// Each call creates a fresh child navigator.
	/// </summary>
	public override NodeBase FirstChild()
	{
		return new HtmlElementNavigator(this, this.GetDocument().documentElement, null, 0);
	}

	public override bool __n83c14ab6f924cda4aece4028(NodeBase nav)
	{
		return nav is DocumentRootNavigator && this.GetDocument() == ((DocumentRootNavigator)nav).GetDocument();
	}
}

/*
 * Event data carrying one HTML element, which only this class can set.
 */
using System;
using mshtml;

public sealed class ElementEventArgs : EventArgs
{
	private IHTMLElement element;

	public IHTMLElement Element()
	{
		return this.element;
	}

	private void SetElement(IHTMLElement value)
	{
		this.element = value;
	}
}

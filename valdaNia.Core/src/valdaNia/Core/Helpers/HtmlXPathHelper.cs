using mshtml;
using System;

namespace valdaNia.Core.Helpers
{
	public class HtmlXPathHelper
	{
		/// <summary>
		/// Returns a string containing descending tag names and their ordinal indexes
		/// </summary>
		public static string GetXPathToElement(IHTMLElement element)
		{
			// A null element and a parentless root each give a fixed string. The root case ends
			// the recursion.
			if (element == null)
				return (k.jt(271740160));
			if (element.parentElement == null)
				return (k.jt(271740171));
			// The path is built from the root down. Each step adds the lowercase tag and the
			// element's 1-based position among same-tag children of its parent.
			return (string.Format(k.jt(271740275), GetXPathToElement(element.parentElement), element.tagName.ToLowerInvariant(), GetElementPosition(element)));
		}

		/// <summary>
		/// Returns a string containing descending tag names and their ordinal indexes
		/// </summary>
		public static string GetXPathToNode(IHTMLDOMNode node)
		{
			if (node.parentNode == null)
				return (string.Empty);
			if (node.nodeName == (k.jt(271740260)))
				return (string.Empty);
			// Recursion stops at a parentless node or one with that nodeName. This cast throws for
			// a node that is not an element.
			return (string.Format(k.jt(271740275), GetXPathToNode(node.parentNode), ((IHTMLElement)node).tagName.ToLowerInvariant(), GetNodePosition(node)));
		}

		/// <summary>
		/// Counts earlier siblings with the same nodeName, so the third p among its siblings is 3.
		/// </summary>
		public static int GetNodePosition(IHTMLDOMNode child)
		{
			int position = 1;
			for (IHTMLDOMNode sibling = child.previousSibling;
				sibling != null;
				sibling = sibling.previousSibling)
			{
				if (sibling.nodeName == child.nodeName)
				{
					position++;
				}
			}
			return (position);
		}

		private static int GetElementPosition(IHTMLElement element)
		{
			IHTMLElement2 parent = (IHTMLElement2)element.parentElement;
			// This returns all descendants with the tag, so nested ones are skipped by the parent
			// check below.
			IHTMLElementCollection collection = parent.getElementsByTagName(element.tagName);

			int position = 1;
			for (int i = 0; i < collection.length; ++i)
			{
				IHTMLElement child = (collection.item(i, 0) as IHTMLElement);

				// Skip elements whose parent node is NOT the target parent node
				if (child != null && ((object)child.parentElement != (object)parent))
					continue;

				if (child == element)
					return (position);

				position++;
			}

			throw new InvalidOperationException(k.jt(271740244));
		}
	}
}

/*
 * Builds XPath-like location strings for MSHTML elements or DOM nodes by recursing up to the root.
 * Each level adds a lower-case tag name and a 1-based position among same-named siblings, using
 * the same format string.
 */
using System;
using mshtml;

internal sealed class XPathBuilder
{
    public static string BuildElementXPath(IHTMLElement element)
    {
        if (element == null)
        {
            // A null element and a parentless element return fixed strings; for a parentless
            // element, this ends the recursion.
            return StringTable.Get(-1313119000);
        }
        if (element.parentElement == null)
        {
            return StringTable.Get(-1313119007);
        }
        string format = StringTable.Get(-1313118983);
        return string.Format(format, BuildElementXPath(element.parentElement), element.tagName.ToLowerInvariant(), GetElementIndex(element));
    }

    public static string BuildNodeXPath(IHTMLDOMNode node)
    {
        if (node.parentNode == null)
        {
            return string.Empty;
        }
        // Both a parentless node and a node with this name end the path with an empty prefix.
        // Every other node must be an IHTMLElement for the cast to work.
        if (node.nodeName == StringTable.Get(-1313119036))
        {
            return string.Empty;
        }
        string format = StringTable.Get(-1313118983);
        return string.Format(format, BuildNodeXPath(node.parentNode), ((IHTMLElement)node).tagName.ToLowerInvariant(), GetNodeIndex(node));
    }

    private static int GetNodeIndex(IHTMLDOMNode node)
    {
        int index = 1;
        // Counts earlier siblings with the same node name, so the third li among its siblings
        // gives 3.
        for (IHTMLDOMNode sibling = node.previousSibling; sibling != null; sibling = sibling.previousSibling)
        {
            if (sibling.nodeName == node.nodeName)
            {
                index++;
            }
        }
        return index;
    }

    /// <summary>
    /// Searches the parent's descendants with the same tag but counts only its direct children (and
    /// null items), then returns the element's 1-based position. If the element is not found, it
    /// throws.
    /// </summary>
    private static int GetElementIndex(IHTMLElement element)
    {
        IHTMLElement2 parent = (IHTMLElement2)element.parentElement;
        IHTMLElementCollection elements = parent.getElementsByTagName(element.tagName);
        int index = 1;
        for (int i = 0; i < elements.length; i++)
        {
            IHTMLElement candidate = elements.item(i, 0) as IHTMLElement;
            if (candidate == null || candidate.parentElement == parent)
            {
                if (candidate == element)
                {
                    return index;
                }
                index++;
            }
        }
        throw new InvalidOperationException(StringTable.Get(-1313119020));
    }
}

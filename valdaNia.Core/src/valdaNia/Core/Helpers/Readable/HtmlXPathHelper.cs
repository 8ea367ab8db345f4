using System;
using System.Xml.XPath;
using mshtml;

namespace valdaNia.Core.Helpers
{
    public class HtmlXPathHelper
    {
        /// <summary>
        /// Gets xpath to node of a specified html element
        /// </summary>
        /// <param name="element">An html element</param>
        /// <returns>XPath to the element as a string</returns>
        /// <remarks>Doesn't return the xpath to elements that aren't in the html document</remarks>
        public static string GetXPathToElement ( IHTMLElement element )
        {
            // A null element yields the root path.
            if ( element == null )
                return "/";

            // An element with no parent is treated as the root and always maps to "/html",
            // whatever its tag.
            if ( element.parentElement == null )
                return "/html";

            // Builds a path such as "/html/body[1]/div[2]" by recursing to the root and adding
            // lowercase tag names with 1-based positions among siblings.
            return string.Format ( "{0}/{1}[{2}]", GetXPathToElement ( element.parentElement ), element.tagName.ToLowerInvariant(), GetPositionInParent(element) );
        }
        /// <summary>
        /// Gets xpath to node of a specified html node
        /// </summary>
        /// <param name="node">An html node</param>
        /// <returns>XPath to the node as a string</returns>
        /// <remarks>Doesn't return the xpath to nodes that aren't in the html document</remarks>
        public static string GetXPathToNode( IHTMLDOMNode node)
        {
            // A detached node, or the document itself, adds nothing, so the path starts at the
            // first real element below the document.
            if(node.parentNode == null)
                 return string.Empty;

            if ( node.nodeName == "#document" )
                return string.Empty;

            // Casts every non-document node to IHTMLElement, so this must only be called on
            // element nodes.
            return string.Format ( "{0}/{1}[{2}]", GetXPathToNode ( node.parentNode ), ((IHTMLElement)node).tagName.ToLowerInvariant(), GetNodePositionInParent ( node ) );
            
        }
        private static int GetNodePositionInParent(IHTMLDOMNode el)
        {
            // Counts earlier siblings with the same nodeName, giving a 1-based position; the first
            // such node gets 1.
            int counter = 1;
            IHTMLDOMNode sibling = el.previousSibling;
            while(sibling != null)
            {
                
                if (el.nodeName == sibling.nodeName)
                    counter++;
                sibling = sibling.previousSibling;
            }

            return counter;
        }
        private static int GetPositionInParent ( IHTMLElement e )
        {
            IHTMLElement2 parent = e.parentElement as IHTMLElement2;
            // getElementsByTagName returns all descendants with the tag, so the loop below counts
            // only direct children of the parent.
            IHTMLElementCollection collection = parent.getElementsByTagName ( e.tagName );
            for ( int i = 0, cpt = 1; i < collection.length; i++ )
            {
                IHTMLElement element = collection.item ( i, 0 ) as IHTMLElement;
                // Null items still advance the counter.
                if ( element == null || element.parentElement == parent )
                {
                    if ( element == e )
                        return cpt;
                    ++cpt;
                }
            }
            // Reached only when the element is not a direct child carrying its own tag name under
            // its parent.
            throw new InvalidOperationException ( "Element Should already be in the list of its parent's children" );
        }
    }
}

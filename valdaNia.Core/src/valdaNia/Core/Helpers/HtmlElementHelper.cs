using System;
using System.Drawing;
using System.Linq;
using SHDocVw;
using valdaNia.Core.Logic;
using System.Xml.XPath;
using mshtml;
using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Element helpers of the TAG and EVENT commands: attributes, the parent form, coordinates,
    /// firing DOM events, highlighting, and finding an element by XPath or CSS selector. The
    /// attribute, form and coordinate parts are the older engine's HtmlDocumentHelper members.
    /// </summary>
    public static class HtmlElementHelper
    {
        /// <summary>
        /// SET !USE_ATTRIBUTE_NODE: read attributes from their attribute node (the value written in
        /// the page) rather than from the element's property.
        /// </summary>
        public static bool PreferAttributeNode { get; set; }

        /// <summary>
        /// The value of an attribute ("style" gives the CSS text); empty when there is none.
        /// </summary>
        public static string GetAttribute(IHTMLElement element, string attrName)
        {
            if (element == null || string.IsNullOrEmpty(attrName))
                return string.Empty;
            // For this pseudo-name the element's inline background colour is returned when non-empty.
            if (attrName.EqualsNoCase("style.backgroundColor"))
            {
                var backgroundColor = element.style.backgroundColor as string;
                if (!string.IsNullOrEmpty(backgroundColor))
                    return backgroundColor;
            }
            // The style attribute is read as CSS text because its attribute node does not hold that
            // text as a string.
            if (attrName.EqualsNoCase("style"))
                return element.style.cssText ?? string.Empty;
            var element4 = element as IHTMLElement4;
            if (PreferAttributeNode && element4 != null)
            {
                var attr = element4.getAttributeNode(attrName);
                if (attr == null)
                    return string.Empty;
                // Non-string node values come back as an empty string rather than converted.
                return attr.nodeValue as string ?? string.Empty;
            }
            var value = element.getAttribute(attrName, 0);
            return value == null || value is DBNull ? string.Empty : Convert.ToString(value);
        }

        /// <summary>
        /// The form that contains the element, or null.
        /// </summary>
        public static IHTMLFormElement GetParentForm(IHTMLElement element)
        {
            while (element != null)
            {
                if (element is IHTMLFormElement)
                    return (IHTMLFormElement)element;
                element = element.parentElement;
            }
            return null;
        }

        /// <summary>
        /// The element's centre (or, with center false, its top left corner) in the coordinates of
        /// the frame that holds it.
        /// </summary>
        public static Point GetCoordinatesRelativeToFrame(this IHTMLElement element, bool center)
        {
            var rect = ((IHTMLElement2)element).getBoundingClientRect();
            return center
                ? new Point((rect.left + rect.right) / 2, (rect.top + rect.bottom) / 2)
                : new Point(rect.left, rect.top);
        }

        /// <summary>
        /// As GetCoordinatesRelativeToFrame, moved by the offsets of the frames around the element,
        /// so the point is in the coordinates of the browser's top page.
        /// </summary>
        public static Point GetElementCoordinates(this IHTMLElement element, bool center)
        {
            var result = element.GetCoordinatesRelativeToFrame(center);
            var top = (MacroManager.Instance.WebBrowser as IWebBrowser2)?.GetDocument();
            var document = element.document as IHTMLDocument2;
            // Each step finds the frame showing the current document and adds its position in the
            // document around it, until the top page is reached.
            while (top != null && document != null && !ComUtils.ReferenceEquals(document, top))
            {
                var frame = top.GetFrames(false, false)
                    .FirstOrDefault(f => ComUtils.ReferenceEquals(IEUtils.GetDocument(f), document)) as IHTMLElement;
                if (frame == null)
                    break;
                var frameRect = ((IHTMLElement2)frame).getBoundingClientRect();
                result.Offset(frameRect.left, frameRect.top);
                document = frame.document as IHTMLDocument2;
            }
            return result;
        }

        /// <summary>
        /// Fires a DOM event ("onchange" or "change") at the element; the browser makes the event
        /// object. (withEventObject asks for a prepared event object; the browser interop used here
        /// declares no createEventObject, so both forms fire the browser's own.)
        /// </summary>
        public static bool FireEvent(IHTMLElement element, string eventName, bool withEventObject)
        {
            if (element == null || string.IsNullOrEmpty(eventName))
                return false;
            if (!eventName.StartsWith("on", StringComparison.OrdinalIgnoreCase))
                eventName = "on" + eventName;
            object eventObject = Type.Missing;
            return ((IHTMLElement3)element).FireEvent(eventName.ToLowerInvariant(), ref eventObject);
        }

        public static void FireEvents(IHTMLElement element, string[] eventNames)
        {
            foreach (var eventName in eventNames)
                FireEvent(element, eventName, false);
        }

        /// <summary>
        /// Fires a mouse event (type such as "MouseDown" or "click") at the element. The point,
        /// modifiers and button describe the recorded event; they would go into a prepared event
        /// object, which the interop here cannot make, so the browser fills the event object.
        /// </summary>
        public static bool FireMouseEvent(this IHTMLElement element, string type, Point point, EventModifierKeys modifiers, ushort button)
        {
            return FireEvent(element, type, true);
        }

        /// <summary>
        /// Draws a border of the given colour around the element so the user sees what was found.
        /// </summary>
        public static void HighlightElement(this IHTMLElement element, string color)
        {
            if (element?.style == null)
                return;
            element.style.border = "2px solid " + color;
        }

        /// <summary>
        /// The first element the XPath selects in the window's document, or null.
        /// </summary>
        public static IHTMLElement GetElementByXPath(this IHTMLWindow2 window, string xpath)
        {
            var document = window?.document as IHTMLDocument3;
            if (document == null)
                return null;
            XPathNavigator node = new HtmlXPathNavigator(document).SelectSingleNode(xpath);
            return node?.UnderlyingObject as IHTMLElement;
        }

        /// <summary>
        /// The first element the CSS selector matches in the window's document, or null.
        /// </summary>
        public static IHTMLElement GetElementBySelector(this IHTMLWindow2 window, string selector)
        {
            var document = window?.document as IDocumentSelector;
            return document?.querySelector(selector);
        }
    }
}

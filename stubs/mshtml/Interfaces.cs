// Stand-in for the browser's mshtml COM interop (Microsoft.mshtml): the DOM interfaces the project's code
// uses and 004's src/mshtml copies lack, with the members it calls. The stand-in DOM in this folder
// (HtmlDom.cs) implements them; nothing here talks to a real browser.
using System.Collections;

namespace mshtml
{
    public partial interface IHTMLImgElement
    {
        int width { get; set; }

        int height { get; set; }
    }

    public partial interface IHTMLInputElement
    {
        string value { get; set; }
    }

    public partial interface IHTMLStyle
    {
        object backgroundColor { get; set; }
    }

    public partial interface IHTMLWindow2
    {
        void alert(string message = "");

        object prompt(string message = "", object defstr = null);
    }

    public interface IHTMLElement
    {
        void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1);

        object getAttribute(string strAttributeName, int lFlags = 0);

        bool removeAttribute(string strAttributeName, int lFlags = 1);

        string tagName { get; }

        IHTMLElement parentElement { get; }

        IHTMLStyle style { get; }

        object document { get; }

        void scrollIntoView(object varargStart);

        int sourceIndex { get; }

        string innerHTML { get; set; }

        string innerText { get; set; }

        string outerHTML { get; set; }

        void click();

        object children { get; }

        object all { get; }
    }

    public interface IHTMLDocument
    {
    }

    public interface IHTMLDocument2 : IHTMLDocument
    {
        IHTMLElementCollection all { get; }

        IHTMLElement body { get; }

        IHTMLElementCollection scripts { get; }

        string title { get; set; }

        string readyState { get; }

        IHTMLWindow2 parentWindow { get; }

        string url { get; set; }

        IHTMLElement elementFromPoint(int x, int y);

        IHTMLElement createElement(string eTag);
    }

    public interface IHTMLDocument3
    {
        bool attachEvent(string @event, object pdisp);

        void detachEvent(string @event, object pdisp);

        IHTMLElement documentElement { get; }

        IHTMLElementCollection getElementsByTagName(string v);
    }

    public interface IHTMLDocument6
    {
        object documentMode { get; }
    }

    /// <summary>Selector queries of a document (IE8 and later).</summary>
    public interface IDocumentSelector
    {
        IHTMLElement querySelector(string v);
    }

    /// <summary>The document's coclass interface; callers use its IHTMLDocument3 part.</summary>
    public interface HTMLDocument : IHTMLDocument2, IHTMLDocument3
    {
    }

    public interface IHTMLDOMNode
    {
        int nodeType { get; }

        IHTMLDOMNode parentNode { get; }

        bool hasChildNodes();

        object childNodes { get; }

        object attributes { get; }

        string nodeName { get; }

        IHTMLDOMNode firstChild { get; }

        IHTMLDOMNode previousSibling { get; }

        IHTMLDOMNode nextSibling { get; }
    }

    public interface IHTMLDOMChildrenCollection : IEnumerable
    {
        int length { get; }

        object item(int index);
    }

    public interface IHTMLDOMTextNode
    {
        string data { get; set; }
    }

    public interface IHTMLDOMAttribute
    {
        string nodeName { get; }

        object nodeValue { get; set; }

        bool specified { get; }
    }

    public interface IHTMLAttributeCollection : IEnumerable
    {
        int length { get; }

        object item(ref object name);
    }

    public interface IHTMLBodyElement
    {
        string scroll { get; set; }
    }

    /// <summary>The external object of a modal HTML dialog window.</summary>
    public interface IHTMLDialog
    {
        object returnValue { get; set; }

        void close();
    }

    public interface IHTMLSpanElement
    {
    }

    public interface IHTMLHtmlElement
    {
    }

    public interface IHTMLAnchorElement
    {
    }

    public interface IHTMLInputTextElement
    {
    }

    /// <summary>The option's coclass interface, the element type a select element enumerates.</summary>
    public interface HTMLOptionElement
    {
        string text { get; set; }
    }
}

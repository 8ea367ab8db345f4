using System;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using mshtml;
using SHDocVw;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;
using Xunit;

namespace valdaNia.Tests.Core
{
    /// <summary>
    /// XPath over the page (TAG XPATH=, EVENT XPATH=) and DOM event handlers (recorder, InvokeHelper),
    /// on a page loaded by the stand-in browser.
    /// </summary>
    public class PageDomTests : IDisposable
    {
        private const string Page =
            "<html><head><title>t</title></head><body>" +
            "<div id='a'><span>one</span></div>" +
            "<div id='b'>text<span>two</span><span class='x'>three</span></div>" +
            "</body></html>";

        private readonly string _file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".html");
        private readonly WebBrowserClass _browser = new WebBrowserClass();

        public PageDomTests()
        {
            File.WriteAllText(_file, Page);
            _browser.Navigate(new Uri(_file).AbsoluteUri);
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        private IHTMLDocument2 Document => (IHTMLDocument2)_browser.Document;

        [Fact]
        public void XPathFindsElementByPositionAndAttribute()
        {
            var window = Document.parentWindow;

            Assert.Equal("three", window.GetElementByXPath("//div[@id='b']/span[2]").innerText);
            Assert.Equal("one", window.GetElementByXPath("/html/body/div[1]/span").innerText);
            Assert.Null(window.GetElementByXPath("//div[@id='c']"));
        }

        [Fact]
        public void AttributesSelectedByXPathKeepTheirValuesWhenCollected()
        {
            var attributes = new HtmlXPathNavigator((IHTMLDocument3)Document).Select("//div/@*").Cast<XPathNavigator>().Select(n => n.Clone()).ToList();

            Assert.Equal(new[] { "a", "b" }, attributes.Select(n => n.Value));
        }

        [Fact]
        public void XPathBuiltForAnElementFindsItAgain()
        {
            var span = Document.parentWindow.GetElementBySelector("span.x");

            string xpath = HtmlXPathHelper.GetXPathToNode((IHTMLDOMNode)span);

            Assert.Equal("three", Document.parentWindow.GetElementByXPath(xpath).innerText);
        }

        [Fact]
        public void EventProxyCallsHandlerUntilDisposed()
        {
            var span = Document.parentWindow.GetElementBySelector("span.x");
            int calls = 0;
            object source = null;

            using (HtmlEventProxy.Create(HtmlEvent.onclick, (IHTMLElement2)span, (sender, e) => { calls++; source = sender; }))
            {
                HtmlElementHelper.FireEvent(span, "onclick", true);
            }
            HtmlElementHelper.FireEvent(span, "onclick", true);

            Assert.Equal(1, calls);
            Assert.Same(span, source);
        }
    }
}

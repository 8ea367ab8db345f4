/*
 * Event data for a click on an HTML element; the clicked element is stored once by the constructor
 * and exposed read-only through ClickedElement.
 */
using System;
using mshtml;

namespace valdaNia.Engine.Logic
{
    public class HtmlElementClickedEventArgs : EventArgs
    {
        private IHTMLElement m_ClickedElement;

        public HtmlElementClickedEventArgs(IHTMLElement element)
        {
            initialize(element);
        }

        public IHTMLElement ClickedElement
        {
            get { return m_ClickedElement; }
        }

        #region Private methods

        private void initialize(IHTMLElement element)
        {
            m_ClickedElement = element;
        }

        #endregion
    }
}

/*
 * Event data holding a custom title string, which any handler can read or replace through the
 * public setter.
 */
using System;

namespace valdaNia.Core.Logic
{
    public class ChangeTitleEventArgs : EventArgs
    {
        private string m_customTitle;

        public ChangeTitleEventArgs(string customTitle)
        {
            this.CustomTitle = customTitle;
        }

        public string CustomTitle
        {
            get { return m_customTitle; }
            set { m_customTitle = value; }
        }
    }
}

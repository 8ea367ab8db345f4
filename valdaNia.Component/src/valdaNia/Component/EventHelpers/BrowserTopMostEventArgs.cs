using System;

namespace valdaNia.Component.EventHelpers
{
    /// <summary>
    /// Carries the requested top-most state of the browser.
    /// Handlers can only read TopMost; the component sets it through SetTopMost.
    /// </summary>
    public sealed class BrowserTopMostEventArgs : EventArgs
    {
		private bool topMost;

        internal BrowserTopMostEventArgs(bool topMost)
        {
			SetTopMost(topMost);
        }

        public bool TopMost
        {
            get
            {
				return topMost;
            }
        }

        internal void SetTopMost(bool value)
        {
			topMost = value;
        }
    }
}

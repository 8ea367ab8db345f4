using System;
using System.Drawing;

namespace valdaNia.Component.EventHelpers
{
    /// <summary>
    /// Carries the new browser size to resize handlers.
    /// Size is read-only to handlers; only the component changes it, through SetSize.
    /// </summary>
    public sealed class BrowserResizeEventArgs : EventArgs
    {
		private Size size;


        internal BrowserResizeEventArgs(Size size)
        {
			SetSize(size);
        }

        public Size Size
        {
            get
            {
				return size;
            }
        }

        internal void SetSize(Size value)
        {
			size = value;
        }
    }
}

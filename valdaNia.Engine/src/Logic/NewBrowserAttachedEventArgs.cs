/*
 * Carries the previous and the replacement browser object, each with its window handle, to
 * handlers when a new browser is attached. All four values are set once in the constructor and are
 * read-only to consumers through private setters.
 */
using System;
using SHDocVw;

namespace valdaNia.Engine.Logic
{
	public class NewBrowserAttachedEventArgs : EventArgs
	{
		private WebBrowserClass oldWebBrowser;
		private WebBrowserClass newWebBrowser;
		private IntPtr oldWebBrowserHwnd;
		private IntPtr newWebBrowserHwnd;
		/// <summary>
		/// The parameter order interleaves the values: old browser, old handle, new browser, new
		/// handle.
		/// </summary>
		public NewBrowserAttachedEventArgs(WebBrowserClass oldWebBrowser, IntPtr oldWebBrowserHwnd, WebBrowserClass newWebBrowser, IntPtr newWebBrowserHwnd)
		{
			this.OldWebBrowser = oldWebBrowser;
			this.OldWebBrowserHwnd = oldWebBrowserHwnd;
			this.NewWebBrowser = newWebBrowser;
			this.NewWebBrowserHwnd =newWebBrowserHwnd;
		}

		public WebBrowserClass OldWebBrowser { get{ return this.oldWebBrowser; } private set{ this.oldWebBrowser = value; } }
		public WebBrowserClass NewWebBrowser { get{ return this.newWebBrowser; } private set{ this.newWebBrowser = value; } }
		public IntPtr OldWebBrowserHwnd { get{ return this.oldWebBrowserHwnd; } private set{ this.oldWebBrowserHwnd = value; } }
		public IntPtr NewWebBrowserHwnd { get{ return this.newWebBrowserHwnd; } private set{ this.newWebBrowserHwnd = value; } }
	}
}

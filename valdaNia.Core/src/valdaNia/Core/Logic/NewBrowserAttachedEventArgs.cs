/*
 * Carries an old and a new WebBrowserClass, each paired with an IntPtr handle, to handlers of a
 * browser-attach event; the constructor fixes all four values.
 */
using System;

using SHDocVw;

namespace valdaNia.Core.Logic
{
	public class NewBrowserAttachedEventArgs : EventArgs
	{
		private WebBrowserClass _oldWebBrowser;
		private WebBrowserClass _newWebBrowser;
		private IntPtr _oldWebBrowserHwnd;
		private IntPtr _newWebBrowserHwnd;

		/// <summary>
		/// Neither browser nor handle is checked, so null objects or IntPtr.Zero pass through
		/// unchanged.
		/// </summary>
		public NewBrowserAttachedEventArgs(WebBrowserClass oldWebBrowser, IntPtr oldWebBrowserHwnd, WebBrowserClass newWebBrowser, IntPtr newWebBrowserHwnd)
		{
			OldWebBrowser = oldWebBrowser;
			OldWebBrowserHwnd = oldWebBrowserHwnd;
			NewWebBrowser = newWebBrowser;
			NewWebBrowserHwnd = newWebBrowserHwnd;
		}

		/// <summary>
		/// The setters are private, so handlers can read any of the four values but cannot replace
		/// them.
		/// </summary>
		public WebBrowserClass OldWebBrowser
		{
			get
			{
				return _oldWebBrowser;
			}
			private set
			{
				_oldWebBrowser = value;
			}
		}

		public WebBrowserClass NewWebBrowser
		{
			get
			{
				return _newWebBrowser;
			}
			private set
			{
				_newWebBrowser = value;
			}
		}

		public IntPtr OldWebBrowserHwnd
		{
			get
			{
				return _oldWebBrowserHwnd;
			}
			private set
			{
				_oldWebBrowserHwnd = value;
			}
		}

		public IntPtr NewWebBrowserHwnd
		{
			get
			{
				return _newWebBrowserHwnd;
			}
			private set
			{
				_newWebBrowserHwnd = value;
			}
		}
	}
}

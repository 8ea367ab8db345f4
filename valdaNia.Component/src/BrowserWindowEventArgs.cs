/*
 * Carries event data about a browser window: a browser object, a second popup browser object, the
 * window's native handle and its parent's native handle, each read through its own getter.
 */
using SHDocVw;
using System;

public sealed class BrowserWindowEventArgs : EventArgs
{
	private WebBrowserClass browser;

	private WebBrowserClass popupBrowser;

	/// <summary>
	/// Native window handle of the browser window; it is IntPtr.Zero until assigned.
	/// </summary>
	private IntPtr handle;

	private IntPtr parentHandle;

	public WebBrowserClass GetBrowser()
	{
		return browser;
	}

	private void SetBrowser(WebBrowserClass browser)
	{
		this.browser = browser;
	}

	public WebBrowserClass GetPopupBrowser()
	{
		return popupBrowser;
	}

	private void SetPopupBrowser(WebBrowserClass popupBrowser)
	{
		this.popupBrowser = popupBrowser;
	}

	public IntPtr GetHandle()
	{
		return handle;
	}

	private void SetHandle(IntPtr handle)
	{
		this.handle = handle;
	}

	public IntPtr GetParentHandle()
	{
		return parentHandle;
	}

	private void SetParentHandle(IntPtr parentHandle)
	{
		this.parentHandle = parentHandle;
	}
}

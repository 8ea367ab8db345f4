/*
 * Finds the HTML document, window and browser objects behind browser windows, frames and raw
 * window handles, and reads the installed browser version and document mode. In the sidebar
 * product, when the tab manager reports that Invoke is required, a lookup is rerun inside its
 * Invoke and the result is carried out through a captured local. Handle-based lookups walk child
 * windows by class name down to the render window, then ask that window for its document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using mshtml;

internal static class BrowserDocuments
{
	/// <summary>
	/// Holds the mode of the most recently queried document. It seeds GetDocumentMode for every
	/// document, not just the one that set it.
	/// </summary>
	private static int? cachedDocumentMode;
	/// <summary>
	/// Zero means not yet read; GetIeVersion fills it on first use.
	/// </summary>
	private static int ieVersion = 0;

	public static IHTMLDocument2 GetBrowserDocument(this SHDocVw.IWebBrowser2 e)
	{
		IHTMLDocument2 result;
		try
		{
			if (MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar && MacroHost.GetInstance().GetTabManager().IsInvokeRequired())
			{
				IHTMLDocument2 document = null;
				MacroHost.GetInstance().GetTabManager().Invoke(delegate
				{
					document = e.Document as IHTMLDocument2;
				});
				result = document;
			}
			else
			{
				result = (e.Document as IHTMLDocument2);
			}
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	public static IHTMLDocument2 GetWindowDocument(this IHTMLWindow2 e)
	{
		// This branch runs before the null check, so a null window is passed into Invoke and
		// handled there.
		if (MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar && MacroHost.GetInstance().GetTabManager().IsInvokeRequired())
		{
			IHTMLDocument2 document = null;
			MacroHost.GetInstance().GetTabManager().Invoke(delegate
			{
				document = e.GetWindowDocument();
			});
			return document;
		}
		if (e == null)
		{
			return null;
		}
		try
		{
			return e.document;
		}
		catch (COMException ex)
		{
			// Only this one error code falls through to the browser lookup below, as an
			// UnauthorizedAccessException does; any other failure returns null.
			if (ex.ErrorCode != -2147024891)
			{
				return null;
			}
		}
		catch (UnauthorizedAccessException)
		{
		}
		catch
		{
			return null;
		}
		try
		{
			SHDocVw.IWebBrowser2 webBrowser = ((IHTMLWindow2)e).GetWindowBrowser();
			if (webBrowser != null)
			{
				return webBrowser.Document as IHTMLDocument2;
			}
		}
		catch (Exception)
		{
		}
		return null;
	}

	public static IHTMLDocument2 GetFrameDocument(this IHTMLFrameBase2 e)
	{
		if (MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar && MacroHost.GetInstance().GetTabManager().IsInvokeRequired())
		{
			IHTMLDocument2 document = null;
			MacroHost.GetInstance().GetTabManager().Invoke(delegate
			{
				document = e.GetFrameDocument();
			});
			return document;
		}
		IHTMLWindow2 hTMLWindow;
		try
		{
			hTMLWindow = e.GetFrameWindow();
		}
		catch (Exception)
		{
			return null;
		}
		if (hTMLWindow != null)
		{
			// Routing through GetWindowDocument gives frame documents the same fallback path as
			// windows.
			return hTMLWindow.GetWindowDocument();
		}
		return null;
	}

	public static IHTMLWindow2 GetFrameWindow(this IHTMLFrameBase2 e)
	{
		IHTMLWindow2 contentWindow;
		try
		{
			if (MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar && MacroHost.GetInstance().GetTabManager().IsInvokeRequired())
			{
				IHTMLWindow2 window = null;
				MacroHost.GetInstance().GetTabManager().Invoke(delegate
				{
					window = e.contentWindow;
				});
				contentWindow = window;
			}
			else
			{
				contentWindow = e.contentWindow;
			}
		}
		catch (Exception)
		{
			contentWindow = null;
		}
		return contentWindow;
	}

	public static SHDocVw.IWebBrowser2 GetWindowBrowser(this IHTMLWindow2 e)
	{
		if (e == null)
		{
			return null;
		}
		if (MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar && MacroHost.GetInstance().GetTabManager().IsInvokeRequired())
		{
			SHDocVw.IWebBrowser2 browser = null;
			MacroHost.GetInstance().GetTabManager().Invoke(delegate
			{
				browser = e.GetWindowBrowser();
			});
			return browser;
		}
		// The browser is obtained by querying the window as a service provider with two fixed
		// GUIDs, and the returned object is cast directly to IWebBrowser2.
		valdaNia.Core.ComInterop.Interfaces.IServiceProvider serviceProvider = (valdaNia.Core.ComInterop.Interfaces.IServiceProvider)e;
		object @object = null;
		Guid guidService = ComGuidRegistry.ComGuid04;
		Guid guid = ComGuidRegistry.ComGuid03;
		serviceProvider.QueryService(ref guidService, ref guid, out @object);
		return (SHDocVw.IWebBrowser2)@object;
	}

	public static string GetPageTitle(this SHDocVw.IWebBrowser2 e)
	{
		string title = "Macro";
		// The whole lookup runs inside the tab manager's Invoke. If the document is null, the
		// default title is returned unsanitized.
		MacroHost.GetInstance().GetTabManager().Invoke(delegate
		{
			IHTMLDocument2 document = e.GetBrowserDocument();
			if (document == null)
			{
				return;
			}
			try
			{
				Uri uri = new Uri(e.LocationURL);
				title = Path.GetFileName(uri.LocalPath);
			}
			catch (COMException)
			{
			}
			if (string.IsNullOrEmpty(title))
			{
				title = document.title.Trim();
			}
			if (string.IsNullOrEmpty(title))
			{
				title = "Macro";
			}
			title = Path.ChangeExtension(StringExtensions.SanitizeFileName(title), null);
		});
		return title;
	}

	/// <summary>
	/// With x true the walk starts from WaitForRenderHandle, passing y on; otherwise it starts from
	/// the Shell Embedding child. Each later auu call takes the previous result as parent.
	/// </summary>
	public static IntPtr FindRenderHandle(IntPtr e, bool x, bool y)
	{
		if (e == IntPtr.Zero)
		{
			return IntPtr.Zero;
		}
		IntPtr intPtr;
		if (x)
		{
			intPtr = BrowserDocuments.WaitForRenderHandle(e, y);
		}
		else
		{
			intPtr = NativeMethods.auu(e, IntPtr.Zero, "Shell Embedding", null);
		}
		intPtr = NativeMethods.auu(intPtr, IntPtr.Zero, "Shell DocObject View", null);
		return NativeMethods.auu(intPtr, IntPtr.Zero, "Internet Explorer_Server", null);
	}

	public static IntPtr WaitForRenderHandle(IntPtr e, bool x)
	{
		WindowWrapper searcher = new WindowWrapper(e);
		IntPtr foundHandle = IntPtr.Zero;
		// The delegate records the handle found by searcher.bfp and succeeds once that handle is
		// non-zero. When cui returns false, Zero is returned.
		bool flag = MacroHost.GetInstance().GetEventRouter().cui(new Func<bool>(delegate
		{
			foundHandle = searcher.bfp(x, new string[] { StringTable.act(-1313118427) });
			return foundHandle != IntPtr.Zero;
		}), 1000.0, false, false);
		if (!flag)
		{
			return IntPtr.Zero;
		}
		// The thresholds overlap. At version 7 a missing handle falls back to e and the descent to
		// Shell DocObject View is also taken; at 6 only the fallback applies, and at 8 only the
		// descent.
		if (BrowserDocuments.GetIeVersion() <= 7 && foundHandle == IntPtr.Zero)
		{
			foundHandle = e;
		}
		IntPtr hwnd = foundHandle;
		if (BrowserDocuments.GetIeVersion() >= 7)
		{
			hwnd = NativeMethods.auu(hwnd, IntPtr.Zero, "Shell DocObject View", null);
		}
		return hwnd;
	}

	public static IHTMLDocument2 GetDocumentFromWindow(IntPtr e)
	{
		IntPtr intPtr = IntPtr.Zero;
		if (e != IntPtr.Zero)
		{
			StringBuilder stringBuilder = new StringBuilder(255);
			NativeMethods.avw(e, stringBuilder, stringBuilder.Capacity);
			// The class name read into the buffer must match the render window's before the
			// document is requested.
			if (stringBuilder.ToString() == "Internet Explorer_Server")
			{
				uint num = NativeMethods.awf("WM_HTML_GETOBJECT");
				NativeMethods.awq(e, num, IntPtr.Zero, IntPtr.Zero, 2u, 1000u, ref intPtr);
				if (intPtr != IntPtr.Zero)
				{
					Guid riid = ComGuidRegistry.ComGuid05;
					IHTMLDocument2 result = null;
					long num2 = AccessibleObjects.axp((uint)((int)intPtr), ref riid, IntPtr.Zero, ref result);
					// A zero return from axp marks success. Any other value, or a zero pointer
					// left by awq, ends in null.
					if (num2 == 0L)
					{
						return result;
					}
				}
			}
		}
		return null;
	}

	public static IntPtr FindWindowByProcessId(uint e)
	{
		IntPtr intPtr = IntPtr.Zero;
		// Each pass resumes after the previous match and returns the first window whose avk result
		// equals e, or Zero once no window remains.
		for (;;)
		{
			intPtr = NativeMethods.auu(IntPtr.Zero, intPtr, "Internet Explorer_TridentDlgFrame", null);
			if (intPtr == IntPtr.Zero)
			{
				return IntPtr.Zero;
			}
			uint num;
			NativeMethods.avk(intPtr, out num);
			if (num == e)
			{
				return intPtr;
			}
		}
	}

	public static SHDocVw.WebBrowserClass CreateBrowserFromHandle(IntPtr e, bool x)
	{
		SHDocVw.WebBrowserClass result;
		if (e == IntPtr.Zero)
		{
			result = null;
		}
		else
		{
			try
			{
				// Uses the waiting search, then walks from the document to its parent window and
				// browser, and wraps that browser COM object as WebBrowserClass. Only
				// invalid-operation and invalid-cast exceptions are mapped to null.
				IntPtr intPtr = BrowserDocuments.FindRenderHandle(e, true, x);
				IHTMLDocument2 ihtmldocument = BrowserDocuments.GetDocumentFromWindow(intPtr);
				if (ihtmldocument == null)
				{
					result = null;
				}
				else
				{
					IHTMLWindow2 parentWindow = ihtmldocument.parentWindow;
					SHDocVw.IWebBrowser2 webBrowser = parentWindow.GetWindowBrowser();
					result = (SHDocVw.WebBrowserClass)Marshal.CreateWrapperOfType(webBrowser, typeof(SHDocVw.WebBrowserClass));
				}
			}
			catch (InvalidOperationException)
			{
				result = null;
			}
			catch (InvalidCastException)
			{
				result = null;
			}
		}
		return result;
	}

	public static IntPtr FindChildWindow(IntPtr e)
	{
		IntPtr parent = e;
		return NativeMethods.auu(parent, IntPtr.Zero, "Shell Embedding", null);
	}

	public static string ReadRegistryVersion()
	{
		string result;
		using (Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Internet Explorer"))
		{
			if (registryKey == null)
			{
				throw new InvalidOperationException("Cannot open the key for Internet Explorer registry.");
			}
			object obj = registryKey.GetValue("svcVersion");
			if (obj == null)
			{
				obj = registryKey.GetValue("Version");
			}
			result = obj.ToString();
		}
		return result;
	}

	public static int GetIeVersion()
	{
		if (BrowserDocuments.ieVersion == 0)
		{
			string text = BrowserDocuments.ReadRegistryVersion();
			// For example, 11.0.9600 gives the text before the first dot, 11. A failed parse
			// leaves 0, so the registry is read again on the next call.
			int.TryParse(text.Substring(0, text.IndexOf(".")), out BrowserDocuments.ieVersion);
		}
		return BrowserDocuments.ieVersion;
	}

	public static int GetDocumentMode(IHTMLDocument2 e)
	{
		// Starts from the cached mode or, before any document was queried, from the browser
		// version. A null document or a failed Invoke returns this starting value.
		int mode = BrowserDocuments.cachedDocumentMode.HasValue ? BrowserDocuments.cachedDocumentMode.GetValueOrDefault() : BrowserDocuments.GetIeVersion();
		if (e == null)
		{
			return mode;
		}
		try
		{
			MacroHost.GetInstance().GetTabManager().Invoke(delegate
			{
				mode = BrowserDocuments.QueryDocumentMode(e);
				BrowserDocuments.cachedDocumentMode = new int?(mode);
			});
		}
		catch (Exception)
		{
		}
		return mode;
	}

	public static bool IsIe10OrNewer()
	{
		return EnvironmentCheck.axz() && BrowserDocuments.GetIeVersion() >= 10;
	}

	public static string ReadNativeString()
	{
		// The buffer is freed before the status is checked, and the string is returned only when
		// bqh reported zero.
		if (EnvironmentCheck.axx())
		{
			IntPtr buffer;
			uint num = NativeInterop.bqh(InterfaceGuidRegistry.InterfaceGuid30, 0u, IntPtr.Zero, out buffer);
			string result = Marshal.PtrToStringUni(buffer);
			Marshal.FreeCoTaskMem(buffer);
			if (num == 0u)
			{
				return result;
			}
		}
		return string.Empty;
	}

	private static int QueryDocumentMode(IHTMLDocument2 e)
	{
		IHTMLDocument6 ihtmldocument = e as IHTMLDocument6;
		if (ihtmldocument == null || ihtmldocument.documentMode == null)
		{
			return BrowserDocuments.GetIeVersion();
		}
		// documentMode must be a boxed float, so it is unboxed before truncating; for example,
		// 11.0 becomes 11. A missing interface or value falls back to the browser version.
		return (int)(float)ihtmldocument.documentMode;
	}
}

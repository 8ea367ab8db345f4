using System;
using System.Threading;
using System.Windows.Forms;

using Accessibility;

using mshtml;

using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;

#region ErrorDialogHandler

/// <summary>
/// Handles browser error prompts: classifies the window once, records its message into the error
/// settings, then answers it by button, key or script-side close depending on the detected kind.
/// </summary>
internal sealed class ErrorDialogHandler : DialogHandlerBase
{
	#region Private fields

	private IntPtr mHWnd;

	private IHTMLDocument2 browserDoc;

	#endregion //Private fields

	#region Constructor

	public ErrorDialogHandler(WindowWrapper browser, DialogHook hook)
		: base(browser, hook)
	{
		SetDialogType(valdaNia.Core.DialogManager.Entities.Enums.DialogType.Error);
		object setObject = hook.DialogSettings.GetErrorDialogParams();

		// Listeners may replace setObject through the ref argument, so the stored params are
		// whatever comes back here, not necessarily the hook's original settings.
		Hook().RaiseDialogShow(this, DialogType(), (int)GetDialogResult(), ref setObject);
		ProccessDocument(setObject as ErrorDialogParams);
	}

	#endregion

	#region Properties

	public override Type DialogFormType
	{
		get
		{
			return typeof(AboutDialog);
		}
	}

	/// <summary>
	/// Script dialog params
	/// </summary>
	/// <returns>Error Dialog Params</returns>
	public ErrorDialogParams GetErrorParams()
	{
		return DialogParams() as ErrorDialogParams;
	}

	#endregion //Properties

	#region Public methods

	/// <summary>
	/// Stores the dialog settings
	/// </summary>
	/// <param name="settings">Settings for message</param>
	private void ProccessDocument(ErrorDialogParams settings)
	{
		SetDialogParams(settings);
	}

	/// <summary>
	/// Returns error dialog action
	/// </summary>
	/// <returns>Error dialog action</returns>
	public ErrorDialogAction GetDialogResult()
	{
		// A negative flag value means the kind has not been detected yet; detection runs once and
		// the result is cached in the flags.
		if (Flags() < 0)
		{
			ErrorDialogAction mode;
			// If detection fails, mode is None and None is cached, so later calls do not retry
			// detection.
			TryGetMode(Window(), out mode);
			SetFlags((int)mode);
		}

		return (ErrorDialogAction)Flags();
	}

	/// <summary>
	/// Returns message from dialog
	/// </summary>
	/// <returns></returns>
	public string GetResultText()
	{
		if (GetDialogResult() == ErrorDialogAction.HtmlDialog)
		{
			return GetHtmlMessage();
		}

		return GetWindowMessage();
	}

	/// <summary>
	/// Window handle.
	/// </summary>
	/// <returns></returns>
	public IntPtr GetWindowHandle()
	{
		// The handle is looked up lazily and cached; a zero result is not cached, so each call
		// searches again until the window appears.
		if (mHWnd == IntPtr.Zero)
		{
			mHWnd = Window().FindWindow(IntPtr.Zero, StringTable.Get(-1313127850), null);
		}
		return mHWnd;
	}


	protected IHTMLDocument2 GetHtmlDocument()
	{
		if (browserDoc == null)
		{
			// For these two product kinds the document is loaded on the current thread; other
			// kinds marshal the load through the hook's invoke helper.
			if ((MacroHost.GetProductKind() == BrowserKind.IEPluginNew) || (MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar))
			{
				browserDoc = LoadDocument();
			}
			else
			{
				Hook().InvokeHelper.Invoke((Action)LoadDocumentOnUiThread);
			}
		}

		return browserDoc;
	}

	#endregion //Public methods

	#region Static methods

	public static bool CanHandle(WindowWrapper browser)
	{
		ErrorDialogAction _out;
		return TryGetMode(browser, out _out);
	}

	public static bool TryGetMode(WindowWrapper browser, out ErrorDialogAction action)
	{
		string windowClassName = browser.GetClassName();
		if (windowClassName != null)
		{
			if (windowClassName == StringTable.Get(-1313128006))
			{
				return DetectMode(browser, out action);
			}
			if (windowClassName == StringTable.Get(-1313127753) && IsHtmlErrorDialog(browser))
			{
				action = ErrorDialogAction.HtmlDialog;
				return true;
			}
		}
		action = ErrorDialogAction.None;
		return false;
	}

	private static bool DetectMode(WindowWrapper browser, out ErrorDialogAction action)
	{
		action = ErrorDialogAction.None;
		// The expected control IDs differ by browser version: version 8 and later look for 2002
		// where older versions look for 20.
		int[] buttons = BrowserDocuments.GetIeVersion() >= 8 ? new int[] { 6, 7, 2002 } : new int[] { 6, 7, 20 };
		WindowWrapper owner = new WindowWrapper(browser.GetOwnerHandle());

		// A window that has the script-error buttons counts as a script error only when its owner
		// is not a save dialog; otherwise detection continues below.
		if (browser.HasControls(buttons) && !SaveDialogController.IsSaveSupported(owner))
		{
			action = ErrorDialogAction.ScriptError;
			return true;
		}

		if (EnvironmentCheck.IsWindows8OrLater())
		{
			IntPtr child = browser.FindWindow(IntPtr.Zero, StringTable.Get(-1313128282), null);
			if (child == IntPtr.Zero)
			{
				return false;
			}
			// Short pause before counting child windows, which are checked straight after the
			// child is found.
			Thread.Sleep(100);
			WindowWrapper childWindow = new WindowWrapper(child);
			// Exactly two matching child windows are required; any other count is treated as not
			// an error dialog.
			if (childWindow.CountChildWindows(StringTable.Get(-1313127860)) != 2)
			{
				return false;
			}
			// Download prompts share this layout, so they are excluded here and handled by their
			// own handler.
			if (DownloadDialogHandler.IsDownloadDialog(browser))
			{
				return false;
			}
		}
		else
		{
			// Before Windows 8 the window must show one of three button sets and exactly two
			// matching descendants.
			if (!browser.HasControls(new int[] { 1, 20 }) &&
				!browser.HasControls(new int[] { 2, 20 }) &&
				!browser.HasControls(new int[] { 6, 7, 20 }))
			{
				return false;
			}
			if (browser.CountDescendantWindows(StringTable.Get(-1313127879)) != 2)
			{
				return false;
			}
		}

		// Default is a plain message box; the owner checks below refine it, with save first, then
		// progress, then download.
		action = ErrorDialogAction.MessageBox;
		if (SaveDialogController.IsSaveSupported(owner))
		{
			action = ErrorDialogAction.SaveDialog;
		}
		else if (ProgressDialog.IsProgressDialog(owner))
		{
			action = ErrorDialogAction.Progress;
		}
		else if (DownloadDialogHandler.IsDownloadDialog(owner))
		{
			action = ErrorDialogAction.Download;
		}
		return true;
	}

	private static bool IsHtmlErrorDialog(WindowWrapper browser)
	{
		// All of these style bits must be present; extra bits are allowed because only the masked
		// bits are compared.
		WindowStyles style = WindowStyles.WS_POPUP | WindowStyles.WS_VISIBLE | WindowStyles.WS_CLIPSIBLINGS | WindowStyles.WS_CLIPCHILDREN | WindowStyles.WS_DLGFRAME;
		if ((browser.GetStyle() & style) == style)
		{
			WindowStylesEx exStyle = WindowStylesEx.WS_EX_DLGMODALFRAME | WindowStylesEx.WS_EX_WINDOWEDGE;
			if ((browser.GetExStyle() & exStyle) == exStyle)
			{
				// Windows that already match the web page dialog handler are left to that handler.
				return !WebPageDialogHandler2.IsTargetWindow(browser);
			}
		}
		return false;
	}

	#endregion // Static methods

	#region Dialog processing

	protected override void CompleteDialog()
	{
		base.CompleteDialog();
		// Marks the params as handled only after the base completion has run.
		GetErrorParams().SetHandled(true);
	}

	protected override void RunDialog()
	{
		// Messages are pumped before and after answering so the dialog can finish drawing its text
		// and then process the close.
		BrowserNavigator.PumpMessages(ApartmentFlags.None);
		GetErrorParams().SetMessage(GetResultText());

		switch (GetDialogResult())
		{
			case ErrorDialogAction.HtmlDialog:
				PressButton(DialogResult.Yes);
				break;
			case ErrorDialogAction.ScriptError:
				PressButton(DialogResult.No);
				break;
			case ErrorDialogAction.SaveDialog:
				PressButton(DialogResult.Yes);
				break;
			case ErrorDialogAction.MessageBox:
				Window().Close();
				break;
			case ErrorDialogAction.Progress:
			case ErrorDialogAction.Download:
				// The owner handle is read before the button press, since pressing may destroy the
				// dialog and its owner link.
				WindowWrapper owner = new WindowWrapper(Window().GetOwnerHandle());
				PressButton(DialogResult.OK);
				owner.Close();
				break;
			default:
				break;
		}

		BrowserNavigator.PumpMessages(ApartmentFlags.None);
	}

	private void PressButton(DialogResult result)
	{
		switch (GetDialogResult())
		{
			case ErrorDialogAction.HtmlDialog:
				CloseHtmlDialog(result);
				return;
			case ErrorDialogAction.ScriptError:
				PressButtonForResult(result, 6, 7);
				return;
			case ErrorDialogAction.SaveDialog:
				PressButtonInWindow(result, 6, 7, 1, 2);
				return;
			default:
				// The key mapping is inverted on purpose as written: an affirmative result sends
				// Escape and any other result sends Enter.
				Window().SendKey(DialogResultExtensions.IsAffirmative(result) ? Keys.Escape : Keys.Enter);
				return;
		}
	}

	private void CloseHtmlDialog(DialogResult result)
	{
		try
		{
			if (GetHtmlDocument() != null)
			{
				IHTMLWindow2 window = GetHtmlDocument().parentWindow;
				IHTMLDialog dialog = window.external as IHTMLDialog;
				if (dialog != null)
				{
					if (result == DialogResult.Yes)
					{
						// Only Yes sets returnValue; every other result closes the dialog without
						// setting it.
						dialog.returnValue = true;
					}
					dialog.close();
				}
			}
		}
		catch (Exception ex)
		{
			// Any COM or script failure while closing is wrapped so callers see a single engine
			// exception type.
			throw new EngineException2(StringTable.Get(-1313127926), ex);
		}
	}

	private string GetHtmlMessage()
	{
		if (GetHtmlDocument() != null)
		{
			IHTMLElementCollection all = GetHtmlDocument().body.all as IHTMLElementCollection;
			if (all != null)
			{
				IHTMLElementCollection tags = all.tags(StringTable.Get(-1313124893)) as IHTMLElementCollection;
				if (tags != null)
				{
					// Only the first matching element is read; a document without one yields an
					// empty message.
					IHTMLElement element = tags.item(0, 1) as IHTMLElement;
					if (element != null)
					{
						return element.innerText;
					}
				}
			}
		}
		return string.Empty;
	}

	private string GetWindowMessage()
	{
		if (EnvironmentCheck.IsWindows8OrLater() && GetDialogResult() == ErrorDialogAction.HtmlDialog)
		{
			return GetAccessibleMessage();
		}

		IntPtr handle = Window().FindWindow(IntPtr.Zero, StringTable.Get(-1313127879), null);
		if (handle == IntPtr.Zero)
		{
			return string.Empty;
		}
		// The second lookup starts after the first match, so the text comes from the second window
		// of that class.
		handle = Window().FindWindow(handle, StringTable.Get(-1313127879), null);
		ListControl control = new ListControl(handle);
		string text = control.GetText();
		int index = text.IndexOf(StringTable.Get(-1313124873));
		if (index >= 0)
		{
			// Drops everything up to and including the three-character marker found above.
			text = text.Remove(0, index + 3);
		}
		return text.Replace(StringTable.Get(-1313124916), Environment.NewLine);
	}

	private string GetAccessibleMessage()
	{
		IntPtr handle = Window().FindWindow(IntPtr.Zero, StringTable.Get(-1313128282), null);
		if (handle == IntPtr.Zero)
		{
			return string.Empty;
		}

		Guid guid = ComGuidRegistry.ComGuid06;
		IAccessible accessible = null;
		// The returned object is for the found child; its parent is what holds the message
		// children.
		AccessibleObjects.AccessibleObjectFromWindow(handle, 268435452u, ref guid, ref accessible);
		if (accessible == null || accessible.accParent == null)
		{
			return string.Empty;
		}

		accessible = (IAccessible)accessible.accParent;
		int count = accessible.accChildCount;
		object[] children = new object[count];
		int obtained;
		AccessibleObjects.AccessibleChildren(accessible, 0, count - 1, children, out obtained);
		foreach (object item in children)
		{
			IAccessible child = item as IAccessible;
			// Only a child with exactly four sub-children is taken as the message container; the
			// text is read from its second sub-child.
			if (child != null && child.accChildCount == 4)
			{
				object[] grandChildren = new object[child.accChildCount];
				AccessibleObjects.AccessibleChildren(child, 1, 1, grandChildren, out obtained);
				IAccessible textChild = grandChildren[0] as IAccessible;
				if (textChild != null)
				{
					string name = textChild.get_accName(0);
					name = name.Replace(StringTable.Get(-1313124924), Environment.NewLine);
					return name;
				}
			}
		}
		return string.Empty;
	}

	private IHTMLDocument2 LoadDocument()
	{
		// Waits until the dialog window appears, but gives up with null if the dialog window
		// itself disappears first.
		while (GetWindowHandle() == IntPtr.Zero)
		{
			BrowserNavigator.PumpMessages(ApartmentFlags.None);
			if (!Window().Exists())
			{
				return null;
			}
		}
		return BrowserDocuments.GetDocumentFromWindow(GetWindowHandle());
	}

	private void LoadDocumentOnUiThread()
	{
		browserDoc = LoadDocument();
	}

	#endregion // Dialog processing
}

#endregion ErrorDialogHandler

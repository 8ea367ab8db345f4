using System;
using System.Threading;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;
using mshtml;

/// <summary>
/// Handler for a web page dialog. It is raised to listeners in the constructor, then types keys
/// into the dialog's HTML window, injects script into it and waits for its document to load.
/// </summary>
internal sealed class WebPageDialogHandler2 : DialogHandlerBase, ISyncDialog
{
    #region Private Fields

    private IHTMLElement _focusedElement;

    private IntPtr _dialogWindowHandle;
    private IHTMLDocument2 _docHTMLDocument2;

    #endregion

    #region Constructors

    public WebPageDialogHandler2(WindowWrapper window, DialogHook dialogHook)
        : base(window, dialogHook)
    {
        this.SetDialogType(valdaNia.Core.DialogManager.Entities.Enums.DialogType.WebPage);

        // The interop options go by ref, so a listener may swap them. The result is read with
        // "as", so anything that is not WebPageDialogParams becomes null params.
        object interopOptions = dialogHook.DialogSettings.GetInterOpSettings();

        this.Hook().RaiseDialogShow(
            this,
            this.DialogType(),
            this.Flags(),
            ref interopOptions);

        this.InitWebPageDialogParams(interopOptions as WebPageDialogParams);
    }

    #endregion

    #region Public Methods

    public override Type DialogFormType()
    {
        return typeof(WebPageDialogForm);
    }

    public WebPageDialogParams DialogParams2()
    {
        return this.DialogParams() as WebPageDialogParams;
    }

    private void InitWebPageDialogParams(WebPageDialogParams webPageDialogParams)
    {
        this.SetDialogParams(webPageDialogParams);
    }

    /// <summary>
    /// Caches the first nonzero handle found. A zero result is not cached, so later calls search
    /// again.
    /// </summary>
    public IntPtr FindWindowHandle()
    {
        if (_dialogWindowHandle == IntPtr.Zero)
        {
            _dialogWindowHandle = this.Window().FindChildWindow(IntPtr.Zero, @"Internet Explorer_Server", null);
        }
        return _dialogWindowHandle;
    }

    /// <summary>
    /// The document is cached once it is non-null. A null result is tried again on the next call.
    /// </summary>
    protected IHTMLDocument2 GetDocument()
    {
        if (_docHTMLDocument2 == null)
        {
            if (MacroHost.GetProductKind() == BrowserKind.IEPluginNew || MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar)
            {
                _docHTMLDocument2 = this.WaitIdentityAndGetDoc();
            }
            else
            {
                // On other product kinds the lookup runs through the hook's invoke helper, and
                // GetDialogDocument fills the cached field.
                this.Hook().InvokeHelper.Invoke(this.GetDialogDocument);
            }
        }

        return _docHTMLDocument2;
    }

    public static bool IsTargetWindow(WindowWrapper window)
    {
        var moduleName = window.GetModuleName();
        // A culture-sensitive substring match of the resource library path against the window's
        // module name.
        return moduleName.IndexOf(SystemFileLocator.GetResourceLibraryPath(), StringComparison.CurrentCulture) >= 0;
    }

    #endregion

    #region Protected Methods

    protected override void CompleteDialog()
    {
        // Waits for the document to finish loading before the base completion runs.
        this.WaitForDocumentReady();
        Thread.Sleep(50);
        base.CompleteDialog();

        this.DialogParams2().SetHandled(true);
        // The params are marked handled with address "1" only after base completion.
        this.DialogParams2().SetAddress("1");
    }

    protected override void ShowFormIfNeeded()
    {
        // The active element is captured before the form shows, so RestoreFocus can put focus back
        // later.
        this.SaveFocusedElement();
        base.ShowFormIfNeeded();
    }

    protected override void RunDialog()
    {
        Thread.Sleep(50);
        // The address string is typed as key input, and the title string is injected as script.
        if (!string.IsNullOrEmpty(this.DialogParams2().GetAddress()))
        {
            this.TypeText(this.DialogParams2().GetAddress());
            Thread.Sleep(50);
        }
        if (!string.IsNullOrEmpty(this.DialogParams2().GetTitle()) && this.GetDocument() != null && this.GetDocument().parentWindow != null)
        {
            // BeginInvoke does not wait. The 50 ms sleep that follows does not wait for the script
            // to finish either.
            this.Hook().InvokeHelper.BeginInvoke(this.InitializeJsMacroEventWebPage);
            Thread.Sleep(50);
        }
    }

    #endregion

    #region Private Methods

    #region Work with text

    /// <summary>
    /// Send text to the current dialog
    /// </summary>
    public void TypeText(string text)
    {
        var macroManager = this.Hook().MacroManager;
        // Waits up to the playback timeout for the HTML child window. If it never appears, nothing
        // is typed.
        macroManager.GetEventRouter().WaitUntil(() =>
        {
            return this.FindWindowHandle() != IntPtr.Zero;
        }, macroManager.GetAutomationHost().PlaybackTimeout(), false, true);
        if (IntPtr.Zero == this.FindWindowHandle()) return;
        this.Window().Activate();
        // Splits on the environment newline. Lines go out one after another, with no key sent
        // between them.
        string[] lines = text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        foreach (string line in lines){
            KeySender.SendKeys(this.FindWindowHandle(), line, this);
        }
    }
    #endregion

    #region Work with documents

    /// <summary>
    /// Get html document - wait
    /// </summary>
    private IHTMLDocument2 WaitIdentityAndGetDoc()
    {
        // Pumps messages until the HTML window appears. Returns null if the dialog window
        // disappears first, so the loop cannot outlive the dialog.
        while (this.FindWindowHandle() == IntPtr.Zero)
        {
            BrowserNavigator.PumpMessages(ApartmentFlags.None);
            if (!this.Window().Exists())
            {
                return null;
            }
        }
        return BrowserDocuments.GetDocumentFromWindow(this.FindWindowHandle());
    }

    /// <summary>
    /// Wait for the complete load of HTMLDocument of the dialog window
    /// </summary>
    public void WaitForDocumentReady()
    {
        if (this.GetDocument() == null)
        {
            return;
        }

        // Both "complete" and "loaded" end the wait, compared case-insensitively. There is no
        // timeout, so a document that never reaches either state keeps this loop running.
        string readyState = this.GetDocument().readyState;

        while (readyState.ToLowerInvariant() != "complete" && readyState.ToLowerInvariant() != "loaded")
        {
            BrowserNavigator.PumpMessages(ApartmentFlags.None);
            // Sleeps 1 ms only when the queue is still busy, to avoid spinning.
            if (!NativeMethods.WaitForMessageQueueEmpty())
                Thread.Sleep(1);
            readyState = this.GetDocument().readyState;
        }
    }

    public void SaveFocusedElement()
    {
        if (this.FindWindowHandle() == IntPtr.Zero)
        {
            return;
        }
        IHTMLDocument2 doc = BrowserDocuments.GetDocumentFromWindow(this.FindWindowHandle());
        _focusedElement = doc == null ? null : doc.activeElement;
    }

    /// <summary>
    ///  Restores focus element for current dialog
    /// </summary>
    public void RestoreFocus()
    {
        // Only elements that expose IHTMLElement3 can be made active. If no element was saved,
        // this does nothing.
        var htmlElement = _focusedElement as IHTMLElement3;
        if (htmlElement != null)
        {
            htmlElement.setActive();
        }
    }
    #endregion 

    public void CloseSession()
    {
        this.Window().Close();
    }

    /// <summary>
    /// Sleeps in 100 ms steps, so the real wait is rounded up to the next 100 ms. Zero or a
    /// negative value still sleeps once.
    /// </summary>
    public void WaitMilliseconds(int timeout)
    {
        var beginning = DateTime.UtcNow;
        var end = beginning.AddMilliseconds(timeout);
        do
        {
            Thread.Sleep(100);
        } while (DateTime.UtcNow < end);
    }

    private void GetDialogDocument()
    {
        this._docHTMLDocument2 = this.WaitIdentityAndGetDoc();
    }

    private void InitializeJsMacroEventWebPage()
    {
        var macroUiManager = this.Hook().MacroManagerUI;
        string jsCode = this.DialogParams2().GetTitle();
        macroUiManager.InjectEventJavaScript(jsCode, this.GetDocument().parentWindow);
    }
    #endregion
}

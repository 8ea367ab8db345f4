/*
 * Base for handlers that drive a hooked native dialog during macro recording or playback. Process
 * picks the path. While recording, ShowFormIfNeeded may first show a companion form through
 * DoRuntime and then calls RunDialog. During playback, CompleteDialog runs RunDialog only when the
 * parameters are marked handled; otherwise, if the host shows operator messages, it forces Cancel
 * and logs a message. Subclasses supply the form type and RunDialog, which presses buttons in the
 * hooked window through SendButtonPress, PressButtonForResult or PressButtonInWindow. The hook,
 * window and dialog parameters are all dereferenced, so they must be set before Process.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;

public abstract partial class DialogHandlerBase
{
    /// <summary>
    /// Cached accessible node of the hooked dialog
    /// </summary>
    AccessibleNode m_parentWindow;

    DialogHook m_browser;

    /// <summary>
    /// Handle of hooked window or dialog
    /// </summary>
    WindowWrapper m_windowHandle;

    BaseDialogForm m_mainDlg;

    /// <summary>
    /// ID of the type of dialog
    /// </summary>
    DialogType m_dialogType;

    /// <summary>
    /// object to hold dialog parameters
    /// </summary>
    BaseDialogParams m_dialogParams;

    int m_dialogId;

    string m_browserName;

    public abstract Type DialogFormType();

    protected abstract void RunDialog();

    public DialogHook Hook()
    {
        return this.m_browser;
    }

    void SetHook(DialogHook hook)
    {
        m_browser = hook;
    }

    public WindowWrapper Window()
    {
        return this.m_windowHandle;
    }

    protected void SetWindow(WindowWrapper window)
    {
        this.m_windowHandle = window;
    }

    /// <summary>
    /// Looks up the child on first call and caches it. A null result (child not found) leaves the
    /// field null, so later calls search again.
    /// </summary>
    public AccessibleNode ParentWindow()
    {
        if (m_parentWindow == null)
            m_parentWindow = CreateWindowInfo(Window());
        return m_parentWindow;
    }

    public BaseDialogForm Form()
    {
        return this.m_mainDlg;
    }

    protected void SetForm(BaseDialogForm form)
    {
        this.m_mainDlg = form;
    }

    public DialogType DialogType()
    {
        return this.m_dialogType;
    }

    protected void SetDialogType(DialogType type)
    {
        this.m_dialogType = type;
    }

    public BaseDialogParams DialogParams()
    {
        return this.m_dialogParams;
    }

    /// <summary>
    /// used to store dialog parameters
    /// </summary>
    /// <param name="parameters"></param>
    protected void SetDialogParams(BaseDialogParams parameters)
    {
        this.m_dialogParams = parameters;
    }

    public int Flags()
    {
        return this.m_dialogId;
    }

    protected void SetFlags(int flags)
    {
        this.m_dialogId = flags;
    }

    protected virtual string ActionName()
    {
        return this.m_browserName;
    }

    protected virtual void SetActionName(string name)
    {
        this.m_browserName = name;
    }

    /// <summary>
    /// Does dialog processing depending on recording or playback state
    /// </summary>
    public void Process()
    {
        if (this.Hook().IsRecording)
            this.ShowFormIfNeeded();
        else
            this.CompleteDialog();
    }

    protected virtual void CompleteDialog()
    {
        // The handled flag is cleared after RunDialog, so a second Process call on the same
        // parameters takes the unhandled branch.
        if (this.DialogParams().GetHandled())
        {
            RunDialog();

            this.DialogParams().SetHandled(false);
        }
        else
        {
            // Unhandled dialogs are otherwise left alone. With operator messages on, the result is
            // forced to Cancel before RunDialog so that it acts on Cancel. A log line then names
            // the dialog type in upper case plus an optional action suffix.
            if (this.Hook().MacroManager.GetAutomationHost().ShowsOperatorMessages() == true) // showing operator messages flag
            {
                // close the dialog
                DialogParams().SetResult(DialogResult.Cancel);

                // The suffix is empty when no action name is set, so the message then carries only
                // the type.
                var suffix = string.IsNullOrEmpty(ActionName()) ?
                    string.Empty :
                    string.Format(StringTable.Get(-1313127565), (object)ActionName());

                RunDialog();

                this.Hook().MacroManager.GetAutomationHost().AddMessage(
                    new LogMessage(
                        string.Format(StringTable.Get(-1313127590),
                            this.DialogType().ToString().ToUpperInvariant(),
                            suffix)));
            }
        }
    }

    protected virtual void ShowFormIfNeeded()
    {
        // In headless mode no form is shown. Otherwise DoRuntime blocks only for persistent
        // parameters, and RunDialog runs after it either way.
        if (this.Hook().DialogSettings.GetMode() == DialogHook2.Headless) // headless -> ok
        {
            this.RunDialog();
        }
        else // usual mode
        {
            if (this.DialogParams().GetPersistent())
            {
                DoRuntime();
            }

            this.RunDialog();
        }
    }

    protected virtual void SendButtonPress(Int32 buttonId)
    {
        ListControl rr = new ListControl(Window(), buttonId);
        rr.SetCheckState(true);
    }

    protected virtual void PressButtonForResult(DialogResult result, Int32 affirmativeButton, Int32 negativeButton)
    {
        // IsAffirmative decides which of the two control ids is pressed.
        var rr = DialogResultExtensions.IsAffirmative(result) ? affirmativeButton : negativeButton;
        SendButtonPress(rr);
    }

    protected virtual void PressButtonInWindow(DialogResult result, Int32 affirmativeButton, Int32 negativeButton, Int32 affirmativeIndex, Int32 negativeIndex)
    {
        // Before Vista the buttons are addressed by control id. From Vista on, the target is found
        // by index among children of one class, given id 51966 through SetWindowLong, and then
        // pressed by that handle.
        if (EnvironmentCheck.IsVistaOrLater() == false)
        {
            PressButtonForResult(result, affirmativeButton, negativeButton);
            return;
        }

        var rr = DialogResultExtensions.IsAffirmative(result) ? affirmativeIndex : negativeIndex;
        IntPtr control_hwnd = Window().FindChildByIndex(StringTable.Get(-1313127708), rr);

        NativeMethods.SetWindowLong(control_hwnd, -12, (IntPtr)51966); // GWL_ID

        ListControl ww = new ListControl(control_hwnd);
        ww.SetCheckState(true);
    }

    protected static AccessibleNode CreateWindowInfo(WindowWrapper window)
    {
        IntPtr temp = window.FindChild(IntPtr.Zero, StringTable.Get(-1313128282), null);

        // Returns null rather than throwing when the child is missing, which ParentWindow relies
        // on.
        if (temp == IntPtr.Zero) return null; // not found

        return new AccessibleNode(temp);
    }

    /// <summary>
    /// Executes the dialog (goes into a dialog loop)
    /// </summary>
    /// <returns></returns>
    DialogResult DoRuntime()
    {
        // Creates the form from DialogFormType by reflection. The type needs a public
        // parameterless constructor and must derive from BaseDialogForm, or Form() is null and the
        // next line throws.
        SetForm(Activator.CreateInstance(DialogFormType()) as BaseDialogForm);
        Form().SetHandler(this);

        if (Hook().DialogSettings.GetMode() == DialogHook2.Normal) // normal mode
        {
            Form().StartPosition = FormStartPosition.CenterScreen;
        }

        Form().Show();
        Form().BringToFront();

        WindowWrapper ch = new WindowWrapper(Form().Handle);

        // Polls every 50 ms while pumping messages so the form stays responsive. The loop ends
        // when the form's window goes away, or after closing the form when the hooked dialog
        // disappears first.
        do
        {
            Thread.Sleep(50);
            BrowserNavigator.PumpMessages(ApartmentFlags.None);

            if (Window().IsValid() == false) // no dialog present
            {
                Form().Close();
                break;
            }
        }
        while (ch.IsValid() == true);

        // Returns the form's DialogResult as it stands when the loop exits.
        return Form().DialogResult;
    }
}

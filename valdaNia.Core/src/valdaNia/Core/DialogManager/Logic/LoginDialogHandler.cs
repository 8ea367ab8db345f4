/*
 * Recognises and drives Windows login dialogs during macro recording and playback. One handler
 * works on Win32 dialogs, finding controls by dialog item id or by counting Vista-style child
 * controls. A second handler works on XAML credential windows through UI Automation. Each
 * constructor sets the dialog type, merges default parameters through DialogHook and stores them.
 * On playback, HandlePlayback chooses between base playback and cancelling, and ApplyRecordedData
 * enters the saved user name and password and presses the button for the recorded result.
 */
using System;
using System.Threading;
using System.Windows.Automation;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Exceptions;
using valdaNia.Core.DialogManager.WinUI;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.DialogManager.Logic
{
    /// <summary>
    /// Win32 login handler whose sub-type decides which controls are read, written and clicked.
    /// </summary>
    public class LoginDialogHandler : BaseDialogHandler
    {
        /// <summary>
        /// Reading DialogSubType here runs sub-type detection before the defaults are merged. The
        /// user-name parent handle at item 1002 is fetched only for ComboStyle; every other
        /// sub-type keeps a zero handle.
        /// </summary>
        public LoginDialogHandler(WindowWrapper window, DialogHook dialogHook) : base(window, dialogHook)
        {
            DialogType = DialogType.Login;
            object obj = dialogHook.DialogSettings.LoginDialogParams;
            DialogHook.SetDefaultDialogParams(this, DialogType, (int)DialogSubType, ref obj);
            SetDialogParams(obj as LoginDialogParams);

            if (DialogSubType == LoginDialogType.ComboStyle)
                hUserName = IEDialogWindow.GetDlgItem(1002);
        }

        public override Type HookDialogClass => typeof(LoginDialogForm);

        /// <summary>
        /// Parent of the combo-style user name and password edits, set only by the constructor.
        /// </summary>
        nint hUserName;

        public LoginDialogParams DialogParams
        {
            get { return base.DialogParams as LoginDialogParams; }
        }

        void SetDialogParams(LoginDialogParams obj)
        {
            base.DialogParams = obj;
        }

        public LoginDialogType DialogSubType
        {
            get
            {
                // A negative stored sub-type means it has not been detected yet. The first read
                // runs IsThisDialogType on the dialog window and caches the result, so later reads
                // skip detection and its sleep.
                if (base.DialogSubType < 0)
                {
                    LoginDialogType dlgType;
                    IsThisDialogType(IEDialogWindow, out dlgType);
                    base.DialogSubType = (int)dlgType;
                }
                return (LoginDialogType)base.DialogSubType;
            }
        }

        /// <summary>
        /// Win7Style uses the first Vista Edit control; other layouts use item 1003 under
        /// hUserName. Password likewise uses the second Edit or item 1005.
        /// </summary>
        public string UserName
        {
            get { return GetEditControlText(1003, 1); }
            set { SetEditControlText(1003, 1, value); }
        }

        public string Password
        {
            get { return GetEditControlText(1005, 2); }
            set { SetEditControlText(1005, 2, value); }
        }

        public static bool IsThisDialogType(WindowWrapper window)
        {
            LoginDialogType dlgSubType;
            return IsThisDialogType(window, out dlgSubType);
        }

        /// <summary>
        /// Vista-style layouts are checked first, inside a BUTTONS child window. Two CommandButton
        /// controls mean Win7Style. Three DefaultPushButton, two Edit, one JSB and one progress bar
        /// mean Win7Retry. Anything else, including pre-Vista systems or a missing BUTTONS child,
        /// falls through to the item-id test, and the out value is ComboStyle even when that test
        /// returns false.
        /// </summary>
        public static bool IsThisDialogType(WindowWrapper window, out LoginDialogType dialogSubType)
        {
            if (VersionHelper.IsWindowsVistaOrLater())
            {
                var hView = window.GetChildWindow(IntPtr.Zero, @"BUTTONS", null);
                if (hView != IntPtr.Zero)
                {
                    Thread.Sleep(100);
                    var view = new WindowWrapper(hView);

                    if (view.CountVistaControls("CommandButton") == 2)
                    {
                        dialogSubType = LoginDialogType.Win7Style;
                        return true;
                    }

                    if (view.CountVistaControls("DefaultPushButton") == 3 &&
                       view.CountVistaControls("Edit") == 2 &&
                       view.CountVistaControls("JSB") == 1 &&
                       view.CountVistaControls("msctls_progress32") == 1)
                    {
                        dialogSubType = LoginDialogType.Win7Retry;
                        return true;
                    }
                }
            }

            dialogSubType = LoginDialogType.ComboStyle; //by default
            return window.TestDlgItems(new[] { 1, 2, 1001, 1002, 1009 });
        }

        /// <summary>
        /// Win7Retry clicks a button and returns without touching the edits. The other layouts fill
        /// user name, then password, with 100 ms pauses, and only Win7Style passes the extra ids 2
        /// and 3 to ClickButton.
        /// </summary>
        protected override void ApplyRecordedData()
        {
            Thread.Sleep(100);
            if (DialogSubType == LoginDialogType.Win7Retry)
            {
                ClickButton(DialogParams.DialogResult, 1, 2, 2, 3);
                Thread.Sleep(100);
                return;
            }

            UserName = DialogParams.UserName;
            Thread.Sleep(100);
            Password = DialogParams.Password;
            Thread.Sleep(100);

            if (DialogSubType == LoginDialogType.Win7Style)
            {
                ClickButton(DialogParams.DialogResult, 1, 2, 2, 3);
            }
            else
            {
                ClickButton(DialogParams.DialogResult, 1, 2);
            }

            Thread.Sleep(100);
        }

        /// <summary>
        /// An empty saved user name ends handling here. Under the scripting interface the dialog is
        /// cancelled and a message is logged; unless errors are ignored, a MacroSaysException is
        /// also deferred on the player. Otherwise the dialog is left untouched. With a user name
        /// present, EnablePlayback runs base playback, Retry switches EnablePlayback on and does
        /// the same, and any other case cancels the dialog.
        /// </summary>
        protected override void HandlePlayback()
        {
            if (string.IsNullOrEmpty(DialogParams.UserName))
            {
                if (DialogHook.MacroManager.Player.ScriptingInterface)
                {
                    var msg = $"No credentials data for '{DialogType}' dialog found in macro's body.";
                    Logger.WriteLog(msg);
                    // Cancel is stored in the params before ApplyRecordedData so its button click
                    // uses that result.
                    DialogParams.DialogResult = DialogResult.Cancel;
                    ApplyRecordedData();
                    if (!DialogHook.MacroManager.Player.IgnoreErrors)
                        DialogHook.MacroManager.Player.DeferredException = new MacroSaysException(msg);
                }
                return;
            }

            if (DialogParams.EnablePlayback)
            {
                base.HandlePlayback();
            }
            else
            {
                if (DialogParams.Retry)
                {
                    // The flag is written on the params object itself, so later handling through
                    // the same object sees playback enabled.
                    DialogParams.EnablePlayback = true;
                    base.HandlePlayback();
                }
                else
                {
                    DialogParams.DialogResult = DialogResult.Cancel;
                    ApplyRecordedData();
                }
            }
        }

        /// <summary>
        /// A new ControlWrapper is built on every call, so the control is located afresh each time
        /// the property is read or written.
        /// </summary>
        string GetEditControlText(int nIDDlgItem, int countVistaEdit)
        {
            ControlWrapper control;
            if (DialogSubType == LoginDialogType.Win7Style)
            {
                control = new ControlWrapper(IEDialogWindow.FindVistaControl("Edit", countVistaEdit));
            }
            else
            {
                control = new ControlWrapper(hUserName, nIDDlgItem);
            }

            return control.WindowText;
        }

        void SetEditControlText(int nIDDlgItem, int countVistaEdit, string value)
        {
            ControlWrapper control;
            if (DialogSubType == LoginDialogType.Win7Style)
            {
                control = new ControlWrapper(IEDialogWindow.FindVistaControl("Edit", countVistaEdit));
            }
            else
            {
                control = new ControlWrapper(hUserName, nIDDlgItem);
            }

            control.WindowText = value;
        }
    }

    /// <summary>
    /// Login handler for XAML credential windows, working on the UI Automation element taken from
    /// the window handle at construction.
    /// </summary>
    public class LoginXamlDialogHandler : CredentialsXamlDialogHandler
    {
        AutomationElement _element;
        nint _handle;

        public LoginXamlDialogHandler(WindowWrapper wrapper, DialogHook dialogHook) : base(wrapper, dialogHook)
        {
            _handle = wrapper.Handle;
            _element = AutomationElement.FromHandle(_handle);
            DialogType = DialogType.Login;
            object obj = dialogHook.DialogSettings.LoginDialogParams;
            DialogHook.SetDefaultDialogParams(this, DialogType, DialogSubType, ref obj);
            SetDialogParams(obj as LoginDialogParams);
        }

        public override Type HookDialogClass => typeof(LoginDialogForm);
        public LoginDialogParams DialogParams
        {
            get { return base.DialogParams as LoginDialogParams; }
        }
        void SetDialogParams(LoginDialogParams obj)
        {
            base.DialogParams = obj;
        }

        /// <summary>
        /// Plain stored values: unlike the Win32 handler, these do not read or write the dialog,
        /// and ApplyRecordedData takes its text from DialogParams instead.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        string _userName;

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        string _password;

        /// <summary>
        /// Searches all descendants for the automation ids userNameInput and passwordInput, inserts
        /// the saved text into each, then presses the button matching the recorded result.
        /// </summary>
        protected override void ApplyRecordedData()
        {
            System.Threading.Thread.Sleep(100);

            var userNameNode = _element.FindFirst(TreeScope.Descendants, new PropertyCondition(AutomationElement.AutomationIdProperty, "userNameInput"));
            InsertText(userNameNode, DialogParams.UserName);
            System.Threading.Thread.Sleep(100);
            var passwordNode = _element.FindFirst(TreeScope.Descendants, new PropertyCondition(AutomationElement.AutomationIdProperty, "passwordInput"));
            InsertText(passwordNode, DialogParams.Password);
            PressButton(_element, DialogParams.DialogResult);
        }

        protected override void HandleRecording()
        {
            // Raises the window without taking focus before base recording starts.
            WinFormsUtils.BringToFrontWithoutActivating(_handle);
            base.HandleRecording();
        }

        /// <summary>
        /// Follows the same decision path as the Win32 handler: empty user name, then
        /// EnablePlayback, then Retry, otherwise cancel.
        /// </summary>
        protected override void HandlePlayback()
        {
            if (string.IsNullOrEmpty(DialogParams.UserName))
            {
                if (DialogHook.MacroManager.Player.ScriptingInterface)
                {
                    var msg = $"No credentials data for '{DialogType}' dialog found in macro's body.";
                    Logger.WriteLog(msg);
                    DialogParams.DialogResult = DialogResult.Cancel;
                    ApplyRecordedData();
                    if (!DialogHook.MacroManager.Player.IgnoreErrors)
                        DialogHook.MacroManager.Player.DeferredException = new MacroSaysException(msg);
                }
                return;
            }

            if (DialogParams.EnablePlayback)
            {
                base.HandlePlayback();
            }
            else
            {
                if (DialogParams.Retry)
                {
                    DialogParams.EnablePlayback = true;
                    base.HandlePlayback();
                }
                else
                {
                    DialogParams.DialogResult = DialogResult.Cancel;
                    ApplyRecordedData();
                }
            }

        }

        /// <summary>
        /// Function checks is window a login dialog one
        /// </summary>
        public static bool IsThisDialogType(WindowWrapper wrapper)
        {
            // The window is activated and given 300 ms before the search. The result is true only
            // if both automation ids are found.
            var element = AutomationElement.FromHandle(wrapper.Handle);
            new WindowWrapper(wrapper.Handle).Activate();

            var loginEdit = new PropertyCondition(AutomationElement.AutomationIdProperty, "userNameInput");
            var passwordEdit = new PropertyCondition(AutomationElement.AutomationIdProperty, "passwordInput");

            System.Threading.Thread.Sleep(300);
            var loginControl = element.FindFirst(TreeScope.Descendants, loginEdit);
            var passwordControl = element.FindFirst(TreeScope.Descendants, passwordEdit);
            return (loginControl != null && passwordControl != null);
        }
    }
}

/*
 * Automates a login dialog by reading and writing its user name and password fields and pressing
 * its buttons during playback. The constructor loads recorded parameters through the DialogHook.
 * Reading DialogSubType during construction also detects the dialog style, because the base value
 * is still unset at that point. For styles other than Win7Style, it then caches the handle of
 * dialog item 1002, which the edit controls are looked up under. UserName and Password route each
 * read or write to either a Vista-style edit found by ordinal or a native control found by id.
 * Which one depends on the detected style.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using valdaNia.DialogManager.Entities.DialogParams;
using valdaNia.DialogManager.Entities.Enums;
using valdaNia.DialogManager.WinUI;
using valdaNia.Utils.Helpers;

namespace valdaNia.DialogManager.Logic
{
    public class LoginDialogHandler : BaseDialogHandler
    {
        /// <summary>
        /// Parent handle for the native edit controls (ids 1003 and 1005); it is assigned only for
        /// non-Win7Style dialogs, and only that path reads it.
        /// </summary>
        IntPtr _nativeControlHwnd;

        public LoginDialogHandler(WindowWrapper window, DialogHook dialogHook) : base(window, dialogHook)
        {
            DialogType = DialogType.Login;

            object dialogParams = dialogHook.DialogSettings.LoginDialogParams;
            DialogHook.FillRecordedDialogParams(DialogType, (int) DialogSubType, ref dialogParams);
            DialogParams = dialogParams as LoginDialogParams;
            
            // Get window handles to set controls text
            if (DialogSubType != LoginDialogType.Win7Style)
            {
                _nativeControlHwnd = IEDialogWindow.GetDlgItem(1002);
            }
        }

        public override Type HookDialogClass
        {
            get { return typeof (LoginDialogForm); }
        }

        public LoginDialogParams DialogParams
        {
            get { return base.DialogParams as LoginDialogParams; }
            private set { base.DialogParams = value; }
        }

        public LoginDialogType DialogSubType
        {
            get
            {
                // A negative base value means the style has not been detected yet; detection runs
                // once and the result is cached as an int. It is cached even if the window turned
                // out not to match, in which case the fallback is ComboStyle.
                if (base.DialogSubType < 0)
                {
                    LoginDialogType dialogSubType;
                    bool result = IsThisDialogType(IEDialogWindow, out dialogSubType);
                    base.DialogSubType = (int) dialogSubType;
                }

                return (LoginDialogType) base.DialogSubType;
            }
        }

        public string UserName
        {
            // 1003 is the native control id; 1 is the ordinal of the Vista-style Edit control used
            // on Win7Style dialogs.
            get { return GetControlStringByDialogSubType(1003, 1); }
            set { SetControlStringByDialogSubType(1003, 1, value); }
        }

        public string Password
        {
            // Same routing as UserName, with native id 1005 and the second Vista-style Edit.
            get { return GetControlStringByDialogSubType(1005, 2); }
            set { SetControlStringByDialogSubType(1005, 2, value); }
        }

        public static bool IsThisDialogType(WindowWrapper window)
        {
            LoginDialogType dialogSubType;

            return IsThisDialogType(window, out dialogSubType);
        }

        public static bool IsThisDialogType(WindowWrapper window, out LoginDialogType dialogSubType)
        {
            // On major version 6 or later, a #32770 child dialog holding exactly two Edit controls
            // marks Win7Style; the 100 ms sleep gives that child time to create its controls
            // before they are counted.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                IntPtr wnd = window.GetChildWindow(IntPtr.Zero, "#32770", null);
                if (wnd != IntPtr.Zero)
                {
                    Thread.Sleep(100);
                    WindowWrapper directUiWindow = new WindowWrapper(wnd);
                    if (directUiWindow.CountVistaControls("Edit") == 2)
                    {
                        dialogSubType = LoginDialogType.Win7Style;
                        return true;
                    }
                }

            }

            // Fallback style: the result then depends only on the classic dialog item ids tested
            // below.
            dialogSubType = LoginDialogType.ComboStyle;
            
            return window.TestDlgItems(new int[] { 1, 2, 1001, 1002, 1009 });
        }

        protected override void ApplyRecordedData()
        {
            // Each step is separated by a 100 ms pause so the dialog can process one change before
            // the next. Win7Style passes the extra values 2 and 3 to ClickButton.
            Thread.Sleep(100);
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

        protected override void HandlePlayback()
        {
            // Without a recorded user name, nothing is replayed and the dialog is left to the
            // user.
            if (string.IsNullOrEmpty(DialogParams.UserName))
            {
                return;
            }

            if (!DialogParams.EnablePlayback)
            {
                // With Retry set, playback is switched on and left to the base handler; because
                // the flag is changed in place, later calls go straight to the else branch.
                if (DialogParams.Retry)
                {
                    DialogParams.EnablePlayback = true;
                    base.HandlePlayback();
                }
                else
                {
                    // Otherwise the recorded values are still typed in, but with the result forced
                    // to Cancel, so the dialog is dismissed rather than confirmed.
                    DialogParams.DialogResult = DialogResult.Cancel;
                    ApplyRecordedData();
                }
            } 
            else
            {
                base.HandlePlayback();
            }
        }

        /// <summary>
        /// Builds a fresh wrapper on every call, so the control is looked up again each time rather
        /// than held between reads.
        /// </summary>
        private string GetControlStringByDialogSubType(int id, int iDlgItem)
        {
            ControlWrapper control;
        
            if (DialogSubType == LoginDialogType.Win7Style)
            {
                control = new ControlWrapper(IEDialogWindow.FindVistaControl("Edit", iDlgItem));
            }
            else
            {
                control = new ControlWrapper(_nativeControlHwnd, id);
            }
        
            return control.WindowText;
        }

        private void SetControlStringByDialogSubType(int id, int iDlgItem, string windowText)
        {
            ControlWrapper control;

            if (DialogSubType == LoginDialogType.Win7Style)
            {
                control = new ControlWrapper(IEDialogWindow.FindVistaControl("Edit", iDlgItem)); 
            }
            else
            {
                control = new ControlWrapper(_nativeControlHwnd, id);
            }

            control.WindowText = windowText;
        }
    }
}

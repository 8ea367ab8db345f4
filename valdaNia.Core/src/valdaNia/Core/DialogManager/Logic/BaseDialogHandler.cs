/*
 * Base class for handlers that act on one detected browser dialog. Execute picks recording or
 * playback from the hook's IsRecording flag. In recording, a helper form of the HookDialogClass
 * type may be shown and waited on until it or the dialog closes. In both modes subclasses act on
 * the dialog through ApplyRecordedData. In playback, recorded params are applied once and then
 * disabled. If playback is not enabled during a scripting run, the dialog is logged, canceled and
 * may leave a deferred script exception. Buttons are clicked by control ID, or on Vista and later
 * by the index of a DirectUIHWND control.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Exceptions;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.DialogManager.WinUI;
using valdaNia.Core.Helpers;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.DialogManager.Logic
{
    public abstract class BaseDialogHandler
    {
        public static class Constants
        {
            public const string MsgInvalidDialogWindow = "Window passed to Dialog Handler doesn't exist";
            public const int UIAccessDelay = 100;
            /// <summary>
            /// The poll period in milliseconds for the wait loop in HandleRecordingHook.
            /// </summary>
            public const int WindowCheckInterval = 50;

            public const string NormalDialogClass = "#32770";
            public const string SpecialDialogClass = "Internet Explorer_TridentDlgFrame";
            public const string NotificationBarClass = "Frame Notification Bar";
            public const string CredentialDialogXamlClass = "Credential Dialog Xaml Host";

            /// <summary>
            /// {0} takes the upper-cased dialog type and {1} is either empty or ' with text "..."'.
            /// </summary>
            public const string MsgNoHandler = "A {0} dialog{1} was detected, but no command was found to handle it. Canceling.";
        }

        private DialogHook _DialogHook;

        private WindowWrapper _DialogWindow;
        private AccessibleWrapper _DialogAccessibility;

        private BaseDialogForm _HookDialog;

        private DialogType _DialogType;
        private BaseDialogParams _DialogParams;
        /// <summary>
        /// -1 is the value until a subclass sets a sub type.
        /// </summary>
        private int _DialogSubType;

        private string _DialogText;

        public abstract Type HookDialogClass
        {
            get;
        }

        protected abstract void ApplyRecordedData();

        protected BaseDialogHandler(WindowWrapper window, DialogHook dialogHook)
        {
            // The window must still exist when the handler is built; otherwise
            // DialogManagerException is thrown.
            if (!window.IsWindow())
            {
                throw new DialogManagerException(Constants.MsgInvalidDialogWindow);
            }

            IEDialogWindow = window;
            DialogHook = dialogHook;
            DialogSubType = -1;
        }

        public DialogHook DialogHook
        {
            get { return _DialogHook; }
            private set { _DialogHook = value; }
        }

        public WindowWrapper IEDialogWindow
        {
            get { return _DialogWindow; }
            protected set { _DialogWindow = value; }
        }

		/// <summary>
		/// Found lazily and cached. When no notification bar child exists the result is null, and
		/// because ?? treats null as missing, the lookup runs again on every access.
		/// </summary>
		public AccessibleWrapper IEDialogAccessible => _DialogAccessibility ?? (_DialogAccessibility = GetDialogAccessible(IEDialogWindow));

		public BaseDialogForm HookDialogForm
        {
            get { return _HookDialog; }
            protected set { _HookDialog = value; }
        }

        public DialogType DialogType
        {
            get { return _DialogType; }
            protected set { _DialogType = value; }
        }

        public BaseDialogParams DialogParams
        {
            get { return _DialogParams; }
            protected set { _DialogParams = value; }
        }

        public int DialogSubType
        {
            get { return _DialogSubType; }
            protected set { _DialogSubType = value; }
        }

        protected virtual string DialogText
        {
            get { return _DialogText; }
            set { _DialogText = value; }
        }

        public void Execute()
        {
            if (DialogHook.IsRecording)
            {
                HandleRecording();
            }
            else
            {
                HandlePlayback();
            }
        }

        protected virtual void HandlePlayback()
        {
            // A dialog without enabled playback is acted on only in a scripting run; otherwise it
            // is left untouched.
            if (DialogParams.EnablePlayback == false)
            {
                if (DialogHook.MacroManager.Player.ScriptingInterface)
                {
                    // With DialogText "Save" the message reads 'A <TYPE> dialog with text "Save"
                    // was detected, ...'; with empty text the clause is omitted.
                    string dialogText = String.IsNullOrEmpty(DialogText) ? String.Empty : String.Format(@" with text ""{0}""", DialogText);
                    string errorString = String.Format(Constants.MsgNoHandler, DialogType.ToString().ToUpperInvariant(), dialogText);
                    Logger.WriteLog(errorString);

                    // Cancel is set before ApplyRecordedData so that the subclass dismisses the
                    // dialog with the negative result.
                    DialogParams.DialogResult = DialogResult.Cancel;
                    ApplyRecordedData();
                    if (DialogHook.MacroManager.Player.IgnoreErrors == false)
                    { // if not ignoring errors - hold exception
                        // The exception is stored instead of thrown here, so the dialog is still
                        // dismissed and the player can raise it later.
                        DialogHook.MacroManager.Player.DeferredException = new ScriptException(errorString);
                    }
                }
            }
            else
            {
                ApplyRecordedData();

                // The params are consumed, so unless EnablePlayback is set again, the next
                // playback through these params takes the unhandled branch.
                DialogParams.EnablePlayback = false;
            }
        }

		protected virtual void HandleRecording()
		{
            // The helper window is skipped when placement is Hidden or this dialog opts out. The
            // recorded data is applied either way.
            if (DialogHook.DialogSettings.HookDialogPlacement != HookDialogPlacement.Hidden && DialogParams.EnableOurHookDialog)
                HandleRecordingHook();

			ApplyRecordedData();
		}

		protected virtual void ClickButton(int controlId)
        {
            new ControlWrapper(IEDialogWindow, controlId).ClickButton(true);
        }

        protected virtual void ClickButton(DialogResult dialogResult, int idPositive, int idNegative)
        {
            // IsPositiveResult decides between the two control IDs.
            int controlId = dialogResult.IsPositiveResult()
                                ? idPositive
                                : idNegative;
            ClickButton(controlId);
        }

        protected virtual void ClickButton(DialogResult dialogResult, int idPositive, int idNegative, int vistaIndexPositive, int vistaIndexNegative)
        {
            // Before Vista the classic control IDs are used and the index arguments are ignored.
            if (VersionHelper.IsWindowsVistaOrLater() == false)
            {
                ClickButton(dialogResult, idPositive, idNegative);
                return;
            }

            int vistaBtnIndex = dialogResult.IsPositiveResult()
                                    ? vistaIndexPositive
                                    : vistaIndexNegative;

            IntPtr ctlHwnd = IEDialogWindow.FindVistaControl(@"DirectUIHWND", vistaBtnIndex);
            // Index -12 is the window ID slot (GWLP_ID), so the found DirectUI control gets an ID
            // before ControlWrapper clicks it.
            User32Dll.SetWindowLongPtr(ctlHwnd, -12, new IntPtr(0xCAFE));
            new ControlWrapper(ctlHwnd).ClickButton(true);
        }

        protected static AccessibleWrapper GetDialogAccessible(WindowWrapper ieDialogWindow)
        {
            // Returns null when the dialog has no notification bar child, unlike
            // NotificationBarWrapper, which throws in that case.
            var hwnd = ieDialogWindow.GetChildWindow(IntPtr.Zero, Constants.NotificationBarClass, null);
            return hwnd != IntPtr.Zero ? new AccessibleWrapper(hwnd) : null;
        }

		private DialogResult HandleRecordingHook()
		{
            // HookDialogClass must name a BaseDialogForm subtype with a parameterless constructor;
            // otherwise CreateInstance or the cast throws.
            HookDialogForm = (BaseDialogForm)Activator.CreateInstance(HookDialogClass);
            HookDialogForm.DialogHandler = this;

            if (DialogHook.DialogSettings.HookDialogPlacement == HookDialogPlacement.CenterScreen)
            {
                HookDialogForm.StartPosition = FormStartPosition.CenterScreen;
            }

            // Show is modeless, so the loop below keeps this call blocked until the form or the
            // browser dialog goes away.
            HookDialogForm.Show();
            HookDialogForm.BringToFront();
            var dylgBoxWindow = new WindowWrapper(HookDialogForm.Handle);

            do
            {
                // Every 50 ms messages are run through WaitHelper so that the form stays
                // responsive while this thread waits.
                Thread.Sleep(Constants.WindowCheckInterval);
                WaitHelper.RunMessageLoop(PeekMessageOption.PM_NOREMOVE);
                // If the browser dialog disappears first, the helper form is closed and the wait
                // ends.
                if (!IEDialogWindow.IsWindow())
                {
                    HookDialogForm.Close();
                    break;
                }
            } while (dylgBoxWindow.IsWindow());

            // HandleRecording ignores this result and applies the recorded data regardless.
            return HookDialogForm.DialogResult;
		}
	}
}

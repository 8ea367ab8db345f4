using System;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Exceptions;
using valdaNia.Core.Entities;
using valdaNia.Core.DialogManager.WinUI;
using valdaNia.Core.Helpers;
using valdaNia.Core.Interfaces;
using valdaNia.Core.Logic;
using mshtml;
using SendKeys = valdaNia.Core.DialogManager.Helpers.SendKeys;

namespace valdaNia.Core.DialogManager.Logic
{
    /// <summary>
    /// Handles a web page dialog (a browser dialog frame showing a page): plays the macro file of
    /// ONWEBPAGEDIALOG on the dialog's page, then sends it the key sequence; {WAIT n} and {CLOSE}
    /// in the sequence come back here.
    /// </summary>
    public class WebPageDialogHandler : BaseDialogHandler, IExtraKeyCommandsHandler
    {
        private const string ServerWindowClass = "Internet Explorer_Server";

        public WebPageDialogHandler(WindowWrapper window, DialogHook dialogHook) : base(window, dialogHook)
        {
            DialogType = DialogType.WebPage;
            object obj = dialogHook.DialogSettings.WebPageDialogParams;
            DialogHook.SetDefaultDialogParams(this, DialogType, DialogSubType, ref obj);
            base.DialogParams = obj as WebPageDialogParams;
        }

        public override Type HookDialogClass => typeof(WebPageDialogForm);

        public new WebPageDialogParams DialogParams => base.DialogParams as WebPageDialogParams;

        /// <summary>
        /// Every dialog frame that is not an error dialog shows a web page.
        /// </summary>
        public static bool IsThisDialogType(WindowWrapper window)
        {
            return window.ClassName == Constants.SpecialDialogClass;
        }

        /// <summary>
        /// Waits, up to the page timeout, until the dialog holds its page window.
        /// </summary>
        public void WaitUntilLoaded()
        {
            DateTime end = DateTime.Now.AddMilliseconds(DialogHook.MacroManager.Player.TimeoutPage);
            while (GetServerWindow() == IntPtr.Zero && IEDialogWindow.IsWindow() && DateTime.Now < end)
            {
                Thread.Sleep(Constants.WindowCheckInterval);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Sends the keys to the dialog's page.
        /// </summary>
        public void PlayKeySequence(string keySequence)
        {
            IntPtr target = GetServerWindow();
            SendKeys.Send(target != IntPtr.Zero ? target : IEDialogWindow.Handle, keySequence, this);
        }

        /// <summary>
        /// Gives the dialog the focus again, after the hook dialog has taken it.
        /// </summary>
        public void RestoreOriginalFocus()
        {
            IEDialogWindow.Activate();
        }

        public void CloseDialogWindow()
        {
            IEDialogWindow.Close();
        }

        public void Wait(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        protected override void ApplyRecordedData()
        {
            WaitUntilLoaded();
            if (!string.IsNullOrEmpty(DialogParams.MacroFile))
            {
                PlayMacroFile(DialogParams.MacroFile);
            }
            PlayKeySequence(DialogParams.KeySequence ?? string.Empty);
        }

        /// <summary>
        /// While the manager's target dialog window is set, its Player is the dialog player and
        /// the page commands act on the dialog's page. A failure goes to the main player.
        /// </summary>
        private void PlayMacroFile(string macroFile)
        {
            MacroManager manager = DialogHook.MacroManager;
            IHTMLDocument2 document = IEUtils.IEDOMFromhWnd(GetServerWindow());
            int errorCode;
            string errorText;
            manager.TargetHTMLDialogWindow = document.parentWindow;
            try
            {
                MacroPlayer dialogPlayer = manager.Player;
                errorCode = dialogPlayer.Play(new Macro(macroFile));
                errorText = dialogPlayer.ErrorText;
            }
            finally
            {
                manager.TargetHTMLDialogWindow = null;
            }
            if (errorCode < 0)
            {
                manager.Player.DeferredException = new DialogManagerException(errorText, errorCode);
            }
        }

        private IntPtr GetServerWindow()
        {
            return IEDialogWindow.GetChildWindow(IntPtr.Zero, ServerWindowClass, null);
        }
    }
}

using System;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.WinUI;
using valdaNia.Core.Helpers;
using valdaNia.Core.Interfaces;
using SendKeys = valdaNia.Core.DialogManager.Helpers.SendKeys;

namespace valdaNia.Core.DialogManager.Logic
{
    /// <summary>
    /// Handles a web page dialog (a browser dialog frame showing a page) by sending it the key
    /// sequence of ONWEBPAGEDIALOG; {WAIT n} and {CLOSE} in the sequence come back here.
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
            PlayKeySequence(DialogParams.KeySequence);
        }

        private IntPtr GetServerWindow()
        {
            return IEDialogWindow.GetChildWindow(IntPtr.Zero, ServerWindowClass, null);
        }
    }
}

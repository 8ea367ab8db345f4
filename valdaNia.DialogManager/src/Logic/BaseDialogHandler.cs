/*
 * Drives a single browser dialog window in either recording or playback mode, as the DialogHook
 * chooses. A subclass supplies the hook form type and ApplyRecordedData. Execute sends control to
 * HandleRecording, which may first show that hook form and wait for it to close, or to
 * HandlePlayback, which applies recorded data once. The ClickButton overloads press the dialog
 * button that matches a DialogResult, by control id or, on Windows 6 and later, by position in a
 * toolbar.
 */
using System;
using System.Windows.Forms;
using valdaNia.DialogManager.Entities.DialogParams;
using valdaNia.DialogManager.Entities.Enums;
using valdaNia.DialogManager.Exceptions;
using valdaNia.DialogManager.Helpers;
using valdaNia.DialogManager.WinUI;
using valdaNia.Utils.Helpers;
using valdaNia.Utils.WinApi.Declarations;

namespace valdaNia.DialogManager.Logic
{
    public abstract class BaseDialogHandler
    {
        public static class Constants
        {
            public const string MsgInvalidDialogWindow = "Window passed to Dialog Handler doesn't exist";
            public const int UIAccessDelay = 100;
            public const int WindowCheckInterval = 50;
			public const string NormalDialogClass = "#32770";
			public const string SpecialDialogClass = "Internet Explorer_TridentDlgFrame";
        }

		private const string VistaToolbarClass = "<vista-toolbar-class>";
		private const int GWL_ID = -12;
		private const int ToolbarButtonId = 0xCAFE;

	    private DialogHook m_dialogHook;

		public DialogHook DialogHook
		{
			get { return m_dialogHook; }
			private set { m_dialogHook = value; }
		}

		private WindowWrapper m_IEDialogWindow;

        public WindowWrapper IEDialogWindow
        {
            get { return m_IEDialogWindow; }
            protected set { m_IEDialogWindow = value; }
        }

		private HookDialogForm m_hookDialogForm;

        public HookDialogForm HookDialogForm
        {
            get { return m_hookDialogForm; }
            protected set { m_hookDialogForm = value; }
        }

		private DialogType m_dialogType;

        public DialogType DialogType
        {
            get { return m_dialogType; }
            protected set { m_dialogType = value; }
        }

		private BaseDialogParams m_dialogParams;

        public BaseDialogParams DialogParams
        {
            get { return m_dialogParams; }
            protected set { m_dialogParams = value; }
        }

		private int m_dialogSubType;

        public int DialogSubType
        {
            get { return m_dialogSubType; }
            protected set { m_dialogSubType = value; }
        }

        /// <summary>
        /// Must be a HookDialogForm type with a public parameterless constructor, because
        /// RecordHookDialog creates it through Activator and casts the result.
        /// </summary>
        public abstract Type HookDialogClass { get; }

		private readonly Object m_locker = new Object();

		protected BaseDialogHandler(WindowWrapper window, DialogHook dialogHook)
        {
            // Construction fails at once if the handle no longer names a window, so every handler
            // starts with a live dialog.
            if (!window.IsWindow())
                throw new DialogManagerException(Constants.MsgInvalidDialogWindow);

            IEDialogWindow = window;
            DialogHook = dialogHook;

            // The sub-type stays at -1 until it is set through the protected setter.
            DialogSubType = -1;
        }

        public void Execute()
        {
            // Check Hook state
            if (DialogHook.IsRecording == true)
            {
                HandleRecording();
            }
            else
            {
                HandlePlayback();
            }
        }

        protected abstract void ApplyRecordedData();

        protected virtual void HandlePlayback()
        {
			if (DialogParams.EnablePlayback == true)
			{
				ApplyRecordedData();
			}

			// This is cleared even when playback was already off, so a second Execute on the same
			// parameters does not apply the data again.
			DialogParams.EnablePlayback = false;
        }

        protected virtual void HandleRecording()
        {
            // Check window position
            if (DialogHook.DialogSettings.HookDialogPlacement != HookDialogPlacement.Hidden)
            {
                // The hook form is shown only when placement is not Hidden and these parameters
                // ask for it. RecordHookDialog blocks until the form closes, so ApplyRecordedData
                // below runs after the user has finished with it.
                if (DialogParams.ShowHookDialog == true)
                {
					RecordHookDialog();
                }
            }

            // Handle custom data
            ApplyRecordedData();
        }

        protected virtual void ClickButton(DialogResult dialogResult, Int32 idPositive, Int32 idNegative)
        {
            // Abort or Retry make IsPositiveResult throw, so only OK, Yes, None, Cancel and No
            // lead to a click.
            int id = dialogResult.IsPositiveResult() ? idPositive : idNegative;

            ControlWrapper button = new ControlWrapper(IEDialogWindow, id);
            button.ClickButton(true);
        }

        protected virtual void ClickButton(DialogResult dialogResult, Int32 idPositive, Int32 idNegative, Int32 vistaIndexPositive, Int32 vistaIndexNegative)
        {
			// We have special rules for Vista here. Check OS version.
			if (System.Environment.OSVersion.Version.Major < 6)
			{
				ClickButton(dialogResult, idPositive, idNegative);

				return;
			}

            // Select index based on the dialog result
            int index = dialogResult.IsPositiveResult() ? vistaIndexPositive : vistaIndexNegative;

            IntPtr button = IEDialogWindow.FindVistaControl(VistaToolbarClass, index);

            // GWL_ID selects the control-id slot, so the found toolbar button gets ToolbarButtonId
            // as its id before it is clicked.
            User32Dll.SetWindowLongPtr(button, GWL_ID, (IntPtr)ToolbarButtonId);

            // Click the button
            ControlWrapper toolbarButton = new ControlWrapper(button);
            toolbarButton.ClickButton(true);
        }

		private DialogResult RecordHookDialog()
		{
			// Create HookForm instance
			HookDialogForm = (HookDialogForm)Activator.CreateInstance(HookDialogClass);
			HookDialogForm.DialogHandler = this;

			if (DialogHook.DialogSettings.HookDialogPlacement == HookDialogPlacement.CenterScreen)
			{
				HookDialogForm.StartPosition = FormStartPosition.CenterScreen;
			}

			// Show Dialog form to user
			HookDialogForm.Show();
			HookDialogForm.BringToFront();

			WindowWrapper wrapperObject = new WindowWrapper(HookDialogForm.Handle);

			// Polls every WindowCheckInterval (50 ms) and pumps messages with DoEvents so the
			// non-modal form stays responsive. The loop ends when the form's window is destroyed,
			// or it closes the form itself if the browser dialog disappears first.
			do
			{
				System.Threading.Thread.Sleep(Constants.WindowCheckInterval);
				System.Windows.Forms.Application.DoEvents();

				// We can interrupt recording because IE could have been closed, etc.
				if (!IEDialogWindow.IsWindow())
				{
					HookDialogForm.Close();
					break;
				}
			}
			while (wrapperObject.IsWindow());

			return HookDialogForm.DialogResult;
		}
	}
}

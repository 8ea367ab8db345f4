using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Exceptions;
using valdaNia.Core.DialogManager.WinUI;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.DialogManager.Logic
{
	/// <summary>
	/// Save dialog hanlder.
	/// </summary>
	public class SaveDialogHandler : BaseDialogHandler
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveDialogHandler"/> class.
		///</summary>
		/// <param name="window">Dialog window</param>
		/// <param name="dialogHook">Dialog hook</param>
		public SaveDialogHandler(WindowWrapper window, DialogHook dialogHook)
			: base(window, dialogHook)
		{
			// The sub-type is detected lazily from the window, so reading DialogSubType here runs
			// the control-id probe once and caches the result in base.DialogSubType.
			DialogType = DialogType.Save;
			object currentParams;
			switch (DialogSubType)
			{
				case SaveDialogType.SaveAs:
				case SaveDialogType.Upload:
					currentParams = dialogHook.DialogSettings.SaveDialogParams;
					break;

				case SaveDialogType.SaveDownload:
					currentParams = dialogHook.DialogSettings.DownloadDialogParams.ChildSaveDialogParams;
					break;

				// IsThisDialogType only yields SaveAs, Upload or SaveDownload, so this is reached
				// only if the enum gains a value that is not mapped here.
				default:
					throw new ArgumentException();
			}
			// Settings stored per type and sub-type may replace the defaults picked above; the
			// cast leaves DialogParams null if the returned object is not SaveDialogParams.
			DialogHook.SetDefaultDialogParams(this, DialogType, (int)DialogSubType, ref currentParams);
			DialogParams = currentParams as SaveDialogParams;
		}
		#endregion

		#region Overrides

		///<inheritdoc/>
		public override Type HookDialogClass
		{
			get
			{
				switch (DialogSubType)
				{
					case SaveDialogType.Upload:
						return typeof(UploadDialogForm);

					default:
						return typeof(SaveDialogForm);
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the save dialog params.
		/// </summary>
		public SaveDialogParams DialogParams
		{
			get { return base.DialogParams as SaveDialogParams; }
			private set { base.DialogParams = value; }
		}

		/// <summary>
		/// Gets the save dialog type.
		/// </summary>
		public new SaveDialogType DialogSubType
		{
			get
			{
				// A negative base value means not yet detected; detection runs once and its result
				// is cached for later reads.
				if (base.DialogSubType < 0)
				{
					SaveDialogType type;
					// The return value is ignored, so a window that fails the probe still caches
					// SaveAs, the initial value of the out parameter.
					IsThisDialogType(IEDialogWindow, out type);
					base.DialogSubType = (int)type;
				}

				return (SaveDialogType)base.DialogSubType;
			}
		}

		/// <summary>
		/// Gets or sets the file name.
		/// </summary>
		public string FileName
		{
			get
			{
				ControlWrapper fileNameControl = new ControlWrapper(GetFileNameControl());
				return fileNameControl.WindowText;
			}

			set
			{
				ControlWrapper fileNameControl = new ControlWrapper(GetFileNameControl());

				// Setting the text alone may not notify the dialog; typing a space and deleting it
				// leaves the text unchanged but makes the control register an edit.
				fileNameControl.WindowText = value;
				// Pause so the text is in place before the keystrokes arrive.
				Thread.Sleep(100);
				fileNameControl.SendKey(Keys.Space);
				fileNameControl.SendKey(Keys.Back);
			}
		}

		/// <summary>
		/// Gets or sets the index of the selected file type from the list of file types the
		/// corresponding file save application supports.
		/// </summary>
		/// <value>Always one-based index.</value>
		public int FileTypeIndex
		{
			get
			{
				ControlWrapper fileTypeControl = new ControlWrapper(GetFileTypeControl());
				return fileTypeControl.GetSelectedComboBoxItem();
			}

			set
			{
				ControlWrapper fileTypeControl = new ControlWrapper(GetFileTypeControl());
				fileTypeControl.SetSelectedComboBoxItem(value);
			}
		}
		#endregion

		#region Methods - public

		/// <summary>
		/// Determines whether dialog with specific window represent SaveAs dialog class.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <returns>
		/// <c>true</c> if the dialog with the specified window represents SaveAs dialog class, otherwise <c>false</c>.
		/// </returns>
		public static bool IsThisDialogType(WindowWrapper window)
		{
			SaveDialogType type;
			return IsThisDialogType(window, out type);
		}

		/// <summary>
		/// Determines whether dialog with specific window represent SaveAs dialog class.
		/// </summary>
		/// <param name="window">The window.</param>
		/// <param name="dialogSubType">Type of the save dialog sub.</param>
		/// <returns><c>true</c> if the dialog with the specified wnd represents SaveAs dialog class, otherwise <c>false</c>.</returns>
		private static bool IsThisDialogType(WindowWrapper window, out SaveDialogType dialogSubType)
		{
			dialogSubType = SaveDialogType.SaveAs;
			int[] ctrlIdArray;

			// Major version 6 and above uses the newer dialog layout with a different set of
			// control ids; older systems use the classic ids.
			if (Environment.OSVersion.Version.Major >= 6)
			{
				ctrlIdArray = new[] { 1, 2, 1091, 1092, 1093, 1120, 1095, 1038 };
				if (!window.TestDlgItems(ctrlIdArray))
				{
					return false;
				}
			}
			else
			{
				ctrlIdArray = new[] { 1, 2, 1148, 1136, 1137, 1184 };
				if (!window.TestDlgItems(ctrlIdArray))
				{
					return false;
				}
			}

			// A save dialog owned by a download dialog is the save step of a download, so the
			// parent is checked before the upload test.
			WindowWrapper parent = new WindowWrapper(window.Parent);
			DownloadDialogType downloadDialogType;
			if (DownloadDialogHandler.IsThisDialogType(parent, out downloadDialogType))
			{
				dialogSubType = SaveDialogType.SaveDownload;
				return true;
			}

			// Upload dialogs show fewer child controls than Save As; the thresholds differ per
			// layout (below 3 on version 6 and above, below 4 on older ones).
			if (Environment.OSVersion.Version.Major >= 6)
			{
				if (GetControlsChildCount(window) < 3)
				{
					dialogSubType = SaveDialogType.Upload;
				}
			}
			else
			{
				if (GetControlsChildCount(window) < 4)
				{
					dialogSubType = SaveDialogType.Upload;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the name of the file type name for the given <see cref="SaveAsFormat"/>.
		/// </summary>
		/// <param name="format">The file type.</param>
		/// <returns>File type name string.</returns>
		public static string GetFileFormatString(SaveAsFormat format)
		{
			switch (format)
			{
				case SaveAsFormat.Cpl:
					return Resources.Strings.Dlg_SaveAsFormat_Cpl;

				case SaveAsFormat.Mht:
					return Resources.Strings.Dlg_SaveAsFormat_Mht;

				case SaveAsFormat.Htm:
				// UseDefault maps to the same type name as Htm.
				case SaveAsFormat.UseDefault:
					return Resources.Strings.Dlg_SaveAsFormat_Htm;

				case SaveAsFormat.Txt:
					return Resources.Strings.Dlg_SaveAsFormat_Txt;

				default:
					throw new InvalidEnumArgumentException(Resources.Strings.InvalidSaveFormat, (int)format, typeof(SaveAsFormat));
			}
		}

		/// <summary>
		/// Gets the file types.
		/// </summary>
		/// <returns>Array of file type descriptions.</returns>
		public IEnumerable<string> GetFileTypes()
		{
			try
			{
				ControlWrapper fileTypeControl;

				// The type list may fill after the dialog appears, so poll every 100 ms until it
				// has items; if the window closes meanwhile, an empty list is returned instead of
				// waiting forever.
				while (true)
				{
					if (!IEDialogWindow.IsWindow())
					{
						return new string[] { };
					}
					fileTypeControl = new ControlWrapper(GetFileTypeControl());
					if (fileTypeControl.GetComboBoxItemsCount() > 0)
					{
						break;
					}

					Thread.Sleep(100);
				}

				return fileTypeControl.GetComboBoxItems();
			}
			catch (Exception ex)
			{
				throw new DialogManagerException(Resources.Strings.Exception_FileTypesNotAvailable, ex);
			}
		}
		#endregion

		#region Methods - protected

		///<inheritdoc/>
		protected override void HandleRecording()
		{
			Thread.Sleep(100);
			string lastlySavedFileName = FileName;
			Thread.Sleep(100);
			// Dummy, workaround to preserve extension changed by later on filename adjusting
			FileName = DialogParams.Directory;
			Thread.Sleep(100);
			FileName = lastlySavedFileName;
			Thread.Sleep(100);

			bool showHookDialog = DialogParams.ShowHookDialog;

			// By default in recording dialog should be hooked.
			// But Windows displays some dialogs modally, and if we hook them its just hang
			// in this case we disable display of hook dialog but still allow error dialog
			// and asking for the user's data
			if (DialogSubType == SaveDialogType.Upload || DialogSubType == SaveDialogType.SaveDownload)
			{
				DialogParams.ShowHookDialog = false;
			}

			try
			{
				base.HandleRecording();
			}
			finally
			{
				DialogParams.ShowHookDialog = showHookDialog;
			}

			// Error dialog is hooked
			DialogHook.DialogSettings.ErrorDialogParams.ShowHookDialog = false;
		}

		///<inheritdoc/>
		protected override void ApplyRecordedData()
		{
			Thread.Sleep(100);
			// The format value doubles as the one-based index into the file type list, so enum
			// order must match the list order.
			if (DialogParams.FileFormat != SaveAsFormat.UseDefault)
			{
				FileTypeIndex = (int)DialogParams.FileFormat;
				Thread.Sleep(100);
			}

			// A recorded name is required; an empty one fails before anything is typed into the
			// dialog.
			if (string.IsNullOrEmpty(DialogParams.FileName))
			{
				throw new DialogManagerException(Resources.Strings.Exception_FileNameIsNull);
			}

			// The extension comes from the name currently shown in the dialog, not from the
			// recorded name.
			string origFile = Path.GetExtension(FileName);
			string fileNewname = Path.ChangeExtension(FileName, null);

			// Save as dialog file extensions may be hidden. On the record step
			// we got filename without extension and on saving we supply filename +
			// extension which may be not exactly the same as expected.
			// For the dialogs below it will cause problems with the next save dialog
			// occurred, due to proposed filename is being used as start filename.
			// In this case we use format, as such dialogs may appear before entering
			// the filename by user. User see extension prepopulated,
			// for other dialogs it's first filename occurrence.
			// This also allows to overwrite the filename with specific format.
			if (string.IsNullOrEmpty(origFile) && DialogSubType == SaveDialogType.SaveAs)
			{
				origFile = GetFileExtension(DialogParams.FileFormat);
			}

			string fullFileName = StringUtils.GetSaveAsFileName(DialogParams.Directory, DialogParams.FileName, DialogParams.Directory, fileNewname, origFile);
			// The combined name is written back to the params, so the stored value is the full
			// name actually used.
			DialogParams.FileName = fullFileName;
			Thread.Sleep(100);
			FileName = fullFileName;
			Thread.Sleep(100);
			// The recorded result chooses between the OK and Cancel buttons.
			ClickButton(DialogParams.DialogResult, (int)DialogResult.OK, (int)DialogResult.Cancel);
			Thread.Sleep(100);
		}

		private string GetFileExtension(SaveAsFormat format)
		{
			string result = string.Empty;

			switch (format)
			{
				// Cpl saves with the same extension as Htm; UseDefault falls through and gives an
				// empty string.
				case SaveAsFormat.Cpl:
				case SaveAsFormat.Htm:
					result = Resources.Strings.Dlg_SaveAsExtension_Htm;
					break;

				case SaveAsFormat.Mht:
					result = Resources.Strings.Dlg_SaveAsExtension_Mht;
					break;

				case SaveAsFormat.Txt:
					result = Resources.Strings.Dlg_SaveAsExtension_Txt;
					break;
			}

			return result;
		}

		#endregion

		#region Methods - private

		/// <summary>
		/// System property to access the file name.
		/// </summary>
		/// <returns>Handle of the control.</returns>
		private IntPtr GetFileNameControl()
		{
			return GetControl(1148, 1);
		}

		/// <summary>
		/// System property to access the file type.
		/// </summary>
		/// <returns>Handle of the control.</returns>
		private IntPtr GetFileTypeControl()
		{
			return GetControl(1136, 2);
		}

		/// <summary>
		/// On version 6 and above the control is looked up in the newer view first; if not found,
		/// or on older systems, the classic dialog item id is used.
		/// </summary>
		private IntPtr GetControl(int winXPControlId, int winSevenControlId)
		{
			if (Environment.OSVersion.Version.Major >= 6)
			{
				WindowWrapper left = new WindowWrapper(IEDialogWindow.GetChildWindow(IntPtr.Zero, "DUIViewWndClassName", null));
				string controlClass = "DirectUIHWND";

				IntPtr vistaControl = left.FindVistaControl(controlClass, winSevenControlId);
				if (vistaControl != IntPtr.Zero)
				{
					return vistaControl;
				}
			}

			return IEDialogWindow.GetDlgItem(winXPControlId);
		}

		/// <summary>
		/// The child-control count separates Upload from Save As dialogs; the view that is searched
		/// differs by system version.
		/// </summary>
		private static int GetControlsChildCount(WindowWrapper window)
		{
			string controlClass = "DirectUIHWND";
			int result = window.CountChildControls(controlClass);

			result += window.CountChildControls("StaticWndclass");

			if (Environment.OSVersion.Version.Major >= 6)
			{
				WindowWrapper left = new WindowWrapper(window.GetChildWindow(IntPtr.Zero, "DUIViewWndClassName", null));
				left = new WindowWrapper(left.GetChildWindow(IntPtr.Zero, "DirectUIWindowClass", null));

				// The inner view may be missing, so it is counted only if its handle is found.
				if (left.Handle != IntPtr.Zero)
				{
					result += left.CountVistaControls(controlClass);
				}
			}
			else
			{
				WindowWrapper left = new WindowWrapper(window.GetChildWindow(IntPtr.Zero, "ShellViewWndClass", null));

				if (left.Handle != IntPtr.Zero)
				{
					result += left.CountChildControls(controlClass);
				}
			}

			return result;
		}

		#endregion
	}
}

/*
 * Parses a print command's printer number, button and optional save-as path and, on play, sets up
 * the dialog hook's print dialog. When a save-as path is given, it also sets up the save dialog.
 * The DialogShow handler chains the dialog watchers. When the print dialog appears, the print
 * watcher stops and the save-print-output watcher starts. When a save-or-cancel message box then
 * appears, that watcher stops, and a background wait runs until all dialog hook threads finish or
 * the browser closes. If that wait times out, a deferred page-timeout error is recorded.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Loc;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class OnPrintCommand : Command
	{
		#region Properties

		public override string Name
		{
			get { return Localization.GetString(41602); }
		}

		protected override Regex Regex
		{
			get { return new Regex(Localization.GetString(41601), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase); }
		}

		public int PrinterNumber
		{
			get
			{
				// Parsing runs once and the result is cached. The setter writes the cache
				// directly, so no parsing is done. An empty value or the localized default token
				// gives 0. A non-number, zero or a negative number throws BadParameterException.
				if (_printerId == null)
				{
					var printerIdParam = Matches[Localization.GetString(41603)].Value ?? string.Empty;
					printerIdParam = MacroManager.Instance.Player.Variables.ExpandVariables(printerIdParam);

					var printerId = 0;
					if (string.IsNullOrEmpty(printerIdParam) || printerIdParam == Localization.GetString(41607))
					{
						printerId = 0; // 0 - default printer
					}
					else if (!int.TryParse(printerIdParam, out printerId) || printerId <= 0)
					{
						throw new BadParameterException(Localization.GetString(41604));
					}
					_printerId = printerId;
				}
				return _printerId ?? 0;
			}
			set
			{
				_printerId = value;
			}
		}
		private int? _printerId;

		public string Button
		{
			get
			{
				if (_button == null)
				{
					_button = Matches[Localization.GetString(40701)].Value ?? string.Empty;
					_button = MacroManager.Instance.Player.Variables.ExpandVariables(_button);
					// The button is upper-cased after expansion. An empty result falls back to the
					// localized default button name.
					_button = _button.ToUpperInvariant();
					if (_button.Length == 0)
					{
						_button = Localization.GetString(41605);
					}
				}
				return _button;
			}
			set
			{
				_button = value;
			}
		}
		private string _button;

		public string Saveas
		{
			get
			{
				if (_saveas == null)
				{
					_saveas = Matches[Localization.GetString(40703)].Value ?? string.Empty;
					_saveas = MacroManager.Instance.Player.Variables.ExpandVariables(_saveas);
				}
				return _saveas;
			}
			set
			{
				_saveas = value;
			}
		}
		private string _saveas;

		#endregion

		protected override void DoPlay()
		{
			var dialogHook = MacroManager.Instance.DialogHook;

			//Print dialog
			var printDialogParams = dialogHook.DialogSettings.PrintDialogParams;
			printDialogParams.EnablePlayback = true;
			// Printer numbers are 1-based but PrinterIndex is 0-based. For example, "3" gives
			// index 2, and the default printer (0) gives -1.
			printDialogParams.PrinterIndex = PrinterNumber - 1;
			printDialogParams.DialogResult = DialogResultHelper.ToDialogResult(Button);

			// The handler is subscribed before the print watcher starts, so the first dialog it
			// brings up is seen.
			dialogHook.DialogShow += dialogHook_DialogShow;

			if (!string.IsNullOrEmpty(Saveas))
			{
				SetupSaveOptions(Saveas);
			}

			dialogHook.IEPrintDialogWatcher?.StartWatching();
		}

		private void dialogHook_DialogShow(object sender, DialogShowEventArgs e)
		{
			var macroManager = e.DialogHook.MacroManager;
			if (e.DialogType == DialogType.Print)
			{
				e.DialogHook.IEPrintDialogWatcher?.StopWatching();
				e.DialogHook.IESavePrintOutputDialogWatcher?.StartWatching();

				macroManager.WaitHelper.Wait(100);
			}

			if (!string.IsNullOrEmpty(Saveas) &&
				e.DialogType == DialogType.Save &&
				e.DialogSubType == SaveSubType.MessageBoxSaveOrCancel)
			{
				e.DialogHook.IESavePrintOutputDialogWatcher?.StopWatching();
				macroManager.WaitHelper.Wait(100);

				macroManager.InvokeHelper.InvokeAsync(() =>
				{
					// WaitUntil returns false when TimeoutDownload runs out. A timeout is reported
					// only when the handler is a SaveDialogHandler. The error is stored as
					// DeferredException rather than thrown because this code runs inside the
					// asynchronous invocation. TimeoutDownload is divided by 1000 for the message,
					// so a value of 60000 is shown as 60.
					if (!macroManager.WaitHelper.WaitUntil(
						() => DialogHookThread.ThreadCount == 0 || macroManager.Player.BrowserClosed,
						macroManager.Player.TimeoutDownload) &&
						e.DialogHandler is SaveDialogHandler)
					{
						macroManager.Player.DeferredException = new PageTimeoutException(
							this,
							string.Format(Localization.GetString(41606), macroManager.Player.TimeoutDownload / 1000),
							MacroErrorCodes.PageTimeout);
						return;
					}

					macroManager.WaitHelper.Wait(100);
					_ = macroManager.Player.BrowserClosed;
				});
			}
		}

		private void SetupSaveOptions(string filePath)
		{
			var saveDialogParams = MacroManager.Instance.DialogHook.DialogSettings.SaveDialogParams;
			saveDialogParams.EnablePlayback = true;
			// A rooted path is split into its own directory and file name. For a relative path,
			// only the file name is kept and the downloads folder is used. For example,
			// "C:\out\a.pdf" gives directory "C:\out" and file "a.pdf", while "sub\a.pdf" saves
			// "a.pdf" in the downloads folder.
			saveDialogParams.Directory = Path.IsPathRooted(filePath) ? Path.GetDirectoryName(filePath) : MacroManager.Instance.Directories.FolderDownloads;
			saveDialogParams.FileName = Path.GetFileName(filePath);
			saveDialogParams.FileFormat = SaveAsFormat.UseDefault;
			saveDialogParams.DialogResult = DialogResultHelper.ToDialogResult(Button);
		}
	}
}

using System;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Exceptions;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Loc;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class OnScriptErrorCommand : Command
	{
		private static DialogHook _hookedDialogHook;

		public OnScriptErrorCommand()
		{
		}

		public OnScriptErrorCommand(string arguments)
			: base(arguments)
		{
		}

		#region class Constants

		public static class Constants
		{
			public const string CommandName = "ONSCRIPTERROR";
			public const string MsgInvalidPosParam = "POS parameter must be positive integer number.";
			public const string MsgInvalidContinueParam = "{0} value of the CONTINUE parameter is not supported.";
			public const string MsgStopOnDialogManagerError = "Script error detected but ONSCRIPTERROR/ONERRORDIALOG CONTINUE=NO was specified.";
		}

		#endregion

		#region Properties

		public override string Name
		{
			get { return Localization.GetString(41001); }
		}

		protected override Regex Regex
		{
			get { return new Regex(Localization.GetString(41000), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase); }
		}

		public bool Continue
		{
			get
			{
				// Compared in upper case, so the parameter is case-insensitive; a missing value
				// makes ToUpperInvariant fail.
				string continueParam = Matches[Localization.GetString(40202)].Value.ToUpperInvariant();

				if (continueParam == Localization.GetString(40104))
				{
					_continue = true;
				}
				else if (continueParam == Localization.GetString(40502))
				{
					_continue = false;
				}
				else
				{
					throw new BadParameterException(string.Format(Localization.GetString(41002), continueParam));
				}
				// Re-parsed on every read; the field does not cache.
				return _continue.Value;
			}
		}
		private bool? _continue;

		#endregion

		protected override void DoPlay()
		{
			var dialogHook = MacroManager.Instance.DialogHook;

			//ErrorDialog
			var dialogParams = dialogHook.DialogSettings.ErrorDialogParams;
			dialogParams.EnablePlayback = true;
			dialogParams.Continue = Continue;

			// With CONTINUE=NO, playback is stopped after the error dialog closes, through a
			// deferred exception, while the current settings still disallow continuing. The
			// handler is added once per dialog hook.
			if (Continue == false && _hookedDialogHook != dialogHook)
			{
				_hookedDialogHook = dialogHook;
				dialogHook.DialogClosed += (sender, e) =>
				{
					// ErrorXamlDialog can be a stub if there is a ScriptError
					// therefore checking the DialogType is to ensure that the DialogHandler is an original ErrorDialogHandler
					if (e.DialogType == DialogType.Error && dialogHook.DialogSettings.ErrorDialogParams.Continue == false)
						dialogHook.MacroManager.Player.DeferredException = new DialogManagerAbortException(Localization.GetString(41100));
				};
			}
		}
	}
}

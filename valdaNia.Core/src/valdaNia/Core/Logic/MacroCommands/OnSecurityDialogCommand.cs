/*
 * Parses a security dialog command's button and continue flag and, on play, writes them into the
 * shared SecurityDialogParams so that the dialog hook can answer security dialogs. When continuing
 * is not allowed, a DialogClosed handler is added that aborts the macro. A static field that all
 * instances share makes sure each dialog hook gets this handler only once.
 */
using System;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Exceptions;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Loc;
using valdaNia.Core.DialogManager.Entities.Enums;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class OnSecurityDialogCommand : Command
	{
		/// <summary>
		/// Shared by every instance. It holds the last dialog hook that received the abort handler,
		/// so replaying the command on the same hook does not subscribe again.
		/// </summary>
		private static DialogHook _hookedDialogHook;

		public override string Name
		{
			get { return Localization.GetString(41702); }
		}

		protected override Regex Regex
		{
			get { return new Regex(Localization.GetString(41000), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase); }
		}

		public string Button
		{
			get
			{
				if (_button == null)
				{
					// The button is upper-cased after expansion. Unlike the print command, an
					// empty value is kept as it is and has no default.
					_button = Matches[Localization.GetString(40701)].Value ?? string.Empty;
					_button = MacroManager.Instance.Player.Variables.ExpandVariables(_button);
					_button = _button.ToUpperInvariant();
				}
				return _button;
			}
			set
			{
				_button = value;
			}
		}
		private string _button;

		public bool Continue
		{
			get
			{
				// The value is compared exactly as matched. It is parsed again on every read and
				// overwrites _continue. Any value other than the two localized tokens throws
				// BadParameterException, so DoPlay can fail on this line.
				string continueParam = Matches[Localization.GetString(40202)].Value;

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
					throw new BadParameterException(string.Format(Localization.GetString(41703), continueParam));
				}
				return _continue.Value;
			}
		}
		private bool? _continue;

		protected override void DoPlay()
		{
			var dialogHook = MacroManager.Instance.DialogHook;

			//SecurityDialog
			var securityDialogParams = dialogHook.DialogSettings.SecurityDialogParams;
			securityDialogParams.EnablePlayback = true;
			securityDialogParams.DialogResult = DialogResultHelper.ToDialogResult(Button);
			securityDialogParams.Continue = Continue;

			// With CONTINUE=NO, closing a security dialog aborts the macro through a deferred
			// exception, since the close handler runs on the dialog's own thread, while the
			// current settings still disallow continuing. The handler is added once per dialog hook.
			if (Continue == false && _hookedDialogHook != dialogHook)
			{
				_hookedDialogHook = dialogHook;
				dialogHook.DialogClosed += (sender, e) =>
				{
					// The condition reads the settings at the time the dialog closes. A later
					// command that sets Continue back to true therefore disables the abort without
					// removing the handler.
					if (e.DialogType == DialogType.Security && dialogHook.DialogSettings.SecurityDialogParams.Continue == false)
						dialogHook.MacroManager.Player.DeferredException = new MacroAbortException();
				};
			}
		}
	}
}

/*
 * Configures how script error dialogs are answered, from an ONERRORDIALOG line with BUTTON and
 * CONTINUE values. DoPlay writes the button's dialog result and the continue flag into the hook's
 * shared ErrorDialogParams. With CONTINUE=NO it also attaches one static handler to the hook's
 * DialogClosed event. When an error dialog closes, that handler sets a deferred exception on the
 * player. With CONTINUE=YES the handler is detached.
 */
using System;
using System.Text.RegularExpressions;
using valdaNia.DialogManager.Exceptions;
using valdaNia.DialogManager.Helpers;
using valdaNia.DialogManager.Logic;
using valdaNia.Engine.Exceptions;
using valdaNia.Utils.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
	public class OnErrorDialogCommand : Command
	{
		public static class Constants
		{
			public const string CommandName = "ONERRORDIALOG";

			public const string MsgInvalidPosParam = "POS parameter must be positive integer number.";

			public const string MsgInvalidContinueParam = "{0} value of the CONTINUE parameter is not supported.";

			public const string MsgStopOnDialogManagerError = "Script error detected but ONERRORDIALOG .. CONTINUE=NO was specified.";
		};

		#region Fields

		private string buttonValue;
		private bool? continueValue;
		/// <summary>
		/// One static delegate instance is shared by every command, so the removal in DoPlay takes
		/// away exactly what an earlier command attached.
		/// </summary>
		private static EventHandler<DialogClosedEventArgs> onErrorDialogHandler = onErrordDialogClosed;

		#endregion

		#region Constructors

		public OnErrorDialogCommand() { }

		public OnErrorDialogCommand(string arguments) : base(arguments) { }

		#endregion

		#region Parameters

		public override string Name
		{
			get { return Constants.CommandName; }
		}
		protected override Regex Regex
		{
			get
			{
				return new Regex(@"^\s*(?<name>ONERRORDIALOG)((?# Button parameter)" +
				                 @"\s+BUTTON=" +
				                 @"(?<btn>(?<btnParam>[-\w$%{}]+)))(?# Continue parameter)" +
				                 @"\s+CONTINUE=" +
				                 @"(?<cont>(?<contParam>[-\w$%{}]+))$",
				                 RegexOptions.IgnoreCase | RegexOptions.Compiled);
			} // get
		} // Regex

		public string Button
		{
			get
			{
				if (buttonValue == null)
				{
					buttonValue = Parameters["btn"].Value ?? String.Empty;
					buttonValue = MacroManager.Instance.Player.Variables.ExpandVariables(buttonValue);
					buttonValue = buttonValue.ToUpperInvariant();
				}
				return buttonValue;
			}
			set { buttonValue = value; }
		} // BUTTON

		public bool Continue
		{
			get
			{
				if (!continueValue.HasValue)
				{
					// Variables are expanded before matching, so a variable may supply YES or NO.
					string value = MacroManager.Instance.Player.Variables.ExpandVariables(Parameters["cont"].Value ?? String.Empty);
					// The match ignores case, like the regex.
					switch (value.ToUpperInvariant())
					{

					case "YES":
						continueValue = true;
						break;

					case "NO":
						continueValue = false;
						break;

					default:
						// Any other value throws. The result is cached only after a valid match,
						// so a bad value throws on every read.
						throw new Exceptions.BadParameterException(String.Format(Constants.MsgInvalidContinueParam, value));
					}
				}
				return continueValue.Value;
			}
		} // CONTINUE

		#endregion

		#region DoPlay & DoStop

		protected override void DoPlay()
		{
			var dialogHook = MacroManager.Instance.DialogHook;

			var parameters = dialogHook.DialogSettings.ErrorDialogParams;

			parameters.EnablePlayback = true;
			parameters.DialogResult = DialogResultHelper.ToDialogResult(Button);

			parameters.Continue = Continue;

			// Removing before adding keeps at most one subscription however many ONERRORDIALOG
			// commands run, and a later CONTINUE=YES command cancels an earlier NO.
			dialogHook.DialogClosed -= onErrorDialogHandler;
			if (Continue) return;
			// Stop executing macro on dialog manager error
			dialogHook.DialogClosed += onErrorDialogHandler;
		}

		private static void onErrordDialogClosed(object sender, DialogClosedEventArgs e)
		{
			// Closed dialogs of other types are ignored; only error dialogs trigger the stop.
			if (e.DialogType == DialogManager.Entities.Enums.DialogType.Error)
			{
				// The abort is stored as the player's DeferredException rather than thrown from
				// inside the event handler.
				MacroManager.Instance.Player.DeferredException = new DialogManagerAbortException(Constants.MsgStopOnDialogManagerError);
			}
		}

		#endregion
	}
	// OnErrorDialogCommand
}

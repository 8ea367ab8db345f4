/*
 * Turns an ONDIALOG macro line into a JavaScript-dialog playback entry for the dialog hook. The
 * regex requires POS, BUTTON and CONTENT in that order. Each parameter property reads its captured
 * group on first use, expands macro variables and caches the result, so later reads reuse that
 * value. DoPlay builds one entry per command and stores it in the hook's shared JS dialog
 * parameter list, keyed by position, so a run of consecutive ONDIALOG commands adds up to one set
 * of answers.
 */
using System;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class OnDialogCommand : Command
	{
		public static class Constants
		{
			public const string CommandName = "ONDIALOG";

			public const string MsgInvalidPosParam = "POS parameter must be positive integer number";
		}

		#region Fields

		private string buttonValue;
		private string contentValue;
		private int? posValue;

		#endregion

		#region Constructors

		public OnDialogCommand() { }

		public OnDialogCommand(string arguments) : base(arguments) { }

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
				// CONTENT is the last parameter and its character class also allows spaces, ':',
				// '#', '=', '/' and '.', so it takes the rest of the line up to the end anchor.
				return new Regex(@"^\s*(?<name>ONDIALOG)((?# Pos parameter)" +
								 @"\s+POS=" +
								 @"(?<pos>(?<posParam>[-\w$%{}]+)))(?# Button parameter)" +
								 @"\s+BUTTON=" +
								 @"(?<btn>(?<btnParam>[-\w$%{}]+))(?# Content parameter)" +
								 @"\s+CONTENT=" +
								 @"(?<con>(?<conParam>[-\w$%:{}#=/. ]+))$",
								 RegexOptions.IgnoreCase | RegexOptions.Compiled);
			} // get
		} // Regex

		public int Pos
		{
			get
			{
				// The value is parsed only on first read; a value assigned through the setter
				// skips parsing entirely.
				if (!posValue.HasValue)
				{
					string value = Parameters["pos"].Value ?? String.Empty;
					value = MacroManager.Instance.Player.Variables.ExpandVariables(value);
					int pos;
					// Variables are expanded before parsing, so POS=3 or a variable holding "3"
					// both give 3, while "0", "-1" or non-numeric text throw.
					if (!Int32.TryParse(value, out pos) || pos <= 0)
					{
						throw new Exceptions.BadParameterException(Constants.MsgInvalidPosParam);
					}
					posValue = pos;
				}
				return posValue ?? 0;
			}
			set { posValue = value; }
		} // POS

		public string Button
		{
			get
			{
				if (buttonValue == null)
				{
					buttonValue = Parameters["btn"].Value ?? String.Empty;
					buttonValue = MacroManager.Instance.Player.Variables.ExpandVariables(buttonValue);
					// The value is upper-cased so the later conversion to a dialog result sees a
					// single spelling.
					buttonValue = buttonValue.ToUpperInvariant();
				}
				return buttonValue;
			}
			set { buttonValue = value; }
		} // BUTTON

		public string Content
		{
			get
			{
				if (contentValue == null)
				{
					contentValue = Parameters["con"].Value ?? String.Empty;
					// Reserved characters are restored before variable expansion, and the trim
					// comes last so whitespace produced by either step is dropped.
					contentValue = StringUtils.RestoreReservedCharacters(contentValue, false);
					contentValue = MacroManager.Instance.Player.Variables.ExpandVariables(contentValue);
					contentValue = contentValue.Trim();
				}
				return contentValue;
			}
		} // CONTENT

		#endregion

		#region DoPlay

		protected override void DoPlay()
		{
			var dialogHook = MacroManager.Instance.DialogHook;

			var parameters = dialogHook.DialogSettings.JSDialogParams;

			// Reset JS dialog count
			if (Index == 0 || !(Macro.Commands[Index - 1] is OnDialogCommand))
			{
				// Only the first command of a run of adjacent ONDIALOG commands clears the list
				// and the counter; the later ones add to what it started.
				DialogManager.Logic.JSDialogHandler.InvokeCounter = 0;
				parameters.Clear();
			}

			var param = new DialogManager.Entities.DialogParams.JSDialogParams
			            {
				            EnablePlayback = true,
				            EditText = Content,
				            Position = Pos,
				            DialogResult = DialogResultHelper.ToDialogResult(Button)
			            };

			// A second entry for the same POS replaces the earlier one, so the list keeps at most
			// one entry per position.
			var p = parameters.Find(e => e.Position == Pos);
			if (p != null)
			{
				parameters.Remove(p);
			}
			parameters.Add(param);
		} // DoPlay

		#endregion
	} // OnDialogCommand
}

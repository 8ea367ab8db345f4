/*
 * Sets how the print dialog is answered during playback, from an ONPRINT line with a P printer
 * number and a BUTTON value. Both values are parsed on first read and cached. DoPlay then writes
 * them into the hook's shared PrintDialogParams.
 */
using System;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class OnPrintCommand : Command
	{
		public static class Constants
		{
			public const string CommandName = "ONPRINT";

			public const string MsgInvalidPrinterParam = "P parameter must be a positive integer number, empty string or *";
		};

		#region Fields

		private int? printerNoValue;
		private string buttonValue;

		#endregion

		#region Constructors

		public OnPrintCommand() { }

		public OnPrintCommand(string arguments) : base(arguments) { }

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
				return new Regex(@"^\s*(?<name>ONPRINT)" +	// Printer parameter
								 @"((?#optional)\s+P=" +
								 @"(?<print>(?<printNo>[\w$%{}]+)))(?#button parameter)?" +
								 @"\s+BUTTON=" +
								 @"(?<btn>(?<btnParam>[-\w$%{}]+))$",
								 RegexOptions.IgnoreCase | RegexOptions.Compiled);
			}
		}

		public int PrinterNumber
		{
			get
			{
				if (!printerNoValue.HasValue)
				{
					string value = Parameters["printNo"].Value ?? String.Empty;
					value = MacroManager.Instance.Player.Variables.ExpandVariables(value);
					int printerNo;
					// An empty value or "*" maps to 0, which DoPlay turns into PrinterIndex -1.
					// Any other value must be a positive integer: "2" gives index 1, while "0" or
					// "abc" throw.
					if(String.IsNullOrEmpty(value)||value =="*")
					{
						printerNo = 0;
					}
					else if (!Int32.TryParse(value, out printerNo) || printerNo <= 0)
					{
						throw new BadParameterException(Constants.MsgInvalidPrinterParam);
					}
					printerNoValue = printerNo;
				}
				return printerNoValue ?? 0;
			}
			set { printerNoValue = value; }
		} // Printer Number

		public string Button
		{
			get
			{
				if (buttonValue == null)
				{
					// Variables are expanded before upper-casing, so a variable holding "cancel"
					// becomes "CANCEL".
					buttonValue = Parameters["btn"].Value ?? String.Empty;
					buttonValue = MacroManager.Instance.Player.Variables.ExpandVariables(buttonValue);
					buttonValue = buttonValue.ToUpperInvariant();
					if (buttonValue.Length == 0) // not set or empty
					{
						buttonValue = "OK"; // dialog should be closed
					}

				}
				return buttonValue;
			}
			set { buttonValue = value; }
		} // Button

		#endregion

		#region DoPlay

		protected override void DoPlay()
		{
			DialogHook dialogHook = MacroManager.Instance.DialogHook;

			var parameters = dialogHook.DialogSettings.PrintDialogParams;

			parameters.EnablePlayback = true;
			parameters.PrinterIndex = PrinterNumber - 1; // PrinterIndex is zero-based, but valdaNia uses 1-based P parameter
			// The upper-cased button text is converted by DialogResultHelper; an empty BUTTON has
			// already become "OK" by this point.
			parameters.DialogResult = DialogResultHelper.ToDialogResult(Button);
		} // DoPlay

		#endregion
	} // OnPrintCommand
}

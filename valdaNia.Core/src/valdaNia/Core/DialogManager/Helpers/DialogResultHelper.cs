using System;
using System.ComponentModel;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.Enums;

namespace valdaNia.Core.DialogManager.Helpers
{
	/// <summary>
	/// DialogResult helper class. The functionality is useful when dealing with MessageBox macro command
	/// </summary>
	public static class DialogResultHelper
	{
		/// <summary>
		/// Determines whether [is positive result] [the specified dialog result].
		/// </summary>
		/// <param name="dialogResult">The dialog result.</param>
		/// <returns>
		///   <c>true</c> if [is positive result] [the specified dialog result]; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsPositiveResult(this DialogResult dialogResult)
		{
			// Abort, Retry and Ignore are deliberately treated as unsupported rather than mapped
			// to either side, so callers must not pass them.
			switch (dialogResult)
			{
				case DialogResult.OK:
				case DialogResult.Yes:
					return true;
				case DialogResult.None:
				case DialogResult.Cancel:
				case DialogResult.No:
					return false;
				case DialogResult.Abort:
				case DialogResult.Retry:
				case DialogResult.Ignore:
				default:
					throw new InvalidEnumArgumentException("dialogResult", (int) dialogResult, typeof (DialogResult));
			}
		}

		/// <summary>
		/// Converts the DialogResult to button name (string) based on the specified DialogType
		/// </summary>
		/// <param name="dialogResult">The dialog result.</param>
		/// <param name="dialogType">Type of the dialog.</param>
		/// <returns></returns>
		public static string ToButton(this DialogResult dialogResult, DialogType dialogType)
		{
			// Evaluated before the type switch, so an unsupported DialogResult throws even for a
			// valid dialog type.
			bool isPositiveResult = dialogResult.IsPositiveResult();

			switch (dialogType)
			{
				case DialogType.Print:
					return isPositiveResult ? valdaNia.Core.Constants.MsgPrintButton : valdaNia.Core.Constants.MsgCancelButton;
				case DialogType.Save:
				case DialogType.Download:
					return isPositiveResult ? valdaNia.Core.Constants.MsgSaveButton : valdaNia.Core.Constants.MsgCancelButton;
				case DialogType.JavaScript:
				case DialogType.Security:
				case DialogType.Error:
					// These dialog types answer with Yes/No rather than OK/Cancel, so a negative
					// result maps to the No button, not Cancel.
					return isPositiveResult ? valdaNia.Core.Constants.MsgYesButton : valdaNia.Core.Constants.MsgNoButton;
				case DialogType.Certificate:
					return isPositiveResult ? valdaNia.Core.Constants.MsgOkButton : valdaNia.Core.Constants.MsgCancelButton;
				default:
					throw new InvalidEnumArgumentException("dialogType", (int) dialogType, typeof (DialogType));
			}
		}

		/// <summary>
		/// Converts string constant to DialogResult value
		/// </summary>
		/// <param name="button">The button name constant.</param>
		/// <returns></returns>
		public static DialogResult ToDialogResult(this string button)
		{
			// Matching is case-insensitive only if the button constants are upper-case; a null
			// button throws before any case is tried.
			switch (button.ToUpperInvariant())
			{
				case valdaNia.Core.Constants.MsgOkButton:
					return DialogResult.OK;
				// Save and Print both map to OK, so converting back with ToButton yields the
				// button for the given dialog type, not necessarily the original name.
				case valdaNia.Core.Constants.MsgSaveButton:
					return DialogResult.OK;
				case valdaNia.Core.Constants.MsgPrintButton:
					return DialogResult.OK;
				case valdaNia.Core.Constants.MsgCancelButton:
					return DialogResult.Cancel;
				case valdaNia.Core.Constants.MsgYesButton:
					return DialogResult.Yes;
				case valdaNia.Core.Constants.MsgNoButton:
					return DialogResult.No;
				default:
					throw new ArgumentException(string.Format(Constants.MsgUnsupportedButtonParam, button));
			}
		}

		/// <summary>
		/// Defines string constants for IE dialogs
		/// </summary>
		public static class Constants
		{
			/// <summary>
			/// Message represents invalid BUTTON parameter
			/// </summary>
			public const string MsgUnsupportedButtonParam = "{0} value of the BUTTON parameter is not supported";
		}
	}
}

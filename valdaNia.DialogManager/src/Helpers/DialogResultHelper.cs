/*
 * Translates between WinForms DialogResult values and the upper-case button names used to drive a
 * dialog, keyed on the dialog type. IsPositiveResult splits results into positive and negative.
 * ToButton picks the name for that side for each DialogType, and ToDialogResult parses a name
 * back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using valdaNia.DialogManager.Entities.Enums;

namespace valdaNia.DialogManager.Helpers
{
    public static class DialogResultHelper
    {
        public static bool IsPositiveResult(this DialogResult dialogResult)
        {
            switch (dialogResult)
            {
                case DialogResult.OK:
                case DialogResult.Yes:
                    return true;

                case DialogResult.None:
                case DialogResult.Cancel:
                case DialogResult.No:
                    return false;

                default:
                    // Abort, Retry, Ignore and any other value count as neither positive nor
                    // negative, so they end here instead of being guessed.
                    throw new InvalidEnumArgumentException("dialogResult", (int)dialogResult, typeof(DialogResult));
            }
        }

        public static string ToButton(this DialogResult dialogResult, DialogType dialogType)
        {
            bool isPositive = dialogResult.IsPositiveResult();

            switch (dialogType)
            {
                case DialogType.Download:
                case DialogType.Save:
                    return isPositive ? "SAVE" : "DONTSAVE";

                case DialogType.Print:
                    // Print uses "OK" for a positive result but "DONTSAVE" for a negative one, and
                    // ToDialogResult turns "DONTSAVE" into Cancel, not No.
                    return isPositive ? "OK" : "DONTSAVE";

                case DialogType.Error:
                case DialogType.JavaScript:
                case DialogType.Security:
                    return isPositive ? "YES" : "NO";

                case DialogType.Certificate:
                    return isPositive ? "SAVE" : "DONTSAVE";

                default:
                    throw new InvalidEnumArgumentException("dialogType", (int)dialogType, typeof(DialogType));
            }
        }

        public static DialogResult ToDialogResult(this string button)
        {
            // Button names to standart dialog results

            const string SAVE = "SAVE";
            const string OK = "OK";
            const string YES = "YES";
            const string NO = "NO";
            const string CANCEL = "CANCEL";
            const string DONT_SAVE = "DONTSAVE";

            // Matching ignores case, so "save", "Ok" and "yes" all give OK. The mapping loses
            // detail: Cancel on an Error dialog becomes "NO" and comes back as No.
            switch (button.ToUpperInvariant())
            {
                case SAVE:
                case OK:
                case YES:
                    return DialogResult.OK;

                case NO:
                    return DialogResult.No;

                case CANCEL:
                case DONT_SAVE:
                    return DialogResult.Cancel;
            }

            // Any other name, including an empty one, ends here.
            throw new ArgumentException(string.Format(Constants.MsgUnsupportedButtonParam, button));
        }

        public static class Constants
        {
            public const string MsgUnsupportedButtonParam = "{0} value of the BUTTON parameter is not supported";
        }
    }
}

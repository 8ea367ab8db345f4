/*
 * Gives dialog results a yes/no meaning and converts between results and button captions in both
 * directions. IsAffirmative sorts a result into affirmative or negative, and GetResultMessage uses
 * that verdict to pick a caption for a dialog type. ParseDialogResult maps a caption back to OK,
 * Cancel, Yes or No.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.Enums;

internal static class DialogResultExtensions
{
    public static bool IsAffirmative(this DialogResult action)
    {
        switch (action)
        {
            case DialogResult.Yes:
            case DialogResult.OK:
                return true;
            case DialogResult.None:
            case DialogResult.Cancel:
            case DialogResult.No:
                return false;
            case DialogResult.Abort:
            case DialogResult.Retry:
            case DialogResult.Ignore:
            default:
                // Abort, Retry, Ignore and any value outside the enumeration throw, so callers may
                // pass only the five handled results.
                throw new InvalidEnumArgumentException("result", (Int32)action, typeof(DialogResult));
        }
    }

    public static String GetResultMessage(this DialogResult action, DialogType type)
    {
        // The result is classified before the type is checked, so an unsupported result throws
        // even for a supported type. Example: Print with Cancel gives the save dialog's cancel
        // caption.
        bool result = action.IsAffirmative();
        switch (type)
        {
            case DialogType.Login:
            default:
                // Login and any unlisted type have no caption pair and throw.
                throw new InvalidEnumArgumentException("typeEnum", (Int32)type, typeof(DialogType));
            case DialogType.Save:
            case DialogType.Download:
                return result ? KNOWN_DIALOG_STRINGS.SAVE_DLG_OK_BUTTON_CAPTION : KNOWN_DIALOG_STRINGS.SAVE_DLG_CANCEL_BUTTON_CAPTION;
            case DialogType.Print:
                return result ? KNOWN_DIALOG_STRINGS.PRINT_DLG_OK_BUTTON_CAPTION : KNOWN_DIALOG_STRINGS.SAVE_DLG_CANCEL_BUTTON_CAPTION;
            case DialogType.JavaScript:
            case DialogType.Security:
            case DialogType.Error:
                return result ? KNOWN_DIALOG_STRINGS.YES_BUTTON_CAPTION : KNOWN_DIALOG_STRINGS.NO_BUTTON_CAPTION;
            case DialogType.Certificate:
                return result ? KNOWN_DIALOG_STRINGS.CERTIFICATE_DLG_OK_BUTTON_CAPTION : KNOWN_DIALOG_STRINGS.SAVE_DLG_CANCEL_BUTTON_CAPTION;
        }
    }

    public static DialogResult ParseDialogResult(this String buttonCaption)
    {
        // The caption is upper-cased before comparison, so mixed-case input matches; a caption
        // matching none of the constants throws ArgumentException.
        switch (buttonCaption.ToUpperInvariant())
        {
            case KNOWN_DIALOG_STRINGS.CERTIFICATE_DLG_OK_BUTTON_CAPTION:
            case KNOWN_DIALOG_STRINGS.PRINT_DLG_OK_BUTTON_CAPTION:
            case KNOWN_DIALOG_STRINGS.SAVE_DLG_OK_BUTTON_CAPTION:
                return DialogResult.OK;
            case KNOWN_DIALOG_STRINGS.SAVE_DLG_CANCEL_BUTTON_CAPTION:
                return DialogResult.Cancel;
            case KNOWN_DIALOG_STRINGS.YES_BUTTON_CAPTION:
                return DialogResult.Yes;
            case KNOWN_DIALOG_STRINGS.NO_BUTTON_CAPTION:
                return DialogResult.No;
            default:
                throw new ArgumentException(String.Format("Unknown dialog response action: {0}", buttonCaption));
        }
    }
}

namespace valdaNia.Core.DialogManager.Resources
{
    // The dialog manager's texts. No resource file of them is in the tree; these are plain texts
    // saying what each one is about.

    /// <summary>
    /// Texts and names matched against the browser's dialogs, and error texts.
    /// </summary>
    public static class Strings
    {
        // File type names of the browser's Save Webpage dialog
        public const string Dlg_SaveAsFormat_Cpl = "Webpage, complete (*.htm;*.html)";
        public const string Dlg_SaveAsFormat_Mht = "Web Archive, single file (*.mht)";
        public const string Dlg_SaveAsFormat_Htm = "Webpage, HTML only (*.htm;*.html)";
        public const string Dlg_SaveAsFormat_Txt = "Text File (*.txt)";

        public const string Dlg_SaveAsExtension_Htm = ".htm";
        public const string Dlg_SaveAsExtension_Mht = ".mht";
        public const string Dlg_SaveAsExtension_Txt = ".txt";

        public const string InvalidSaveFormat = "format";
        public const string Exception_FileTypesNotAvailable = "The file types of the save dialog cannot be read.";
        public const string Exception_FileNameIsNull = "No file name is given for the save dialog.";
        public const string Exception_CertificatesNotAvailable = "The certificates of the certificate dialog cannot be read.";

        // Separators of the certificate rows written to the log
        public const string Comma = ", ";
        public const string Comma2 = "; ";

        // Window class of the pane that holds the credential prompt's content
        public const string CredentialUIContolTypeClassName = "CredentialUIControl";
    }

    /// <summary>
    /// Log and error texts of the XAML credential and certificate prompts.
    /// </summary>
    public static class Messages
    {
        public const string CertificateDialogFound = "Certificate dialog found.";
        public const string ApplyYesButton = "Pressing the OK button of the dialog.";
        public const string ApplyNoButton = "Pressing the Cancel button of the dialog.";
        public const string LinkNotFoundInDialog = "The link to the certificate list was not found in the dialog.";
        // {0} how the certificate is picked, {1} number of certificates, {2} index or thumbprint, {3} the certificate
        public const string CertificateSelectionMessage = "Selecting a certificate {0}: {1} certificates, wanted {2}, found {3}.";
        public const string SelectionByIndexMessage = "by index";
        public const string SelectionByThumbprintMessage = "by thumbprint";
        public const string UserSelectionCPException = "The certificate given in the macro is not in the dialog's list.";
        public const string UserSelectionCPTException = "No certificate with thumbprint {0} is in the dialog's list.";
        public const string CPFoundWithDetails = "Certificate found: {0}.";
        public const string MultipleCertificatesFoundWithDetails = "{0} certificates match: {1}.";
        public const string CPElementFoundWithDetails = "Certificate selected: {0}.";
        public const string HandlingRecording = "Recording the certificate dialog.";
    }

    /// <summary>
    /// Automation ids of the XAML credential and certificate prompts' controls.
    /// </summary>
    public static class Ids
    {
        public const string OkButton = "OkButton";
        public const string CancelButton = "CancelButton";
        public const string ViewCertificateLink = "ViewCertificateLink";
    }
}

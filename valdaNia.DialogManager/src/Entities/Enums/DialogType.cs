using System;
using valdaNia.Utils.Helpers;

namespace valdaNia.DialogManager.Entities.Enums
{
    /// <summary>
    /// Each handler should atleast implement one of the below dialog classifications.
    /// </summary>
    public enum DialogType
    {
        Save,
        Print,
        Download,
        Login,
        JavaScript,
        Security,
        Certificate,
        Error,
        WebPage,
        Progress
    }

    /// <summary>
    /// The print, upload and file-chooser dialogs are mostly called and controlled by the original pages,
    /// while Save, download, progress dialogs are the actively controlled by Microsoft Windows API.
    /// Therefore, for download-type dialogs, there is an extra state. For example the typical sequence is;
    /// BeforeDownload -> DownloadProgress -> AfterDownload
    /// </summary>
    public enum DownloadDialogType
    {
        /// <summary>
        /// Members are declared in the order a download passes through them.
        /// </summary>
        BeforeDownload,
        DownloadProgress,
        AfterDownload
    }

    public enum ErrorDialogType
    {
        Win32Style,
        IEStyle,
        SimpleError,
        SaveError,
        ProgressError,
        DownloadError
    }

    public enum JSDialogType
    {
        /// <summary>
        /// The values are explicit, so reordering the members keeps their numbers.
        /// </summary>
        Alert = 0,
        Confirm = 1,
        Prompt = 2,
        BrowserConfirm = 3
    }

    public enum LoginDialogType
    {
        /// <summary>
        /// Values start at 1, so default(LoginDialogType), which is 0, matches no named member.
        /// </summary>
        ComboStyle = 1,
        Win7Style = 2
    }

    public enum ProgressDialogType
    {
        Save,
        Download
    }


    /// <summary>
    /// Corresponds to the formats in the Save dialog.
    /// </summary>
    public enum SaveAsFormat
    {
        /// <summary>
        /// UseDefault is -1 so it stays apart from the format values, which start at 0.
        /// </summary>
        UseDefault = -1,
        Cpl = 0,
        Mht = 1,
        Htm = 2,
        Txt = 3,
        /// <summary>
        /// All has the value 1, the same as Mht, so the two compare equal and converting either
        /// back to a name can yield either one.
        /// </summary>
        All = 1
    }

    /// <summary>
    /// Some dialogs have similar controls and actions (e.g. Save as and File Upload dialogs)
    /// </summary>
    public enum SaveDialogType
    {
        SaveAs,
        SaveDownload,
        Upload
    }


    public enum SecurityDialogType
    {
        Download,
        SiteCertificate,
        ClientCertificate,
        InsecureItems,
        InsecureConnection
    }

    // Defines how to place the hook dialog next to the current dialog

    public enum HookDialogPlacement
    {
        /// <summary>
        /// Hidden is the default value, 0, so an unset placement shows no hook dialog.
        /// </summary>
        Hidden,         // The hook dialog will not be shown
        CenterScreen,   // Hook dialogs will be placed at the center of the screen
        BelowIEDialog   // Hook dialogs will be placed just below of the IE dialog
    }
}

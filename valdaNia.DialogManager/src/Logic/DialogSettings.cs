/*
 * Holds one parameter object per kind of dialog, a list for JavaScript dialogs and the hook-dialog
 * placement, all exposed as read/write properties. The constructor allocates every parameter
 * object and then calls ResetDefaults, which writes default values into those same objects rather
 * than replacing them. After a reset, playback is off for save, download, print, certificate,
 * progress and login dialogs, and on for security, error and web page dialogs.
 * DownloadDialogHandler takes its DownloadDialogParams from here and, while recording, changes
 * ErrorDialogParams.ShowHookDialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valdaNia.DialogManager.Entities.DialogParams;
using valdaNia.DialogManager.Entities.Enums;

namespace valdaNia.DialogManager.Logic
{
    /// <summary>
    /// Dialog settings.
    /// </summary>
    public class DialogSettings
    {
		#region Constants

        public static class Constants
        {
            /// <summary>
            /// ResetDefaults writes this sequence into WebPageDialogParams.KeySequence.
            /// </summary>
            public const string DefaultWebPageDialogKeySequence = "{WAIT 2}{CLOSE}";
        }

        #endregion

        #region Fields

        private HookDialogPlacement fHookDialogPlacement;
        private DownloadDialogParams fDownloadDialogParams;
        private ErrorDialogParams fErrorDialogParams;
        private LoginDialogParams fLoginDialogParams;
        private PrintDialogParams fPrintDialogParams;
        private SaveDialogParams fSaveDialogParams;
        private SecurityDialogParams fSecurityDialogParams;
        /// <summary>
        /// Certificate dialogs use the SecurityDialogParams type but have their own instance, so
        /// after a reset their playback is off while the security dialog's is on.
        /// </summary>
        private SecurityDialogParams fCertificateDialogParams;
        private WebPageDialogParams fWebPageDialogParams;
        private ProgressDialogParams fProgressDialogParams;
        /// <summary>
        /// ResetDefaults empties this list instead of reallocating it, so a reference obtained
        /// earlier stays the live list.
        /// </summary>
        private List<JSDialogParams> fJSDialogParams;

        #endregion

        #region Public

        /// <summary>
        /// Initializes a new instance of the DialogSettings class.
        /// </summary>
        public DialogSettings()
        {
            // Every parameter object is allocated before ResetDefaults runs, because that method
            // sets properties on each of them and would throw NullReferenceException on any that
            // was still null.
            SaveDialogParams = new SaveDialogParams();
            PrintDialogParams = new PrintDialogParams();
            DownloadDialogParams = new DownloadDialogParams();
            LoginDialogParams = new LoginDialogParams();
            CertificateDialogParams = new SecurityDialogParams();
            SecurityDialogParams = new SecurityDialogParams();
            JSDialogParams = new List<JSDialogParams>();
            ProgressDialogParams = new ProgressDialogParams();
            ErrorDialogParams = new ErrorDialogParams();
            WebPageDialogParams = new WebPageDialogParams();

            ResetDefaults();
        }

        /// <summary>
        /// Gets or sets current hook dialog placement.
        /// </summary>
        public HookDialogPlacement HookDialogPlacement
        {
            get { return fHookDialogPlacement; }
            set { fHookDialogPlacement = value; }
        }

        /// <summary>
        /// Gets or sets download dialog parameters.
        /// </summary>
        public DownloadDialogParams DownloadDialogParams
        {
            get { return fDownloadDialogParams; }
            set { fDownloadDialogParams = value; }
        }

        /// <summary>
        /// Gets or sets error dialog parameters.
        /// </summary>
        public ErrorDialogParams ErrorDialogParams
        {
            get { return fErrorDialogParams; }
            set { fErrorDialogParams = value; }
        }

        /// <summary>
        /// Gets or sets login dialog parameters.
        /// </summary>
        public LoginDialogParams LoginDialogParams
        {
            get { return fLoginDialogParams; }
            set { fLoginDialogParams = value; }
        }

        /// <summary>
        /// Gets or sets print dialog parameters.
        /// </summary>
        public PrintDialogParams PrintDialogParams
        {
            get { return fPrintDialogParams; }
            set { fPrintDialogParams = value; }
        }

        /// <summary>
        /// Gets or sets save dialog parameters.
        /// </summary>
        public SaveDialogParams SaveDialogParams
        {
            get { return fSaveDialogParams; }
            set { fSaveDialogParams = value; }
        }

        /// <summary>
        /// Gets or sets security dialog parameters.
        /// </summary>
        public SecurityDialogParams SecurityDialogParams
        {
            get { return fSecurityDialogParams; }
            set { fSecurityDialogParams = value; }
        }

        /// <summary>
        /// Gets or sets certificate dialog parameters.
        /// </summary>
        public SecurityDialogParams CertificateDialogParams
        {
            get { return fCertificateDialogParams; }
            set { fCertificateDialogParams = value; }
        }

        /// <summary>
        /// Gets or sets webpage dialog parameters.
        /// </summary>
        public WebPageDialogParams WebPageDialogParams
        {
            get { return fWebPageDialogParams; }
            set { fWebPageDialogParams = value; }
        }

        /// <summary>
        /// Gets or sets Progress dialog parameters.
        /// </summary>
        public ProgressDialogParams ProgressDialogParams
        {
            get { return fProgressDialogParams; }
            set { fProgressDialogParams = value; }
        }

        /// <summary>
        /// JavaScript dialogs have a list of parameter objects rather than a single one, and the
        /// list is empty after a reset.
        /// </summary>
        public List<JSDialogParams> JSDialogParams
        {
            get { return fJSDialogParams; }
            set { fJSDialogParams = value; }
        }

        /// <summary>
        /// Resets all dialog parameters to default values.
        /// </summary>
        public void ResetDefaults()
        {
            // Defaults go into the existing objects, so any code already holding one of them sees
            // the reset values. Every parameter property, and
            // DownloadDialogParams.ChildSaveDialogParams, must be non-null when this runs.
            HookDialogPlacement = HookDialogPlacement.Hidden;

            SaveDialogParams.EnablePlayback = false;
            DownloadDialogParams.EnablePlayback = false;
            // The save dialog nested in a download is reset here too, with its hook dialog hidden.
            // While recording, DownloadDialogHandler later fills in its file name, directory,
            // format and result.
            DownloadDialogParams.ChildSaveDialogParams.EnablePlayback = false;
            DownloadDialogParams.ChildSaveDialogParams.ShowHookDialog = false;
            DownloadDialogParams.DownloadPending = false;
            PrintDialogParams.EnablePlayback = false;
            CertificateDialogParams.EnablePlayback = false;
            JSDialogParams.Clear();
            ProgressDialogParams.EnablePlayback = false;

            // Stored credentials are dropped on every reset.
            LoginDialogParams.UserName = null;
            LoginDialogParams.Password = null;
            LoginDialogParams.EnablePlayback = false;

            // Security and error dialogs both get DialogResult.Yes. Together with the web page
            // dialog, they are the only dialogs with playback on after a reset.
            SecurityDialogParams.EnablePlayback = true;
            SecurityDialogParams.DialogResult = DialogResult.Yes;
            ErrorDialogParams.EnablePlayback = true;
            ErrorDialogParams.DialogResult = DialogResult.Yes;
            // Only the error dialog has a Continue flag set here.
            ErrorDialogParams.Continue = true;
            WebPageDialogParams.EnablePlayback = true;
            // Web page dialogs are given a key sequence instead of a DialogResult.
            WebPageDialogParams.KeySequence = Constants.DefaultWebPageDialogKeySequence;
        }

        #endregion
    }
}

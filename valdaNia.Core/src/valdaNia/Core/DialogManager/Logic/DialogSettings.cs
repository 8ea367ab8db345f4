/*
 * Holds one settings object per kind of dialog, the hook dialog placement and a JSDialogParams
 * list, and restores them all to fixed defaults. The constructor first creates each settings
 * object and the empty list, then calls ResetDefaults. ResetDefaults writes default values into
 * those same objects rather than replacing them. It reads through each property, so every one must
 * be non-null when it runs, even though the public setters let callers swap in other objects
 * between resets.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;

namespace valdaNia.Core.DialogManager.Logic
{
    public class DialogSettings
    {
        #region Properties

        private HookDialogPlacement _hookDialogPlacement;

        public HookDialogPlacement HookDialogPlacement
        {
            get { return _hookDialogPlacement; }
            set { _hookDialogPlacement = value; }
        }

        private DownloadDialogParams _downloadDialogParams;

        public DownloadDialogParams DownloadDialogParams
        {
            get { return _downloadDialogParams; }
            set { _downloadDialogParams = value; }
        }

        private ErrorDialogParams _errorDialogParams;

        public ErrorDialogParams ErrorDialogParams
        {
            get { return _errorDialogParams; }
            set { _errorDialogParams = value; }
        }

        private LoginDialogParams _loginDialogParams;

        public LoginDialogParams LoginDialogParams
        {
            get { return _loginDialogParams; }
            set { _loginDialogParams = value; }
        }

        private PrintDialogParams _printDialogParams;

        public PrintDialogParams PrintDialogParams
        {
            get { return _printDialogParams; }
            set { _printDialogParams = value; }
        }

        private SaveDialogParams _saveDialogParams;

        public SaveDialogParams SaveDialogParams
        {
            get { return _saveDialogParams; }
            set { _saveDialogParams = value; }
        }

        private SecurityDialogParams _securityDialogParams;

        public SecurityDialogParams SecurityDialogParams
        {
            get { return _securityDialogParams; }
            set { _securityDialogParams = value; }
        }

        /// <summary>
        /// Certificate, insecure-connection and security settings share the SecurityDialogParams
        /// type but are three separate instances, and ResetDefaults treats each one differently.
        /// </summary>
        private SecurityDialogParams _certificateDialogParams;

        public SecurityDialogParams CertificateDialogParams
        {
            get { return _certificateDialogParams; }
            set { _certificateDialogParams = value; }
        }

        private SecurityDialogParams _insecureConnectionParams;

        public SecurityDialogParams InsecureConnectionParams
        {
            get { return _insecureConnectionParams; }
            set { _insecureConnectionParams = value; }
        }

        private WebPageDialogParams _webPageDialogParams;

        public WebPageDialogParams WebPageDialogParams
        {
            get { return _webPageDialogParams; }
            set { _webPageDialogParams = value; }
        }

        private ProgressDialogParams _progressDialogParams;

        public ProgressDialogParams ProgressDialogParams
        {
            get { return _progressDialogParams; }
            set { _progressDialogParams = value; }
        }

        private List<JSDialogParams> _jsDialogParams;

        public List<JSDialogParams> JSDialogParams
        {
            get { return _jsDialogParams; }
            set { _jsDialogParams = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Every object must be created before ResetDefaults runs, because each of its lines
        /// dereferences one of these properties. The download settings' nested
        /// ChildSaveDialogParams is not created here.
        /// </summary>
        public DialogSettings()
        {
            SaveDialogParams = new SaveDialogParams();
            PrintDialogParams = new PrintDialogParams();
            DownloadDialogParams = new DownloadDialogParams();
            LoginDialogParams = new LoginDialogParams();
            CertificateDialogParams = new SecurityDialogParams();
            InsecureConnectionParams = new SecurityDialogParams();
            SecurityDialogParams = new SecurityDialogParams();
            JSDialogParams = new List<JSDialogParams>();
            ProgressDialogParams = new ProgressDialogParams();
            ErrorDialogParams = new ErrorDialogParams();
            WebPageDialogParams = new WebPageDialogParams();

            ResetDefaults();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets only the members listed here, and everything else on these objects keeps its
        /// current value. It changes the existing objects and clears the list in place, so code
        /// that already holds a reference to one of them sees the new values. If a public setter
        /// has left a property null, this throws.
        /// </summary>
        public void ResetDefaults()
        {
            HookDialogPlacement = HookDialogPlacement.Hidden;

            SaveDialogParams.EnablePlayback = false;

            DownloadDialogParams.EnablePlayback = false;
            // Reads through DownloadDialogParams.ChildSaveDialogParams, so that nested object must
            // already exist when a reset runs.
            DownloadDialogParams.ChildSaveDialogParams.EnablePlayback = false;
            DownloadDialogParams.ChildSaveDialogParams.EnableOurHookDialog = false;
            DownloadDialogParams.DownloadPending = false;

            PrintDialogParams.EnablePlayback = false;

            CertificateDialogParams.EnablePlayback = false;

            // Empties the existing list instead of assigning a new one, so the list instance stays
            // the same.
            JSDialogParams.Clear();

            ProgressDialogParams.EnablePlayback = false;

            // Every reset clears stored login credentials to null and disables login playback.
            LoginDialogParams.UserName = null;
            LoginDialogParams.Password = null;
            LoginDialogParams.EnablePlayback = false;

            // By default playback is enabled for security, insecure-connection, error and web page
            // settings, and disabled for save, download, print, certificate, progress and login.
            SecurityDialogParams.EnablePlayback = true;
            SecurityDialogParams.DialogResult = DialogResult.Yes;

            InsecureConnectionParams.DialogResult = DialogResult.Yes;
            InsecureConnectionParams.InvertButtons = true;
            InsecureConnectionParams.EnablePlayback = true;
            InsecureConnectionParams.Continue = true;
            SecurityDialogParams.Continue = true;

            ErrorDialogParams.EnablePlayback = true;
            ErrorDialogParams.Continue = true;

            WebPageDialogParams.EnablePlayback = true;
            // The default comes from the nested Constants class, so changing that constant changes
            // what every reset writes here.
            WebPageDialogParams.KeySequence = Constants.DefaultWebPageDialogKeySequence;
        }

        #endregion

        public static class Constants
        {
            #region Properties

            public const string DefaultWebPageDialogKeySequence = @"{WAIT 2}{CLOSE}";

            #endregion
        }
    }
}

namespace valdaNia.Core.DialogManager.Logic
{
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using Entities.DialogParams;
    using Entities.Enums;
    using Helpers;
    using valdaNia.Core.Helpers;
    using valdaNia.Core.WinApi.Declarations;
    using System;
    using System.Text;

    /// <summary>
    /// Handles script alert, confirm and prompt boxes, plus the browser's own Yes/No confirm box.
    /// </summary>
    public class JSDialogHandler : BaseDialogHandler
    {
        #region Constants
        /// <summary>
        /// These are dialog control ids. TextArea is the prompt's input box, and TextField holds
        /// the prompt's message text.
        /// </summary>
        private const int TextArea = 8133;
        private const int TextField = 8132;
        private const int Yes = 6;
        private const int Ok = 1;
        private const int No = 7;
        private const int Cancel = 2;
        #endregion

        #region Fields
        /// <summary>
        /// Ids of the buttons clicked for a positive and for a negative answer; set by the
        /// constructor from the dialog's subtype.
        /// </summary>
        private int defaultDialogResultButtonPosition;
        private int nondefaultDialogResultButtonPosition;
        private static string ieResourceDllPath;
        private static string alertDialogTitle;
        private static string webBrowserDialogTitle;
        /// <summary>
        /// Static, so it is shared by every handler instance in the process.
        /// </summary>
        private static int invokeCounter;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the type for the HOOK dialog, which is used to capture the real Dialog Window
        /// </summary>
        public override Type HookDialogClass
        {
            get { return typeof (WinUI.JSDialogForm); }
        }

        /// <summary>
        /// Gets the JS Dialog Handler parameters
        /// </summary>
        public JSDialogParams DialogParams { get { return base.DialogParams as JSDialogParams; }
        }

        /// <summary>
        /// Gets the type for the handled Dialog Window
        /// </summary>
        public JSDialogType DialogSubType
        {
            get
            {
                if ( base.DialogSubType < 0 )
                {
                    JSDialogType outType;
                    bool isThisType = IsThisDialogType( IEDialogWindow, out outType );
                    base.DialogSubType = (int) outType;
                }
                return (JSDialogType) base.DialogSubType;
            }
        }

        /// <summary>
        /// Gets or sets the current invocation counter
        /// </summary>
        public static int InvokeCounter
        {
            get
            {
                return invokeCounter;
            }
            set
            {
                invokeCounter = value;
            }
        }

        /// <summary>
        /// Gets the message text from the Dialog Window
        /// </summary>
        public string MessageText
        {
            get
            {
                // A prompt shows its message in control 8132. Other boxes use 65535, which is the
                // static-text id (-1 as a 16-bit value).
                var window = DialogSubType == JSDialogType.Prompt ? 8132 : 65535;
                var control = new ControlWrapper( IEDialogWindow, window );
                return control.WindowText.Replace( "\r\n", Environment.NewLine );
            }
        }

        /// <summary>
        /// Gets or sets the prompt text from the Dialog Window
        /// </summary>
        public string EditText
        {
            get
            {
                return ( new ControlWrapper( IEDialogWindow, 8133 ) ).WindowText;
            }
            set
            {
                var control = new ControlWrapper(IEDialogWindow, 8133);
                control.WindowText = value;
            }
        }

        /// <summary>
        /// Gets the path to the IE Resource Dll File.
        /// </summary>
        protected static string IEResourceDllPath
        {
            get
            {
                if ( String.IsNullOrEmpty( ieResourceDllPath ) )
                {
                    string systemPath = Environment.GetFolderPath( Environment.SpecialFolder.System );
                    // The resource path uses the installed UI language, so the path changes with
                    // the Windows language.
                    var cultureIetfLanguageTag = CultureInfo.InstalledUICulture.IetfLanguageTag;

                    var language = Path.Combine( systemPath, cultureIetfLanguageTag );

                    ieResourceDllPath = Path.Combine( language, "ieframe.dll.mui" );
                }

                return ieResourceDllPath;
            }
        }

        /// <summary>
        /// Gets the Dialog title for the IE Alert Dialog 
        /// </summary>
        protected static string AlertDialogTitle
        {
            get
            {
                if ( string.IsNullOrEmpty( alertDialogTitle ) )
                {
                    var version = IEUtils.GetIEVersion();
                    if ( !string.IsNullOrEmpty( version ) )
                    {
                        // Version 8 and above, including two-digit versions, load the localized title.
                        if ( version[0] >= '8' || ( version.Length > 1 && char.IsDigit( version[1] ) ) )
                        {
                            // The string is read from the localized ieframe resources so the title
                            // matches the dialog on a non-English system.
                            alertDialogTitle = GetMessage( IEResourceDllPath, 2350 );
                            if ( string.IsNullOrEmpty( alertDialogTitle ) )
                                alertDialogTitle = "Message from webpage";
                        }
                    }
                }

                return alertDialogTitle;
            }
        }

        /// <summary>
        /// Gets the Dialog title for the IE WebBrowser Dialog 
        /// </summary>
        protected static string WebBrowserDialogTitle
        {
            get
            {
                if (string.IsNullOrEmpty(webBrowserDialogTitle))
                {
                    var version = IEUtils.GetIEVersion();
                    if (!string.IsNullOrEmpty(version))
                    {
                        if (version[0] >= '8' || (version.Length > 1 && char.IsDigit(version[1])))
                        {
                            webBrowserDialogTitle = GetMessage(IEResourceDllPath, 2251);
                            if (string.IsNullOrEmpty(webBrowserDialogTitle))
                                webBrowserDialogTitle = "Windows Internet Explorer";
                        }
                    }
                }

                return webBrowserDialogTitle;
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="JSDialogHandler"/> class. During playback
        /// the n-th script dialog takes the answer stored for POS=n; a dialog with no stored
        /// answer gets settings whose playback is off.
        /// </summary>
        /// <param name="window">A wrapper, containing the script dialog</param>
        /// <param name="dialogHook">A Native WindowHook, containing the <paramref name="window"/></param>
        public JSDialogHandler( WindowWrapper window, DialogHook dialogHook )
            : base( window, dialogHook )
        {
            DialogType = Entities.Enums.DialogType.JavaScript;
            JSDialogParams param = null;
            if ( !dialogHook.IsRecording )
            {
                InvokeCounter++;
                param = GetJSDialogParams( InvokeCounter );
            }
            object currentParams = param ?? new JSDialogParams();
            DialogHook.SetDefaultDialogParams( this, DialogType, (int) DialogSubType, ref currentParams );
            InitParams( currentParams as JSDialogParams );

            switch ( DialogSubType )
            {
                case JSDialogType.BrowserConfirm:
                    defaultDialogResultButtonPosition = Yes;
                    nondefaultDialogResultButtonPosition = No;
                    break;
                case JSDialogType.Alert:
                    // An alert has its one button, whatever the answer.
                    defaultDialogResultButtonPosition = window.TestDlgItems( new[] { Ok } ) ? Ok : Cancel;
                    nondefaultDialogResultButtonPosition = defaultDialogResultButtonPosition;
                    break;
                default:
                    defaultDialogResultButtonPosition = Ok;
                    nondefaultDialogResultButtonPosition = Cancel;
                    break;
            }
        }

        /// <summary>
        /// Initializes the JS Dialog Handler parameters
        /// </summary>
        /// <param name="param">The JS Dialog Handler parameters</param>
        private void InitParams( JSDialogParams param )
        {
            base.DialogParams = param;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Checks The Dialog Type of the <paramref name="window"/> dialog
        /// </summary>
        /// <param name="window">A check dialog</param>
        /// <returns>true - if the check dialog is of the same type as this class can handle; false - otherwise</returns>
        public static bool IsThisDialogType( WindowWrapper window )
        {
            JSDialogType dialogSubType;
            return IsThisDialogType( window, out dialogSubType );
        }

        /// <summary>
        /// Checks The Dialog Type of the <paramref name="window"/> dialog
        /// </summary>
        /// <param name="window">A check dialog</param>
        /// <param name="dialogSubType">The sub type of the Dialog Window</param>
        /// <returns>true - if the check dialog is of the same type as this class can handle; false - otherwise</returns>
        public static bool IsThisDialogType( WindowWrapper window, out JSDialogType dialogSubType )
        {
            dialogSubType = JSDialogType.Alert;
            var parentWindow = new WindowWrapper(window.Parent);
            // Dialogs owned by another #32770 dialog are left to other handlers.
            if ( parentWindow.ClassName == "#32770" )
                return false;

            // A prompt is recognised by its controls alone, so its title is not checked.
            if ( window.TestDlgItems( new[] { Ok, Cancel, TextField, TextArea } ) )
            {
                dialogSubType = JSDialogType.Prompt;
                return true;
            }

            // Every dialog other than a prompt must carry one of the known alert titles, so that
            // ordinary message boxes are not taken.
            if (window.WindowText != "Javascript Alert" && window.WindowText != "Javascript Confirm"
                    && window.WindowText != AlertDialogTitle && window.WindowText != WebBrowserDialogTitle )
                return false;

            // The order matters: Ok/Cancel means a script confirm, Yes/No means a browser confirm,
            // and a single button means an alert.
            if ( window.TestDlgItems( new[] { Ok, Cancel, 20 } ) )
            {
                dialogSubType = JSDialogType.Confirm;
                return true;
            }

            if ( window.TestDlgItems( new[] { Yes, No, 20 } ) )
            {
                dialogSubType = JSDialogType.BrowserConfirm;
                return true;
            }

            // Last Common check !
            if ( window.TestDlgItems( new[] { 1, 20 } ) || window.TestDlgItems( new[] { 2, 20 } ) )
            {
                dialogSubType = JSDialogType.Alert;
                return true;
            }

            return false;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Clicks the target button and CLose the Dialog window
        /// </summary>
        protected override void HandlePlayback()
        {
            base.HandlePlayback();
            DialogParams.EnablePlayback = true;
        }

        /// <summary>
        /// Applies the data recorded by the DialogHandler to the Dialog Window and the internal JS Dialog Handler Parameters
        /// </summary>
        protected override void ApplyRecordedData()
        {
            Thread.Sleep( 100 );
            // The prompt text is written before the message is read and the button is clicked, so
            // the dialog accepts the value that was set.
            EditText = DialogParams.EditText;

            Thread.Sleep( 100 );
            DialogParams.MessageText = MessageText;

            Thread.Sleep( 100 );
            ClickButton( DialogParams.DialogResult, defaultDialogResultButtonPosition, nondefaultDialogResultButtonPosition );

            Thread.Sleep(100);
        }

        private JSDialogParams GetJSDialogParams( int position)
        {
            return DialogHook.DialogSettings.JSDialogParams.Find(w => position == w.Position);
        }

        /// <summary>
        /// Get the content of windows dll resource
        /// </summary>
        /// <param name="dllpath">Path to the Dll, which contains the required resource.</param>
        /// <param name="uid">Resouce ID to the required resource.</param>
        /// <returns>Returns a string that represents the  <paramref name="uid"/>.</returns>
        private static String GetMessage( string dllpath, uint uid )
        {
            const uint LoadLibraryAsDatafile = 0x00000002;
            // A missing file or a failed load returns an empty string. The callers
            // substitute a default title only in the empty case.
            if ( !File.Exists( dllpath ) )
                return string.Empty;

            // Loading the file as a data file maps its resources without running any of its code.
            IntPtr dllhandle = Kernel32Dll.LoadLibraryEx( dllpath, IntPtr.Zero, LoadLibraryAsDatafile );
            if ( dllhandle == IntPtr.Zero )
                return string.Empty;

            var stringBuilder = new StringBuilder( 255 );
            // LoadString returns the number of characters copied, or 0 if the id is not found,
            // which gives an empty string.
            int charactersCopied = User32Dll.LoadString( dllhandle, uid, stringBuilder, 255 );

            return stringBuilder.ToString( 0, charactersCopied );
        }
        #endregion
    }
}

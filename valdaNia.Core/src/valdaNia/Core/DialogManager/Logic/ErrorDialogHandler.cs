namespace valdaNia.Core.DialogManager.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;
    using Accessibility;
    using Entities.DialogParams;
    using Entities.Enums;
    using Helpers;
    using Exceptions;
    using valdaNia.Core.ComInterop;
    using valdaNia.Core.Helpers;
    using valdaNia.Core.WinApi;
    using valdaNia.Core.WinApi.Declarations;
    using valdaNia.Core.WinAPI.Constants;
    using mshtml;

    /// <summary>
    /// Handles browser error dialogs in four shapes: plain Win32 dialogs, IE-hosted HTML dialogs,
    /// simple error boxes, and errors whose parent is a save or progress dialog.
    /// </summary>
    public class ErrorDialogHandler : BaseDialogHandler
    {
        #region Fields
        private IntPtr ieServerHwnd;
        private IHTMLDocument2 dialogHtmlDocument;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the type for the HOOK dialog, which is used to capture the real Dialog Window
        /// </summary>
        public override Type HookDialogClass
        {
            get { return typeof (WinUI.ErrorDialogForm); }
        }

        /// <summary>
        /// Gets the Error Dialog Handler parameters
        /// </summary>
        public ErrorDialogParams DialogParams { get { return base.DialogParams as ErrorDialogParams; }
        }

        /// <summary>
        /// Gets the type for the handled Dialog Window
        /// </summary>
        public ErrorDialogType DialogSubType
        {
            get
            {
                // A negative sub type means it has not been worked out yet, so it is detected once
                // and cached in the base field.
                if ( base.DialogSubType < 0 )
                {
                    ErrorDialogType outType;
                    // If detection fails, the out value still holds the last type it was set to,
                    // and that value is cached anyway.
                    bool isThisType = IsThisDialogType( IEDialogWindow, out outType );
                    base.DialogSubType = (int) outType;
                }
                return (ErrorDialogType) base.DialogSubType;
            }
        }

        /// <summary>
        /// Gets the url text from the Dialog Window
        /// </summary>
        public string ErrorText
        {
            get
            {
                // IEStyle dialogs are read from the dialog's HTML document; every other sub type
                // is read with Win32 or accessibility calls.
                return DialogSubType == ErrorDialogType.IEStyle ? GetErrorText() : GetIEErrorText();
            }
        }

        /// <summary>
        /// Gets the hWnd of ieframe application
        /// </summary>
        public IntPtr IEServerHwnd
        {
            get
            {
                // The cached handle stays zero until the "Internet Explorer_Server" child exists,
                // so the lookup repeats on each read until then.
                if ( ieServerHwnd == IntPtr.Zero )
                    ieServerHwnd = IEDialogWindow.GetChildWindow( IntPtr.Zero, "Internet Explorer_Server", null );
                return ieServerHwnd;
            }
        }

        /// <summary>
        /// Gets the HTML Document of the Dialog
        /// </summary>
        protected IHTMLDocument2 DialogHtmlDocument
        {
            get
            {
                if ( dialogHtmlDocument == null )
                {
                    // The document is fetched through the hook's invoke helper, so the COM access
                    // runs on the thread that helper uses.
                    DialogHook.InvokeHelper.Invoke(
                        () =>
                            {
                                dialogHtmlDocument = GetHtmlDocumentOfDialog();
                            });
                }
                return dialogHtmlDocument;
            }
        }
        #endregion

        #region Ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorDialogHandler"/> class
        /// </summary>
        /// <param name="window">A wrapper, containing the error dialog</param>
        /// <param name="dialogHook">A Native WindowHook, containing the <paramref name="window"/></param>
        public ErrorDialogHandler( WindowWrapper window, DialogHook dialogHook )
            : base( window, dialogHook )
        {
            DialogType = Entities.Enums.DialogType.Error;
            // The handler may replace the settings object by reference, so the params are taken
            // from what comes back, not from the settings.
            object param = dialogHook.DialogSettings.ErrorDialogParams;
            // Reading DialogSubType here sets the cached sub type before any handler is notified.
            DialogHook.SetDefaultDialogParams( this, DialogType, (int) DialogSubType, ref param );
            InitParams( param as ErrorDialogParams );
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the Error Handler parameters collection
        /// </summary>
        /// <param name="param">The Error Handler parameters</param>
        private void InitParams( ErrorDialogParams param )
        {
            base.DialogParams = param;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Checks The Dialog Type of the <paramref name="window"/> dialog
        /// </summary>
        /// <param name="window">A check dialog</param>
        /// <returns>true - if the check dialog is of the same type as this class can handle; false - otherwise</returns>
        public static bool IsThisDialogType( WindowWrapper window )
        {
            ErrorDialogType dialogSubType;
            return IsThisDialogType( window, out dialogSubType );
        }

        /// <summary>
        /// Checks The Dialog Type of the <paramref name="window"/> dialog
        /// </summary>
        /// <param name="window">A check dialog</param>
        /// <returns>true - if the check dialog is of the same type as this class can handle; false - otherwise</returns>
        public static bool IsThisDialogType( WindowWrapper window, out ErrorDialogType dialogSubType  )
        {
            // This default is only returned as a true result on the Trident path; the #32770
            // checks overwrite it.
            dialogSubType = ErrorDialogType.IEStyle;
            switch ( window.ClassName )
            {
                case "#32770":
                    {
                        // The Win32 check runs first, because a dialog that matches both checks
                        // must be treated as Win32Style.
                        return IsWin32DialogType( window, out dialogSubType) ||
                               IsSimpleDialogType( window, out dialogSubType);
                    }
                case "Internet Explorer_TridentDlgFrame":
                    {
                        return IsIEDialogType( window );
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        private static bool IsWin32DialogType( WindowWrapper window, out ErrorDialogType dialogSubType)
        {
            dialogSubType = ErrorDialogType.Win32Style;

            var ieVersion = IEUtils.GetIEVersion();

            // The major part of the version string is compared, so 8 and later take the newer
            // control set.
            int ieMajorVersion;
            int[] dialogTestElements = !string.IsNullOrEmpty( ieVersion ) && int.TryParse( ieVersion.Split( '.' )[0], out ieMajorVersion ) && ieMajorVersion >= 8 ?
                                                                                           (new[] { 6, 7, 2002})  : 
                                                                                           (new[] { 6, 7, 20});
            return window.TestDlgItems( dialogTestElements );
        }

        private static bool IsSimpleDialogType( WindowWrapper window, out ErrorDialogType dialogSubType )
        {
            dialogSubType = ErrorDialogType.SimpleError;

            // From major version 6 on, the error box is a nested #32770 child holding exactly two
            // #32770 controls; earlier systems are matched by dialog item ids and a count of two
            // Static controls.
            if ( Environment.OSVersion.Version.Major >= 6 )
            {
                var ieServerHwnd = window.GetChildWindow( IntPtr.Zero, "#32770", null );
                if ( ieServerHwnd == IntPtr.Zero )
                    return false;

                // Waits briefly before counting the nested controls.
                Thread.Sleep( 100 );
                var  ieServer = new WindowWrapper( ieServerHwnd );
                if ( ieServer.CountVistaControls( "#32770" ) != 2 )
                    return false;
            }
            else
            {
                if ( !window.TestDlgItems( new[] { 1, 20 } ) && !window.TestDlgItems( new[] { 2, 20 } ) && !window.TestDlgItems( new[] { 6, 7, 20 } ) )
                    return false;
                if ( window.CountChildControls( "Static" ) != 2 )
                    return false;
            }

            // The parent window decides the sub type. A parent that is neither a save, a
            // progress nor a download dialog leaves it as SimpleError.
            var dialogParentWindow = new WindowWrapper( window.Parent );

            if ( SaveDialogHandler.IsThisDialogType( dialogParentWindow ) )
                dialogSubType = ErrorDialogType.SaveError;
            else if ( ProgressDialogHandler.IsThisDialogType( dialogParentWindow ) )
                dialogSubType = ErrorDialogType.ProgressError;
            else if ( DownloadDialogHandler.IsThisDialogType( dialogParentWindow ) )
                dialogSubType = ErrorDialogType.DownloadError;

            return true;
        }


        /// <summary>
        /// Wether is IE modal dialog.
        /// </summary>
        /// <param name="window">The window to checked.</param>
        private static bool IsIEDialogType( WindowWrapper window)
        {
            // All of these styles must be set together. A partial match is rejected.
            const WindowStyles checkStyle = WindowStyles.WS_POPUP | WindowStyles.WS_VISIBLE | WindowStyles.WS_CLIPSIBLINGS |
                WindowStyles.WS_CLIPCHILDREN | WindowStyles.WS_DLGFRAME;

            var windowStyles = window.WindowStyle;
            if ( ( windowStyles & checkStyle ) == checkStyle )
            {
                var checkStylesEx = WindowExStyles.WS_EX_DLGMODALFRAME | WindowExStyles.WS_EX_WINDOWEDGE;

                if ( ( window.WindowExStyle & checkStylesEx ) == checkStylesEx &&
                     window.WindowText.IndexOf( "Windows Security" ) <= 0 )
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Clicks the target button and CLose the Dialog window
        /// </summary>
        protected override void HandlePlayback()
        {
            base.HandlePlayback();
            DialogParams.EnablePlayback = true;
            // During playback the result is always Yes, whatever the recorded result was.
            DialogParams.DialogResult = DialogResult.Yes;
        }


        /// <summary>
        /// Applies the data recorded by the DialogHandler to the internal ErrorHandler Parameters
        /// </summary>
        protected override void ApplyRecordedData()
        {
            // Pumps messages so the dialog has time to finish drawing before its text is read.
            Application.DoEvents();
            DialogParams.ErrorText = ErrorText;

            switch ( DialogSubType )
            {
                case ErrorDialogType.Win32Style:
                case ErrorDialogType.IEStyle:
                case ErrorDialogType.SaveError:
                    ClickDialogButton( DialogParams.DialogResult );
                    break;
                case ErrorDialogType.SimpleError:
                    // Simple errors have no button mapping, so the window is closed.
                    IEDialogWindow.Close();
                    break;
                case ErrorDialogType.ProgressError:
                case ErrorDialogType.DownloadError:
                    // The parent wrapper is taken before the click, because the click can destroy
                    // the dialog and its parent link.
                    var parentWindow = new WindowWrapper( IEDialogWindow.Parent );
                    ClickDialogButton( DialogResult.OK );
                    parentWindow.Close();
                    break;
            }

            Application.DoEvents();
        }

        private void ClickDialogButton( DialogResult dialogResult )
        {
            switch (DialogSubType)
            {
                case ErrorDialogType.IEStyle:
                    ClickIEDialogButton(dialogResult);
                    break;
                case ErrorDialogType.Win32Style:
                    // These are the button ids for the yes and no results. The base ClickButton
                    // maps the result onto them.
                    ClickButton( dialogResult, 6, 7);
                    break;
                case ErrorDialogType.SaveError:
                    ClickButton( dialogResult, 6, 7, 1, 2);
                    break;
                default:
                    // The key is inverted: a positive result sends Escape and a negative one sends
                    // Enter.
                    IEDialogWindow.SendKey(DialogResultHelper.IsPositiveResult(dialogResult) ? Keys.Escape : Keys.Enter);
                    break;
            }
        }

        private void ClickIEDialogButton( DialogResult dialogResult)
        {
            try
            {
                if (DialogHtmlDocument != null)
                {
                    var window = DialogHtmlDocument.parentWindow;

                    var external = window.external as IHTMLDialog;

                    if (external != null)
                    {
                        // Only Yes sets a return value. Any other result closes the dialog with no
                        // return value.
                        if (dialogResult == DialogResult.Yes)
                            external.returnValue = true;
                        external.close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any COM failure is wrapped so callers only need to catch DialogManagerException.
                throw new DialogManagerException("Click New IE Dialog Button Error", ex);
            }
        }

        private String GetErrorText()
        {
            if ( DialogHtmlDocument != null )
            {
                var htmlDocumentBodyAllTags = DialogHtmlDocument.body.all as IHTMLElementCollection;
                if ( htmlDocumentBodyAllTags != null )
                {
                    var divs = htmlDocumentBodyAllTags.tags( "div" ) as IHTMLElementCollection;

                    if ( divs != null )
                    {
                        // Only the first div is read. Its inner text is taken to be the whole
                        // message.
                        var mainContentDiv = divs.item(0, 1) as IHTMLElement;
                        if (mainContentDiv != null)
                            return mainContentDiv.innerText;
                    }
                }
            }

            return String.Empty;
        }

        private String GetIEErrorText()
        {
            // IEStyle is never read here, so on the ErrorText path this check is never true.
            if ( Environment.OSVersion.Version.Major >= 6 && DialogSubType == ErrorDialogType.IEStyle )
                return GetUrlText_Vista();

            IntPtr hItem = IEDialogWindow.GetChildWindow( IntPtr.Zero, "Static", null );
            if ( hItem == IntPtr.Zero )
                return string.Empty;

            // The second Static control is taken as the message, and the search starts after the
            // first one.
            hItem = IEDialogWindow.GetChildWindow( hItem, "Static", null );

            // Get the control text
            var control = new ControlWrapper( hItem );
            var errorText = control.WindowText;

            // Remove unnecessary characters
            int unnecessaryStart = errorText.IndexOf( ": " );
            if ( unnecessaryStart >= 0 )
                errorText = errorText.Remove( 0, unnecessaryStart + 2 );

            return errorText.Replace( "\r\n", Environment.NewLine );
        }

        private String GetUrlText_Vista()
        {
            IntPtr ieServerHwnd = IEDialogWindow.GetChildWindow( IntPtr.Zero, "#32770", null );
            if ( ieServerHwnd == IntPtr.Zero )
                return string.Empty;

            var iidAccessible = ExplorerGUIDs.IID_IAccessible;
            IAccessible iAccessibleErrorDesctription = null;

            // Object id 0xFFFFFFFC is OBJID_CLIENT, the client area of the window.
            OleAccDll.AccessibleObjectFromWindow( ieServerHwnd, 0xFFFFFFFCu, ref iidAccessible, ref iAccessibleErrorDesctription );
            if ( iAccessibleErrorDesctription == null || iAccessibleErrorDesctription.accParent == null )
                return string.Empty;

            iAccessibleErrorDesctription = (IAccessible) iAccessibleErrorDesctription.accParent;
            var childCount = iAccessibleErrorDesctription.accChildCount;
            var iAccessibleChildrens = new object[childCount];
            int childs;
            // Asks for all childCount children.
            OleAccDll.AccessibleChildren(  iAccessibleErrorDesctription, 0, childCount, iAccessibleChildrens, out childs );

            foreach ( IAccessible iAccessibleChildOfIAccessibleChildren in iAccessibleChildrens )
            {
                // The message is taken to sit in a child group that has exactly four children.
                if (iAccessibleChildOfIAccessibleChildren == null || iAccessibleChildOfIAccessibleChildren.accChildCount != 4 )
                    continue;
                
                var products = new object[iAccessibleChildOfIAccessibleChildren.accChildCount];
                // Fetches one child starting at index 1, so it lands in products[0].
                OleAccDll.AccessibleChildren(  iAccessibleChildOfIAccessibleChildren, 1, 1, products, out childs );

                if (products[0] is IAccessible)
                {
                    IAccessible iAccessibleDescription = (IAccessible)products[0];
                    string description = iAccessibleDescription.get_accName(0);

                    // A bare CR is turned into a full line break. Text that already contains CRLF
                    // ends up with an extra LF.
                    description = description.Replace("\r", Environment.NewLine);

                    return description;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Retrieve the HTML document of the dialog. It's available in Vista and above.
        /// </summary>
        private IHTMLDocument2 GetHtmlDocumentOfDialog()
        {
            // Polls until the embedded browser window appears, and gives up only if the dialog
            // window itself is destroyed.
            while ( IEServerHwnd == IntPtr.Zero )
            {
                Application.DoEvents();

                // Even in .Visible, the dialogs that require <allow-modal> does not changes their IsWindowVisible state to true
                if ( !IEDialogWindow.IsWindow() )
                    return null;
            }

            return IEUtils.IEDOMFromhWnd( IEServerHwnd );
        }
        #endregion
    }
}

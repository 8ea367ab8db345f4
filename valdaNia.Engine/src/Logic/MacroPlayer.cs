using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using mshtml;

using SHDocVw;

using valdaNia.DialogManager.Exceptions;
using valdaNia.DialogManager.Logic;
using valdaNia.Engine.Entities;
using valdaNia.Engine.Entities.Enums;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Helpers;
using valdaNia.Engine.Logic.MacroCommands;
using valdaNia.Utils.Helpers;


namespace valdaNia.Engine.Logic
{
    /// <summary>
    /// Controls the execution of a macro.
    /// <list type="bullet">
    ///  <item>The instance of this class is a property of <see cref="MacroManager"/></item>
    /// </list>
    /// </summary>
    public class MacroPlayer
    {
        #region Constants

        public static class Constants
        {
            public const String MsgUnsupportedBrowser = "Unsupported web browser was specified for the macro playback engine";
            public const String MsgMacroPlaybackException = "{0}. Line {1}: {2}";
            public const String MsgMacroAborted = "Macro playback aborted by user";
            public const String MsgExceptionNotInPlaybackMode =
                "({0}) Exception occurred while Macro playback is not active:\n{1}\n";
            public const String MsgExtractedText = "Extracted text:\n\n{0}\n\n" +
                "Note: This popup is for testing. It does NOT appear when valdaNia is controlled by the " +
                "Command line or Scripting Interface. If you want to run the macro manually, you can disable this popup by adding SET !EXTRACT_TEST_POPUP NO to your macro.";
            public const string MsgDownloadNotDetected = "No download detected.";

            public const string StatusMacroFinished = "Macro: {0}. Completed successfully";
            public const string StatusMacroAborted = "Macro: {0}. Aborted by user";
            public const string StatusMacroPlaybackException = "Macro: {0}, line {1}. ({2}) {3}";

            public const String MsgInvalidFrameNumber = "Frame number {0} specified in macro is invalid";
            public const String StatusStopOnDialogManagerError = "Macro: {0} aborted due to Dialog Manager error";
            public const String StatusStopOnDialogManagerAbort = "Macro: {0} aborted due to a script error";
            public const string MsgNotLicensedFeature =
                "The DirectScreen and Image Recognition commands are not available in the valdaNia FREEWARE version.\r\n\r\n" +
                "Please upgrade to any of our business editions (Power Surfer, Pro or Scripting) to use these powerful features.";

            public const int FastPlaybackDelay = 0;
            public const int MediumPlaybackDelay = 1000;
            public const int SlowPlaybackDelay = 2000;

            public const int LoadCheckInterval = 1000;
            public const int MaxExtractedCharacters = 1000;
        }

        #endregion



        #region Events

        /// <summary>
        /// Notifies subscribers that current command of macro player has been changed.
        /// </summary>
        public event CurrentCommandChangedEventHandler CurrentCommandChanged;

        /// <summary>
        /// Fires progularly while wait command is executing.
        /// (The progress is based on <see cref="MacroPlayer.TimeoutStep"/>).
        /// </summary>
        public event PlayerWaitProgressEventHandler WaitProgress;

        /// <summary>
        /// Notifies subscribers that macro is about to play.
        /// </summary>
        public event BeforePlayEventHandler BeforePlay;

        /// <summary>
        /// Notifies subscribers that macro is finished.
        /// </summary>
        public event PlayFinishedEventHandler PlayFinished;

        /// <summary>
        /// Notifies subscribers that macro is played once.
        /// </summary>
        public event PlayLoopFinishedEventHandler PlayLoopFinished;

        /// <summary>
        /// Notifies subscribers that macro is requested to open new tab.
        /// </summary>
        public event TabOpenEventHandler TabOpen;

        /// <summary>
        /// Notifies subscribers that focus is switched between tabs of browser.
        /// </summary>
        public event TabSwitchEventHandler TabSwitch;

        /// <summary>
        /// Notifies subscribers that browser tab is requested to close.
        /// </summary>
        public event TabCloseEventHandler TabClose;

        /// <summary>
        /// Notifies subscribers that macro is requested to close all other tabs than current tab.
        /// </summary>
        public event TabCloseOthersEventHandler TabCloseOthers;

        /// <summary>
        /// Notifies subscribrrs that host application has to send resize to its tab or window.
        /// </summary>
        public event ResizeEventHandler HostAppResize;

        /// <summary>
        /// Notifies subscribrrs that host application has to switch to top most mode of the application.
        /// </summary>
        public event TopMostEventHandler HostAppTopMost;
        /// <summary>
        /// Notifies subscribrrs that host application has to show dialogs as tabs
        /// </summary>
        public event ShowDialogsAsTabsEventHandler ShowDialogsAsTabs;

        /// <summary>
        /// Notifies host application that browser control should be resized.
        /// </summary>
        public event ResizeEventHandler BrowserControlResize;
        public event PasswordRequestedEventHandler MasterPasswordRequested;

        public event OldVersionDetectedEventHandler OldVersionDetected;
        public event NagScreenRequestedEventHandler NagScreenRequested;

        /// <summary>
        /// Notifies subscribers that exception occured in macro
        /// </summary>
        public event MacroExceptionOccurredEventHandler MacroExceptionOccurred;

        #endregion


        #region Fields

        private readonly Object syncRoot = new Object();

        private bool m_resourcesCleared;
        private String m_extractedText;
        private String m_userAgent;

        public Point TopLeft;
        public Point BottomRight;

        private String m_encryptionPassword;
        private bool m_disableOldVersionMsg;
        private bool m_browserClosed;
        private bool m_silentMode;
        private Int32? m_frameNumber;
        private String m_frameName;
        private Command m_currentCommand;
        private bool m_useRegionalSettings;

        private Int32? m_timeoutPage;
        private Int32? m_timeoutStep;
        private Int32? m_timeoutMacro;
        private PlaybackSpeed? m_playbackSpeed;
        private EncryptionPasswordMode? m_encryptionPasswordMode;
        private bool m_showPictures = true;

        private String m_stopwatchFile;

        #endregion


        #region Private properties

        private bool m_dsPlaybackInitialized;

        #endregion


        #region Constructor

        public MacroPlayer()
        {
            CsvDataProvider = new CsvDataProvider();
            CsvDataProvider.UseRegionalSettings = UseRegionalSettings;
            Variables = new Variables();
            ExtractedValues = new List<string>();
            StopwatchTimers = new Dictionary<string, StopwatchTimer>();

            ReplayEnabled = true;
            ErrorText = valdaNiaStrings.NoError;
            ErrorCode = 1;
        }

        #endregion


        #region Public properties

        public bool DsPlaybackInitialized { get { return m_dsPlaybackInitialized; } private set { m_dsPlaybackInitialized = value; } }

        #region Variables

        public Variables Variables { get; set; }

        public int LoopCounter { get; set; }

        public bool IgnoreErrors { get; set; }

        /// <summary>
        /// Gets or sets the text extracted by macro.
        /// </summary>
        public string ExtractedText
        {
            get { return m_extractedText; }
            set { m_extractedText = value; if (value != null) ExtractedValues.Add(value); }
        }

        /// <summary>
        /// Gets or sets the time that left from the last STOPWATCH command.
        /// </summary>
        public TimeSpan LastStopwatchTime { get; set; }

        #endregion


        #region Timeout settings

        /// <summary>
        /// Timeout value for page download operation in milliseconds.
        /// </summary>
        public int TimeoutPage
        {
            // Null means "use the setting". Settings.Default.TimeoutPage is in seconds, scaled by
            // 1000m, so 60 seconds reads back as 60000 ms.
            get { return m_timeoutPage.GetValueOrDefault((int)(Settings.Default.TimeoutPage * 1000m)); }
            // A value equal to the current setting is stored as null, so a later change to the
            // setting still takes effect for this player.
            set { m_timeoutPage = value == (int)(Settings.Default.TimeoutPage * 1000m) ? null : (Int32?)value; }
        }


        /// <summary>
        /// Gets or sets the timeout value (in milliseconds) for single wait operation.
        /// </summary>
        public Int32 TimeoutStep
        {
            // With no explicit step timeout, the step timeout is one tenth of the page timeout,
            // for example 60000 ms gives 6000 ms.
            get { return m_timeoutStep ?? (TimeoutPage / 10); }
            // Storing null when the value equals TimeoutPage / 10 keeps the step timeout tied to
            // later changes of the page timeout.
            set { m_timeoutStep = value == TimeoutPage / 10 ? null : (Int32?)value; }
        }

        /// <summary>
        /// Gets or sets the timeout value (in milliseconds) for total macro playback.
        /// If the value equals <b>0</b>, no timeout is specified.
        /// </summary>
        public Int32 TimeoutMacro
        {
            get { return m_timeoutMacro ?? 0; }
            // Zero means no macro timeout and is stored as null, so the getter returns 0 again.
            set { m_timeoutMacro = value == 0 ? null : (Int32?)value; }
        }

        /// <summary>
        /// Gets or sets the playback speed: Fast (no delay), Medium(1.0 sec per action)
        /// or Slow (2.0 sec per action).
        /// </summary>
        public PlaybackSpeed PlaybackSpeed
        {
            get { return m_playbackSpeed ?? Settings.Default.PlaybackSpeed; }
            // As with the timeouts, a value equal to the setting is stored as null so the player
            // follows the setting.
            set { m_playbackSpeed = value == Settings.Default.PlaybackSpeed ? null : (PlaybackSpeed?)value; }
        }

        public EncryptionPasswordMode EncryptionPasswordMode
        {
            get { return m_encryptionPasswordMode ?? Settings.Default.EncryptionPasswordMode; }
            // Unlike the other overrides, any value is stored here, even one equal to the setting.
            set { m_encryptionPasswordMode = value; }
        }


        /// <summary>
        /// Gets or sets whether single-step playback is enabled.
        /// <br/>If true, <see cref="PausePlayback"/> method is called after execution of each script command.
        /// </summary>
        public bool SingleStep { get; set; }

        /// <summary>
        /// Gets or sets the flag that is responsible for the state of Image property of the AmbientProperties
        /// structure that indicates whether web page images can be dowmloaded and displayed.
        /// </summary>
        public bool ShowPictures
        {
            get { return m_showPictures; }
            set
            {
                m_showPictures = value;
                var helper = MacroManager.Instance.OleClientSiteHandler;
                helper.AmbientProperties.ImagesEnabled = value;
                helper.UpdateAmbientProperties(MacroManager.Instance.WebBrowser);
            }
        }

        public String UserAgent { set { m_userAgent = value; if (!String.IsNullOrEmpty(m_userAgent)) UserAgentHelper.SetUserAgent(m_userAgent); else UserAgentHelper.ResetUserAgent(); } }
        /// <summary>
        /// Gets or sets the flag that specifies if the script command should
        /// highlight the style of web browser control with red border.
        /// </summary>
        public bool MarkObject { get; set; }

        public String EncryptionPassword
        {
            get
            {
                // The mode is read on every get, so the returned password depends on the mode at
                // that moment and not on when the value was set.
                switch (EncryptionPasswordMode)
                {
                    // Mode No discards any password that was set, so the getter returns null.
                    case EncryptionPasswordMode.No: m_encryptionPassword = null; break;
                    // With Tmpkey the host is asked for the password only when none is held yet.
                    // The handler is expected to assign EncryptionPassword before this getter
                    // returns.
                    case EncryptionPasswordMode.Tmpkey: if (String.IsNullOrEmpty(m_encryptionPassword)) OnMasterPasswordRequested(); break;
                    // Stored-key mode always reloads from settings and overwrites any value set
                    // through the setter.
                    case EncryptionPasswordMode.Storedkey: m_encryptionPassword = Settings.Default.EncryptionPassword; break;
                    default: break;
                }

                return m_encryptionPassword;
            }
            set { m_encryptionPassword = value; }
        }

        #endregion

        public Exception DeferredException { get; set; }

        public bool ShowNagScreen { get; set; }

        /// <summary>
        /// A false value here falls back to the setting, so setting false cannot override a true
        /// setting.
        /// </summary>
        public bool DisableOldVersionMsg { get { return m_disableOldVersionMsg ? m_disableOldVersionMsg : Settings.Default.DisableOldVersionMsg; } set { m_disableOldVersionMsg = value; } }

        /// <summary>
        /// Gets the playback delay value in milliseconds.
        /// The value depends of PlaybackSpeed.
        /// </summary>
        public Int32 PlaybackDelay
        {
            get
            {
                switch (PlaybackSpeed)
                {
                    case PlaybackSpeed.Slow: return Constants.SlowPlaybackDelay;
                    case PlaybackSpeed.Medium: return Constants.MediumPlaybackDelay;
                    default: return Constants.FastPlaybackDelay;
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag that determines whether macro can be replayed.
        /// <br/>If value is TRUE, macro can be replayed.
        /// </summary>
        public bool ReplayEnabled { get; set; }

        /// <summary>
        /// Gets the max number of trials to reload page if current or previous command requires page reloading.
        /// <br/>This gives complete wait time of (0.1 * MaxReplayCount) seconds.
        /// </summary>
        public int MaxReplayCount { get { return (int)TimeoutStep / 1000; } }


        /// <summary>
        /// Gets the CSV datasource.
        /// </summary>
        public CsvDataProvider CsvDataProvider { get; private set; }

        #region Browser state

        /// <summary>
        /// Gets or sets the flag that indictes whether browser was closed by user.
        /// <br/>If TRUE while macro is executing, macro player shows message box
        /// that offers either to stop playback or ignore the fact that browser window was closed by user.
        /// <br/>By default, is FALSE.
        /// </summary>
        public bool BrowserClosed
        {
            get { return m_browserClosed; }
            // Setting true stops playback through a deferred abort that carries the browser-closed
            // flag. Setting false does not resume anything.
            set { m_browserClosed = value; if (value) PlayStop(); }
        }

        public bool SilentMode
        {
            get { return m_silentMode; }
            set
            {
                m_silentMode = value;
                var dialogHook = MacroManager.Instance.DialogHook;
                dialogHook.SilentMode = value;
            }
        }

        #endregion

        public bool ScriptingInterface { get; set; }
        public bool ExtractTestPopup { get; set; }
        public bool ExtractDialog { get; set; }


        /// <summary>
        /// Gets or sets the number of iterations at the bottom of page.
        /// </summary>
        public Int32 EndOfPage { get; set; }

        /// <summary>
        /// Gets or sets the number of repeats of macro player loop.
        /// </summary>
        public Int32 RepeatCount { get; set; }

        /// <summary>
        /// Gets or sets the IHTMLElement object that is the last
        /// element processed by player.
        /// </summary>
        public mshtml.IHTMLElement LastElement { get; set; }


        /// <summary>
        /// Gets or sets the last node that was located by XPath and processed by player.
        /// </summary>
        public HtmlXPathNavigator LastNode { get; set; }


        /// <summary>
        /// Gets or sets the page coordinates that correspond to the last element processed by player.
        /// </summary>
        public Point LastElementCoordinates { get; set; }


        /// <summary>
        /// Gets or sets the coordinates of image for image macro command.
        /// </summary>
        public Point ImagePos { get; set; }


        /// <summary>
        /// Gets the collection of <c>String</c> objects that are match to
        /// EXTRACT command action.
        /// </summary>
        public List<String> ExtractedValues { get; private set; }



        /// <summary>
        /// Gets the collection of named stopwatch timers.
        /// </summary>
        public Dictionary<String, StopwatchTimer> StopwatchTimers { get; private set; }


        /// <summary>
        /// Gets or sets the path to stopwatch logfile.
        /// </summary>
        public String StopwatchFile { get { return m_stopwatchFile; } set { m_stopwatchFile = value; } }


        /// <summary>
        /// Gets or sets the text describing most recent error of script playback.
        /// </summary>
        public String ErrorText { get; set; }


        /// <summary>
        /// Gets or sets the numeric code for the most recent error of script playback.
        /// </summary>
        public Int32 ErrorCode { get; set; }

        #endregion


        #region Frame identification

        /// <summary>
        /// Gets or sets the number of HTML frame within the macro should work.
        /// <br/>If null, macro works with top most frame.
        /// <br/>If zero, macro works with DataSource frame.
        /// <br/>If greater than zero, macro works with specified frame (first frame has number 1).
        /// </summary>
        /// <remarks>Assigning a value to this property resets <see cref="FrameName"/> property.</remarks>
        public Int32? FrameNumber
        {
            get { return m_frameNumber; }
            set { m_frameNumber = value; m_frameName = null; }
        }


        /// <summary>
        /// Gets or sets the name of HTML frame within the macro should work.
        /// <br/>If null or empty, macro works with top most frame.
        /// </summary>
        /// <remarks>Assigning a value to this property resets <see cref="FrameNumber"/> property.</remarks>
        public String FrameName
        {
            get { return m_frameName; }
            set { m_frameName = value; m_frameNumber = null; }
        }


        /// <summary>
        /// Gets the HTML frame handler that corresponds to current values of
        /// FrameNumber and FrameName properties.
        /// <br/>If FrameNumber property has been set, frame handler is
        /// queried by frame number. Otherwise, frame handler is
        /// queried by frame name.
        /// <br/>If value of FrameNumber property is zero or negative, the value of this property equals null.
        /// </summary>
        public IHTMLFrameBase2 TargetFrame
        {
            get
            {
                // Frame number 0 or less means no frame element, so callers fall back to the top
                // window.
                if (FrameNumber != null && FrameNumber <= 0) return null;

                var ieBrowser = MacroManager.Instance.WebBrowser;
                IHTMLDocument2 ieDocument = null;
                // The document COM object can already be released while navigating. In that case
                // ieDocument stays null and the lookup helpers receive null.
                try { ieDocument = (IHTMLDocument2)ieBrowser.Document; }
                catch (InvalidComObjectException) { }

                IHTMLFrameBase2 frame = FrameNumber == null ? HtmlDocumentHelper.GetFrameByName(ieDocument, FrameName) :
                    HtmlDocumentHelper.GetFrameById(ieDocument, FrameNumber.Value - 1);

                var baseFrame = frame as IHTMLFrameBase;
                if (baseFrame != null) Logger.WriteDebug("Frame : {0}", baseFrame.name);

                // Only frames that also expose IHTMLFrameBase are returned, otherwise the result
                // is null.
                return baseFrame == null ? null : frame;
            }
        }


        /// <summary>
        /// Gets the window object, associated with HTML frame specified by Macro player frame identification
        /// properties or with top-most window if frame is not specified.
        /// </summary>
        public IHTMLWindow2 TargetWindow
        {
            get
            {
                // A targeted HTML dialog window takes priority over any frame setting.
                if (MacroManager.Instance.TargetHTMLDialogWindow != null) return MacroManager.Instance.TargetHTMLDialogWindow;
                IHTMLFrameBase2 frame = TargetFrame;

                if (frame != null)
                {
                    return IEWindowHelper.GetContentWindow(frame);
                }
                else
                {
                    var ieBrowser = MacroManager.Instance.WebBrowser;
                    IHTMLDocument2 ieDocument = null;
                    try { ieDocument = (IHTMLDocument2)ieBrowser.Document; }
                    catch (InvalidComObjectException) { }
                    catch (InvalidCastException) { }

                    return ieDocument == null ? null : ieDocument.parentWindow;
                }
            }
        }

        #endregion


        #region Current Macro and Command

        /// <summary>
        /// Gets or sets the macro command that is currently playing.
        /// </summary>
        public Command CurrentCommand
        {
            get { return m_currentCommand; }
            // Assigning null does not raise the event, because the handler dereferences
            // m_currentCommand.
            set { m_currentCommand = value; if (value != null) OnCurrentCommandChanged(); }
        }

        /// <summary>
        /// Gets the macro that is currently playing.
        /// <br/>This is read-only property.
        /// </summary>
        public Macro CurrentMacro
        {
            get { return CurrentCommand == null ? null : CurrentCommand.Macro; }
        }


        /// <summary>
        /// Gets the time when current macro's last loop started playing.
        /// </summary>
        public DateTime? PlayLoopStartTime { get; set; }

        public int LineNumberDelta { get; set; }

        #endregion



        #region Screen shot dumping

        public valdaNia.Engine.Entities.Enums.ScreenshotMethod ScreenshotMethod { get; set; }

        #endregion


        /// <summary>
        /// Gets or sets whether regional settings should be used.
        /// </summary>
        public bool UseRegionalSettings
        {
            get { return m_useRegionalSettings ? m_useRegionalSettings : Settings.Default.UseRegionalSettings; }
            set { m_useRegionalSettings = value; }
        }


        #region Public methods

        /// <summary>
        /// Pauses the playback of macro.
        /// </summary>
        public void PausePlayback()
        {
            HandleMacroExceptions(() =>
            {
                MacroManager.Instance.Mode = PlayRecordMode.PlaybackPaused;
                // This blocks until another party changes Mode, for example ContinuePlayback. The
                // timeout of -1 makes the wait unbounded.
                WebBrowserWaitHelper.WaitUntil(() => MacroManager.Instance.Mode != PlayRecordMode.PlaybackPaused, -1, false);
            });
        }

        /// <summary>
        /// Continues macro playback if it has been paused.
        /// </summary>
        public void ContinuePlayback()
        {
            MacroManager.Instance.Mode = PlayRecordMode.Playing;
        }

        /// <summary>
        /// Intialize from DLL for DS playback
        /// </summary>
        public void InitializeDSPlayback()
        {
            // The lock makes the check-and-init atomic, so the DirectScreen library is never
            // initialised twice.
            lock (syncRoot)
            {
                if (!DsPlaybackInitialized)
                {
                    var hwnd = MacroManager.Instance.WebBrowserHwnd;
                    WebBrowserType ieType = MacroManager.Instance.WebBrowserType;

                    switch (ieType)
                    {
                        case WebBrowserType.IE6:
                        case WebBrowserType.IE7:
                            // For IE6 and IE7 the library is given the inner IE server window
                            // instead of the browser control handle.
                            hwnd = IEWindowHelper.GetIEServerHwnd(hwnd, true);
                            break;
                    }

                    int result = DirectScreenApi.HKReplay_Init(ieType, (int)hwnd, true, 0);
                    Logger.WriteDebug("Initialized DLL with code {0}", result);

                    // This is marked initialised whatever result code the library returned. The
                    // code is only logged.
                    DsPlaybackInitialized = true;
                }
            }
        }

        /// <summary>
        /// Release from DLL for DS playback
        /// </summary>
        public void UninitializeDSPlayback()
        {
            lock (syncRoot)
            {
                if (DsPlaybackInitialized)
                {
                    var res = DirectScreenApi.HKReplay_Stop();
                    Logger.WriteDebug("Released DLL with code {0}", res);

                    DsPlaybackInitialized = false;
                }
            }
        }


        /// <summary>
        /// Plays macro file with current settings.
        /// </summary>
        /// <returns>Error code that describes result of macro operation.</returns>
        public Int32 Play(Macro macro)
        {
            // -1000 is returned only if the loop body never runs. Since the loop runs at least
            // once, ret is always overwritten.
            var ret = -1000;
            const String unsupportedErrorMessage = Constants.MsgUnsupportedBrowser;
            // BeforePlay fires even when the browser is unsupported, and PlayFinished follows it
            // in that branch, so subscribers always see the pair.
            OnBeforePlay(macro);

            if (MacroManager.Instance.WebBrowserType == WebBrowserType.UnSupported)
            {
                ErrorText = unsupportedErrorMessage;
                MacroManager.Instance.StatusText = unsupportedErrorMessage;
                ret = (-1020);
                Logger.WriteLog("({0}) {1}", ret, unsupportedErrorMessage);
                OnMacroExceptionOccurred(unsupportedErrorMessage, ret);
                UninitializeDSPlayback();
                OnPlayFinished(macro);

                return ErrorCode = ret;
            }

            // If the browser is swapped during playback, DirectScreen state is released so that it
            // can be reinitialised against the new window.
            MacroManager.Instance.NewBrowserAttached += OnNewBrowserAttached;

            var dialogHook = MacroManager.Instance.DialogHook;
            // The dialog hook is installed before the first command, so dialogs raised by the page
            // are handled by the hook.
            dialogHook.Install(MacroManager.Instance.InvokeHelper.HwndForMessageProcessing);

            try
            {

                // A RepeatCount of 0 or less still plays once. LoopCounter is public, so commands
                // can read the current iteration.
                for (LoopCounter = 1; LoopCounter <= Math.Max(1, RepeatCount); ++LoopCounter)
                {
                    ret = HandleMacroExceptions(() => this.PlayMacro(macro), true);

                    ClearResources();
                    // Any result other than 1 (success) ends the repeat loop. The error code set
                    // by HandleMacroExceptions becomes the return value.
                    if (ret != 1) break;

                    // The loop-finished event and the reload happen only between iterations, not
                    // after the last one.
                    if (LoopCounter < RepeatCount)
                    {
                        OnPlayLoopFinished(macro, LoopCounter);
                        // The macro is reloaded so that each iteration starts from fresh command
                        // state.
                        macro.Reload();
                    }
                }
            }
            finally
            {
                // The finally block unhooks, releases DirectScreen and raises PlayFinished even if
                // an unhandled exception escapes.
                MacroManager.Instance.NewBrowserAttached -= OnNewBrowserAttached;

                UninitializeDSPlayback();
                OnPlayFinished(macro);
            }

            return ret;
        }


        /// <summary>
        /// Forcibly stops macro playback.
        /// </summary>
        public void PlayStop()
        {
            // Stopping is deferred. The exception is thrown on the playback thread at the next
            // ThrowDeferredException check, usually after the current command.
            DeferredException = new MacroAbortException(BrowserClosed);
        }

        /// <summary>
        /// Runs action that is intended to operate with macros
        /// and catches all exceptions possibly occurring in that action.
        /// Also updates ErrorCode and ErrorText properties.
        /// </summary>
        public Int32 HandleMacroExceptions(Action action, bool logSuccess = false, bool onlyPlaybackMode = true)
        {
            // Outside playback, any exception is only logged and -1010 is returned, with no events
            // raised and no ErrorCode or ErrorText update.
            if (onlyPlaybackMode && !MacroManager.Instance.IsPlayingOrPaused())
            {
                var errorCode = 1;

                {
                    try { action(); }
                    catch (Exception ex)
                    {
                        errorCode = -1010;
                        Logger.WriteLog(Constants.MsgExceptionNotInPlaybackMode, errorCode, ex.Message);
                    }
                    return errorCode;
                }
            }

            try
            {
                action();
            }
            catch (MacroPlaybackException mex)
            {
                // The line number shown is the command index plus 1 plus LineNumberDelta. For
                // example, index 4 with a delta of 2 reads as line 7.
                var statusText = String.Format(Constants.StatusMacroPlaybackException, CurrentMacro.Name, mex.Command.Index + 1 + LineNumberDelta, mex.ErrorCode, mex.Message);

                MacroManager.Instance.StatusText = statusText;
                LogError(mex.ErrorCode, statusText);
                Logger.WriteLog("Macro playback exception");
                var message = String.Format(valdaNiaStrings.ErrorMsgLineMessage, mex.Message, mex.Command.Index + 1 + LineNumberDelta, mex.Command);
                OnMacroExceptionOccurred(message, (MacroErrorCodes)mex.ErrorCode);
                ErrorText = message;
                return ErrorCode = mex.ErrorCode;
            }
            catch (MacroAbortException mex)
            {
                // An abort raises no MacroExceptionOccurred event. Only the status and the log are
                // updated.
                var errorCode = (int)mex.ErrorCode;
                var statusText = String.Format(Constants.StatusMacroAborted, CurrentMacro.Name);

                MacroManager.Instance.StatusText = statusText;
                LogError(errorCode, statusText);
                Logger.WriteLog("Macro player was aborted by user");

                ErrorText = mex.Message;
                return ErrorCode = errorCode;
            }
            catch (MacroLoadException mex)
            {
                var errorCode = -1100;
                LogError(errorCode, mex.Message);

                OnMacroExceptionOccurred(mex.Message, MacroErrorCodes.LoadFailed);
                ErrorText = mex.Message;
                return ErrorCode = errorCode;
            }
            catch (BadParameterException mex)
            {
                var errorCode = -1200;
                LogError(errorCode, mex.Message);
                OnMacroExceptionOccurred(mex.Message, MacroErrorCodes.BadParameter);
                ErrorText = mex.Message;
                return ErrorCode = errorCode;
            }
            catch (VersionException mex)
            {
                var errorCode = -1500;
                LogError(errorCode, mex.Message);

                OnMacroExceptionOccurred(mex.Message, MacroErrorCodes.CommandNotSupported);
                ErrorText = mex.Message;
                return ErrorCode = errorCode;
            }
            catch (DialogManagerAbortException mex)
            {
                // Only the status and log are updated here. As with the user abort, no exception
                // event is raised.
                var errorCode = -1400;
                MacroManager.Instance.StatusText = String.Format(Constants.StatusStopOnDialogManagerAbort, CurrentMacro.Name);
                LogError(errorCode, mex.Message);
                ErrorText = valdaNiaStrings.ErrorDialogManagerUserAbort;
                return ErrorCode = errorCode;
            }
            catch (DialogManagerException mex)
            {
                // A dialog manager error code of 0 is replaced by the generic -1400.
                var errorCode = mex.ErrorCode != 0 ? mex.ErrorCode : -1400;
                MacroManager.Instance.StatusText = String.Format(Constants.StatusStopOnDialogManagerError, CurrentMacro.Name);
                LogError(errorCode, mex.Message);

                OnMacroExceptionOccurred(mex.Message, errorCode);
                ErrorText = mex.Message;
                return ErrorCode = errorCode;
            }
            catch (ImageSearchException ex)
            {
                var errorCode = -1810;
                LogError(errorCode, ex.Message);

                OnMacroExceptionOccurred(ex.Message, MacroErrorCodes.ImageRecognitionInternalError);
                ErrorText = ex.Message;
                return ErrorCode = errorCode;
            }

            // Success is reported only when the caller asks for it. Play asks for it once per
            // loop.
            if (logSuccess)
            {
                Logger.WriteLog("Macro has been played successfully");
                MacroManager.Instance.StatusText = String.Format(Constants.StatusMacroFinished, CurrentMacro == null ? String.Empty : CurrentMacro.Name);
                ErrorText = valdaNiaStrings.NoError;
            }



            // Any normal completion resets ErrorCode to 1, even if an earlier call had set an
            // error.
            return ErrorCode = 1;
        }

        /// <summary>
        /// Throws an exception defined by player. If no exception is defined, does nothing.
        /// </summary>
        public void ThrowDeferredException()
        {
            if (DeferredException != null) throw DeferredException;
        }


        /// <summary>
        /// Displays test window that contains text extracted by macro.
        /// </summary>
        public void ShowExtractedText()
        {
            if (!ExtractTestPopup) return;
            // DirectScreen is released before the modal box, and later DirectScreen commands are
            // expected to call InitializeDSPlayback again.
            UninitializeDSPlayback();
            var displayText = ExtractedText;

            // Long extractions are cut to the first MaxExtractedCharacters (1000) characters for
            // display only. ExtractedText itself is unchanged.
            if (!String.IsNullOrEmpty(displayText) && displayText.Length > Constants.MaxExtractedCharacters)
            {
                displayText = displayText.Substring(0, Constants.MaxExtractedCharacters);
            }

            MessageBox.Show(String.Format(Constants.MsgExtractedText, displayText),
                AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Plays particular file.
        /// </summary>
        /// <param name="macro"></param>
        private void PlayMacro(Macro macro)
        {
            Logger.LogFileName = Directories.UserLogFile;
            Logger.WriteLog("Starting macro playback: {0}", macro.Name);
            // The nag notice is shown for expired trials, expired upgrades and freeware. It is
            // shown at most once per run, on the first DirectScreen or image command.
            ShowNagScreen = MacroManager.Instance.Licensor.LicenseStatus == LicenseStatus.TrialExpired ||
                MacroManager.Instance.Licensor.LicenseStatus == LicenseStatus.UpgradeExpired ||
                MacroManager.Instance.Licensor.LicenseMode == LicenseMode.Freeware;
            // An abort left over from an earlier run is cleared, so that it does not end this run
            // at once.
            DeferredException = null;
            PlayLoopStartTime = DateTime.UtcNow;
            ExtractedValues.Clear();
            StopwatchTimers.Clear();
            CsvDataProvider.FileName = String.Empty;

            EndOfPage = 0;

            //Reset script settings
            LastNode = null;
            LastElement = null;
            LastElementCoordinates = new Point(0, 0);

            ErrorText = valdaNiaStrings.NoError;
            ErrorCode = 1;

            m_frameName = null;
            // The frame number is reset to 0 through the fields, so the FrameNumber setter side
            // effects are skipped. A value of 0 makes TargetFrame return null, so the top window
            // is used.
            m_frameNumber = 0;
            CurrentCommand = null;
            IgnoreErrors = false;

            ExtractTestPopup = !SilentMode;
            ExtractDialog = false;
            ScreenshotMethod = ScreenshotMethod.Default;
            LineNumberDelta = 0;

            StopwatchFile = String.Empty;
            SingleStep = false;
            // These property setters have side effects: they push the image setting to the browser
            // and reset the user agent.
            ShowPictures = true;
            UserAgent = String.Empty;
            TopLeft = Point.Empty;
            BottomRight = Point.Empty;
            MarkObject = true;

            // Overrides are cleared through the fields, so every run starts from the settings
            // defaults. Using the fields also keeps ExtractedValues from receiving a null.
            m_extractedText = null;
            m_timeoutPage = null;
            m_timeoutStep = null;
            m_timeoutMacro = null;
            m_playbackSpeed = null;
            m_encryptionPasswordMode = null;
            // Resources are marked uncleared so that this run's ClearResources does work again.
            m_resourcesCleared = false;

            var settings = MacroManager.Instance.Directories;
            settings.FolderDataSources = null;
            settings.FolderStopwatch = null;

            var dialogHook = MacroManager.Instance.DialogHook;
            dialogHook.DialogSettings.ResetDefaults();

            foreach (Command command in macro.Commands)
            {
                Logger.WriteDebug("Playing command {0}", command);
                CurrentCommand = command;

                var licensor = MacroManager.Instance.Licensor;

                if (command is DSCommand || command is ImageSearchCommand || command is ImageClickCommand)
                {
                if (ShowNagScreen)
                {
                    if (licensor.LicenseMode == LicenseMode.Freeware) System.Windows.Forms.MessageBox.Show(Constants.MsgNotLicensedFeature);
                    OnNagScreenRequested();
                    ShowNagScreen = false;
                }
                }

                command.Play(IgnoreErrors);

                // Pending window messages are pumped so that user stop requests and browser events
                // are processed between commands before the deferred abort is checked.
                Application.DoEvents();
                ThrowDeferredException();

                if (command.ReplayCount > 0) Logger.WriteDebug("Line {0} was replayed {1} times", command.Index + LineNumberDelta, command.ReplayCount);

                // Single-step mode pauses after each command and skips the speed delay.
                if (SingleStep) { PausePlayback(); continue; }
                // These command types never incur the playback speed delay.
                if (command is CommentCommand || command is WaitCommand || command is VersionCommand ||
                    command is TabCommand || command is SetCommand) continue;

                if (PlaybackDelay > 0) WebBrowserWaitHelper.Wait(PlaybackDelay, true);
                else if (command is DSCommand || command is ImageClickCommand) { Thread.Sleep(1); ThrowDeferredException(); }
            }

            var downloadPending = dialogHook.DialogSettings.DownloadDialogParams.DownloadPending;
            if (downloadPending)
            {
                Logger.WriteDebug("Download is pending after macro is finished: {0}", downloadPending);

                // Wait until download is finished.
                var res = WebBrowserWaitHelper.WaitUntil(() => !dialogHook.DialogSettings.DownloadDialogParams.DownloadPending &&
                    !dialogHook.DialogSettings.DownloadDialogParams.ChildSaveDialogParams.EnablePlayback,
                    TimeoutStep, true);

                // If the wait runs out, playback fails with -1410 unless errors are ignored.
                if (!res && !IgnoreErrors) throw new DialogManagerException("Download start timeout has been exceeded", -1410);
            }

            // Resources are cleared here and again by Play after the loop. The flag makes the
            // second call a no-op.
            ClearResources();
        }

        /// <summary>
        /// Clears any macro library resources, that were allocated for current played macro.
        /// </summary>
        private void ClearResources()
        {
            // The m_resourcesCleared flag ensures the stopwatch log is written and variables are
            // cleared only once per run.
            if (!m_resourcesCleared)
            {
                Variables.ClearVars();
                StopwatchLogger.WriteStopwatchLog();
                // Any top-most mode requested by the macro is released when it ends.
                OnHostAppTopMost(false);
                CsvDataProvider.FileName = String.Empty;
                m_resourcesCleared = true;
            }
        }

        private void LogError(int code, string error)
        {
            Logger.WriteLog("Error {0}: {1}", code, error);
        }

        /// <summary>
        /// Uninitializes DSApi after detecting browser attachement change
        /// </summary>
        private void OnNewBrowserAttached(Object sender, NewBrowserAttachedEventArgs e)
        {
            UninitializeDSPlayback();
        }

        #endregion

        #region Raising events

        internal virtual void OnMacroExceptionOccurred(String message, MacroErrorCodes errorCode)
        {
            if (MacroExceptionOccurred != null) MacroExceptionOccurred(this, new MacroExceptionOccurredEventArgs(message, errorCode));
        }

        internal virtual void OnMacroExceptionOccurred(String message, Int32 errorCode)
        {
            if (MacroExceptionOccurred != null) MacroExceptionOccurred(this, new MacroExceptionOccurredEventArgs(message, errorCode));
        }

        internal virtual void OnMasterPasswordRequested()
        {
            if (MasterPasswordRequested != null) MasterPasswordRequested(this, new EventArgs());
        }

        internal virtual void OnOldVersionDetected()
        {
            if (OldVersionDetected != null) OldVersionDetected(this, new EventArgs());
        }

        internal virtual void OnNagScreenRequested()
        {
            if (NagScreenRequested != null) NagScreenRequested(this, new EventArgs());
        }

        /// <summary>
        /// Fires CurrentCommandChanged event.
        /// </summary>
        internal virtual void OnCurrentCommandChanged()
        {
            if (CurrentCommandChanged != null)
                CurrentCommandChanged(this, new CurrentCommandChangedEventArgs(m_currentCommand));

            // This relies on m_currentCommand being non-null, which the CurrentCommand setter
            // guarantees.
            MacroManager.Instance.StatusText = String.Format("Executing macro \"{0}\", line {1}", m_currentCommand.Macro.Name, m_currentCommand);
        }


        /// <summary>
        /// Fires BeforePlay event.
        /// </summary>
        internal virtual void OnBeforePlay(Macro macro)
        {
            if (BeforePlay != null) BeforePlay(this, new PlayEventArgs(macro));
        }


        /// <summary>
        /// Fires PlayFinished event.
        /// </summary>
        internal virtual void OnPlayFinished(Macro macro)
        {
            if (PlayFinished != null) PlayFinished(this, new PlayEventArgs(macro));
        }


        /// <summary>
        /// Fires PlayLoopFinished event.
        /// </summary>
        internal virtual void OnPlayLoopFinished(Macro macro, Int32 loopCount)
        {
            if (PlayLoopFinished != null) PlayLoopFinished(this, new PlayLoopFinishedEventArgs(macro, loopCount));
        }


        /// <summary>
        /// Fires WaitProgress event.
        /// </summary>
        internal virtual void OnWaitProgress(Boolean startStop)
        {
            OnWaitProgress(startStop, 0, 0);
        }


        /// <summary>
        /// Fires WaitProgress event.
        /// </summary>
        internal virtual void OnWaitProgress(Boolean startStop, Int32 min, Int32 max)
        {
            if (WaitProgress != null) WaitProgress(this, new PlayerWaitProgressEventArgs(startStop, min, max));
        }


        /// <summary>
        /// Fires TabOpen event.
        /// </summary>
        internal virtual void OnTabOpen()
        {
            if (TabOpen != null) TabOpen(this, new EventArgs());
        }


        /// <summary>
        /// Fires TabSwitch event.
        /// </summary>
        internal virtual void OnTabSwitch(Command command, Int32 tabIndex)
        {
            if (TabSwitch != null) TabSwitch(this, new TabSwitchEventArgs(command, tabIndex));
        }


        /// <summary>
        /// Fires TabClose event.
        /// </summary>
        internal virtual void OnTabClose()
        {
            if (TabClose != null) TabClose(this, new EventArgs());
        }


        /// <summary>
        /// Fires TabCloseOther event.
        /// </summary>
        internal virtual void OnTabCloseOthers()
        {
            if (TabCloseOthers != null) TabCloseOthers(this, new EventArgs());
        }


        internal virtual void OnHostAppResize(Size size)
        {
            if (HostAppResize != null) HostAppResize(this, new ResizeEventArgs(size));
        }


        internal virtual void OnHostAppTopMost(bool topMost)
        {
            if (HostAppTopMost != null) HostAppTopMost(this, new TopMostEventArgs(topMost));
        }

        internal virtual void OnShowDialogsAsTabs(bool showDialogsAsTabs)
        {
            if (ShowDialogsAsTabs != null) ShowDialogsAsTabs(this, new ShowDialogsAsTabsEventArgs(showDialogsAsTabs));
        }


        internal virtual void OnBrowserControl(Size size)
        {
            if (BrowserControlResize != null) BrowserControlResize(this, new ResizeEventArgs(size));
        }

        #endregion
    }
}

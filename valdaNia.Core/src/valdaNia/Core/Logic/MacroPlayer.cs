/*
 * Plays macros against the hosted web browser and holds the per-run state that commands read and
 * write, such as timeouts, playback delay, frame targeting, extracted values, stopwatches and the
 * last error. Play runs one or more passes. Each pass goes through HandleMacroExceptions, which
 * turns exception types into numeric error codes, status text and a MacroExceptionOccurred event,
 * and then into PlayImpl, which calls Reset and plays the commands in order. Commands and event
 * handlers can store an exception in DeferredException, and PlayImpl rethrows it after each
 * command; this is how PlayStop ends a run from outside. Per-run overrides for timeouts, delay and
 * encryption mode are nullable fields that fall back to Settings.Default, and Reset clears them
 * before every pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.Logic.MacroCommands;
using mshtml;
using DownloadDialogParams = valdaNia.Core.DialogManager.Entities.DialogParams.DownloadDialogParams;

namespace valdaNia.Core.Logic
{
    public partial class MacroPlayer
    {
        /// <summary>
        /// Message texts with String.Format placeholders, plus delay presets and limits. Each
        /// format string expects the argument order used where it is formatted, so changing a
        /// placeholder means changing those calls too.
        /// </summary>
        public static class Constants
        {
            #region Error messages

            /// <summary>
            /// DS playback error message
            /// </summary>
            public const string MsgUnsupportedBrowser =
                "Unsupported web browser was specified for the macro playback engine.";

            public const string MsgBrowserNotInitialized =
                "valdaNia haven't finish initializing yet. Please wait a moment and retry again.";

            #endregion

            /// <summary>
            /// Old Internet Explorer plugin does not support real tabs when embedded into Internet Explorer. Buddy browser is required.
            /// </summary>
            public const string MsgOldIEPluginNoTabsSupport =
                "Full tabs support available when valdaNia is combined with IE9 and higher on Windows Vista, 7 or later.";

            /// <summary>
            /// New Internet Explorer plugin does not support real tabs when IE Protected Mode is enabled
            /// </summary>
            public const string MsgProtectedModeNoTabsSupport =
                 "For full tabs support disable Protected mode in IE Settings, or open valdaNia outside IE.";

            /// <summary>
            /// Macro playback exception
            /// </summary>
            public const string MsgMacroPlaybackException = "{0}. Line {1}: {2}";

            /// <summary>
            /// HandleMacroExceptions writes this to the log when a MacroAbortException ends
            /// playback.
            /// </summary>
            public const string MsgMacroAborted = "Macro playback aborted by user";

            /// <summary>
            /// When HandleMacroExceptions runs an action outside playback, {0} receives the result
            /// code -1010 and {1} the exception message.
            /// </summary>
            public const string MsgExceptionNotInPlaybackMode =
                "({0}) Exception occurred while Macro playback is not active:\n{1}\n";

            /// <summary>
            /// ShowExtractedText fills {0} with ExtractedText, cut to at most
            /// MaxExtractedCharacters characters.
            /// </summary>
            public const string MsgExtractedText = "Extracted text:\n\n{0}\n\nNote: This popup is for testing. It does NOT appear when valdaNia is controlled by the Command line or Scripting Interface. If you want to run the macro manually, you can disable this popup by adding SET !EXTRACT_TEST_POPUP NO to your macro.";

            /// <summary>
            /// Message of the DialogManagerException that PlayImpl throws when a pending download
            /// is not detected within TimeoutStep.
            /// </summary>
            public const string MsgDownloadNotDetected = "No download detected.";
            /// <summary>
            /// {0} is the macro name and {1} is the elapsed seconds of the last pass with one
            /// decimal, for example 12.3.
            /// </summary>
            public const string StatusMacroFinished = "Macro: {0}. Completed successfully. (Runtime = {1}s)";

            /// <summary>
            /// Used for the status bar when a MacroAbortException carries an empty message; {0} is
            /// the macro name.
            /// </summary>
            public const string StatusMacroAborted = "Macro: {0}. Aborted by user";

            /// <summary>
            /// {0} is the macro name, {1} the one-based line number including LineNumberDelta, {2}
            /// the exception's error code and {3} its message.
            /// </summary>
            public const string StatusMacroPlaybackException = "Macro: {0}, line {1}. ({2}) {3}";

            public const string MsgInvalidFrameNumber = "Frame number {0} specified in macro is invalid";
            public const string StatusStopOnDialogManagerError = "Macro: {0} aborted due to Dialog Manager error";
            public const string StatusStopOnDialogManagerAbort = "Macro: {0} aborted due to a script error";

            public const string MsgNotLicensedCommand = "The {0} command is not available in this valdaNia edition.\r\n\r\nPlease upgrade to any of our business editions to use this powerful feature.";

            #region DS Playback presets

            /// <summary>
            /// Fast playback delay
            /// </summary>
            public const int FastPlaybackDelay = 0;

            /// <summary>
            /// Medium playback delay
            /// </summary>
            public const int MediumPlaybackDelay = 1000;

            /// <summary>
            /// Slow playback delay
            /// </summary>
            public const int SlowPlaybackDelay = 2000;

            #endregion

            /// <summary>
            /// HTML page load check interval
            /// </summary>
            public const int LoadCheckInterval = 1000;

            /// <summary>
            /// Upper bound on how many characters of ExtractedText ShowExtractedText puts in its
            /// popup; longer text is cut, not wrapped.
            /// </summary>
            public const int MaxExtractedCharacters = 1000;
        }

        /// <summary>
        /// Held by InitializeDSPlayback and UninitializeDSPlayback so that testing and changing the
        /// DS playback flag happen as one step.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// True between a completed InitializeDSPlayback and the next UninitializeDSPlayback. Both
        /// methods return early when the flag already has the value they would set.
        /// </summary>
        private bool _dsPlaybackInitialized;

        private MacroManager _macroManager;
        private Variables _variables;
        /// <summary>
        /// Set to 1 by Play and raised after each pass; it is also the loop number passed to
        /// PlayLoopFinished.
        /// </summary>
        private int _loopCounter;
        /// <summary>
        /// Passed to each command's Play. ThrowDeferredException uses it to let
        /// DialogNotFoundException pass, and PlayImpl uses it to skip the no-download error. Reset
        /// sets it false every pass.
        /// </summary>
        private bool _ignoreErrors;
        private bool _ignoreLoadErrors;
        /// <summary>
        /// Backing value for ExtractedText. Reset sets it to null directly, which skips the
        /// setter's append to ExtractedValues.
        /// </summary>
        private string _extractedText;
        private TimeSpan _lastStopwatchTime;

        /// <summary>
        /// Playback timeout for showing web pages (1 minute by default)
        /// </summary>
        private int? _timeoutPage;

        /// <summary>
        /// Playback timeout for displaying web pages that include downloads
        /// </summary>
        private int? _timeoutDownload;

        /// <summary>
        /// Timeout for any macro command
        /// </summary>
        private int? _timeoutStep;

        /// <summary>
        /// Timeout for the whole macro
        /// </summary>
        private int? _timeoutMacro;

        /// <summary>
        /// Per-run overrides where null means fall back to Settings.Default in the matching getter.
        /// </summary>
        private int? _playbackDelay;
        private PlaybackSpeed? _playbackSpeed;
        private EncryptionPasswordMode? _encryptionPasswordMode;

        /// <summary>
        /// Makes PlayImpl pause after every command until ContinuePlayback is called; Reset turns
        /// it off each pass.
        /// </summary>
        private bool _singleStep;
        /// <summary>
        /// Starts true, so the first ShowPictures = true in Reset does not touch the browser's
        /// client site.
        /// </summary>
        private bool _showPictures = true;
        private string _userAgent;
        /// <summary>
        /// Public fields with no logic in this class apart from Reset clearing them to Point.Empty.
        /// </summary>
        public Point TopLeft = new Point();
        public Point BottomRight = new Point();
        /// <summary>
        /// Backing value for EncryptionPassword. The getter may overwrite it, depending on
        /// EncryptionPasswordMode, before returning it.
        /// </summary>
        private string _masterPassword;
        private bool _continueLoadingAfterStop;
        private bool _directScreenAutoScroll;
        private bool _markObject;
        /// <summary>
        /// Holds an exception raised outside the command loop, for example by PlayStop, until
        /// ThrowDeferredException rethrows it. Reset clears it at the start of every pass.
        /// </summary>
        private Exception _deferredException;
        private bool _replayEnabled = true;

        /// <summary>
        /// Derived from the step timeout by integer division. A page timeout of 60000 gives a step
        /// timeout of 6000 and so 6. Any step timeout below 1000 gives 0.
        /// </summary>
        public int MaxReplayCount => TimeoutStep/1000;

        /// <summary>
        /// CSV to string convertor
        /// </summary>
        private CsvDataProvider csvDataProvider;

        /// <summary>
        /// Setting it to true through BrowserClosed calls PlayStop, and the value is handed to the
        /// MacroAbortException that PlayStop stores.
        /// </summary>
        private bool _browserClosed;
        private bool _silentMode;
        private bool _scriptingInterface;
        /// <summary>
        /// Backing values for ExtractTestPopup and ExtractDialog. Reset sets the popup flag to the
        /// inverse of SilentMode and the dialog flag to false.
        /// </summary>
        private bool _injectedJsExtractTestPopup;
        private bool _injectedJsPromptDialog;

        private int _endOfPage;

        /// <summary>
        /// Number of passes Play runs. Values of 0 or less still give one pass, and any positive
        /// value also makes SilentMode report true.
        /// </summary>
        private int repeatCount;

        /// <summary>
        /// Last located element, node and positions. Reset clears them at the start of every pass,
        /// so no pass starts with a target left from the previous one.
        /// </summary>
        private IHTMLElement _lastElement;
        private HtmlXPathNavigator _lastNode;
        private Point _lastElementCoordinates;
        private Point _imagePos;
        /// <summary>
        /// Created once in the constructor and cleared by Reset. The ExtractedText setter appends
        /// each non-null value, so several extractions within a pass accumulate in order.
        /// </summary>
        private List<string> _extractedValues;
        /// <summary>
        /// Stopwatch timers keyed by name. CleanupPostPlay stops any that are still running, and
        /// Reset empties the dictionary.
        /// </summary>
        private Dictionary<string, StopwatchTimer> _stopwatchTimers;
        private string _stopwatchFile;

        /// <summary>
        /// Result of the last run or pass. HandleMacroExceptions writes the code on every outcome
        /// inside playback. The constructor and Reset start them at the OK code and its error
        /// string.
        /// </summary>
        private string _errorText;
        private int _errorCode;

        /// <summary>
        /// The two frame selectors exclude each other, because each setter clears the other.
        /// TargetFrame therefore resolves by number when one is set and by name pattern otherwise.
        /// </summary>
        private int? _frameNumber;
        private Wildcard _frameNameWildcard;

        /// <summary>
        /// Assigned through CurrentCommand, so each non-null assignment raises
        /// CurrentCommandChanged and updates the status bar.
        /// </summary>
        private Command _currentCommand;

        private Macro _currentMacro;

        /// <summary>
        /// The time when macro replay is finished (to measure playback time)
        /// </summary>
        private DateTime? _playLoopStartTime;

        /// <summary>
        /// File name for performance measurements log
        /// </summary>
        private string _performanceLogFile;
        /// <summary>
        /// Combined with Settings.Default.Profiler in LogPerformance, so this flag can only add
        /// logging; it cannot switch it off when the setting is on.
        /// </summary>
        private bool _logPerformance;

        /// <summary>
        /// Delta value for the line number being displayed in Status bar
        /// </summary>
        private int _lineNumberDelta;
        private ScreenshotMethod _screenshotMethod;

        /// <summary>
        /// Reset sets Boost and _useDownloadManager to true every pass. CleanupPostPlay clears
        /// _useDownloadManager again once no download is in progress.
        /// </summary>
        private bool _boost;
        private bool _useDownloadManager;

        /// <summary>
        /// Cleared by Reset, so after a pass they describe only downloads recorded during that
        /// pass.
        /// </summary>
        private string _downloadedFileName;
        private long _downloadedBytes;

        /// <summary>
        /// Not touched by Reset, so it keeps its value across passes and runs.
        /// </summary>
        private TimeSpan _imagesearchElapsedTime = new TimeSpan();

        /// <summary>
        /// Read-only view. The flag is changed only through SetDsPlaybackInitialized, and only
        /// inside _lock.
        /// </summary>
        public bool DsPlaybackInitialized => _dsPlaybackInitialized;

        private void SetDsPlaybackInitialized(bool value)
        {
            this._dsPlaybackInitialized = value;
        }

        /// <summary>
        /// Macro manager that owns this player
        /// </summary>
        public MacroManager MacroManager
        {
            get => _macroManager;
            set => _macroManager = value;
        }

        /// <summary>
        /// Variables that are available to the macro
        /// </summary>
        public Variables Variables
        {
            get => _variables;
            set => _variables = value;
        }

        /// <summary>
        /// Current loop count
        /// </summary>
        public int LoopCounter
        {
            get => _loopCounter;
            set => _loopCounter = value;
        }

        /// <summary>
        /// True to ignore macro errors
        /// </summary>
        public bool IgnoreErrors
        {
            get => _ignoreErrors;
            set => _ignoreErrors = value;
        }

        /// <summary>
        /// True to ignore macro loading errors
        /// </summary>
        public bool IgnoreLoadErrors
        {
            get => _ignoreLoadErrors;
            set => _ignoreLoadErrors = value;
        }

        /// <summary>
        /// Text extracted via extract or execute_js commands.
        /// Typeless. Could be a string or a scalar.
        /// </summary>
        public string ExtractedText
        {
            get => _extractedText;
            set
            {
                this._extractedText = value;
                // A null assignment updates the current text but adds nothing to ExtractedValues,
                // so the list holds only actual values.
                if (value != null)
                {
                    ExtractedValues.Add(value);
                }
            }
        }

        /// <summary>
        /// Last run time of a stopwatch
        /// </summary>
        public TimeSpan LastStopwatchTime
        {
            get => _lastStopwatchTime;
            set => _lastStopwatchTime = value;
        }

        /// <summary>
        /// Playback timeout for displaying web pages (1 minute by default)
        /// </summary>
        public int TimeoutPage
        {
            // Without an override, the Settings.Default value is multiplied by 1000 before the
            // cast: 60 becomes 60000. Because the multiplication is done in decimal, a fractional
            // setting such as 1.5 becomes 1500.
            get => _timeoutPage ?? (int)(Settings.Default.TimeoutPage * 1000M);
            // Assigning the value already stored as the override clears it to null, so the getter
            // falls back to the setting. Any other value is stored, including the first value
            // assigned when no override exists.
            set => _timeoutPage = (value == _timeoutPage) ? null : value as int?;
        }

        /// <summary>
        /// Playback timeout for displaying web pages that include downloads
        /// </summary>
        public int TimeoutDownload
        {
            // Without an override, the download timeout equals TimeoutPage, including any page
            // override in effect.
            get => this._timeoutDownload ?? TimeoutPage;
            set => this._timeoutDownload = value;
        }

        /// <summary>
        /// Timeout for any macro command
        /// </summary>
        public int TimeoutStep
        {
            // Without an override, the step timeout is a tenth of TimeoutPage by integer division:
            // 60000 gives 6000, and 65 gives 6.
            get => this._timeoutStep ?? TimeoutPage/10;
            set => this._timeoutStep = value;
        }

        /// <summary>
        /// Timeout for the whole macro
        /// </summary>
        public int TimeoutMacro
        {
            get => _timeoutMacro ?? 0;
            // Zero and no override are the same state here. Storing 0 keeps the field null, and
            // the getter reports 0 in both cases.
            set => this._timeoutMacro = (value == 0) ? null : (int?)value;
        }

        /// <summary>
        /// Pause between commands
        /// </summary>
        public int PlaybackDelay
        {
            // Falls back to Settings.Default.PlaybackDelay. The setter follows the same
            // clear-on-equal rule as TimeoutPage.
            get => _playbackDelay ?? Settings.Default.PlaybackDelay;
            set => _playbackDelay = (value == _playbackDelay) ? null : value as int?;
        }

        /// <summary>
        /// Pause between commands (enum)
        /// </summary>
        public PlaybackSpeed PlaybackSpeed
        {
            // An explicitly assigned speed wins. Otherwise the speed is inferred from the current
            // delay: a delay of 1000 reads as Medium, and a delay of 500 as Custom.
            get
            {
                PlaybackSpeed ret = PlaybackSpeed.Custom;
                if (PlaybackDelay == Constants.SlowPlaybackDelay)
                {
                    ret = PlaybackSpeed.Slow;
                }
                else if (PlaybackDelay == Constants.MediumPlaybackDelay)
                {
                    ret = PlaybackSpeed.Medium;
                }
                else if (PlaybackDelay == Constants.FastPlaybackDelay)
                {
                    ret = PlaybackSpeed.Fast;
                }
                return _playbackSpeed ?? ret;
            }
            set
            {
                this._playbackSpeed = value;
                // Custom is stored but leaves PlaybackDelay unchanged. The three presets also
                // write their delay, which goes through the clear-on-equal rule of the
                // PlaybackDelay setter.
                switch (value)
                {
                    case PlaybackSpeed.Slow:
                        PlaybackDelay = Constants.SlowPlaybackDelay;
                        break;
                    case PlaybackSpeed.Medium:
                        PlaybackDelay = Constants.MediumPlaybackDelay;
                        break;
                    case PlaybackSpeed.Fast:
                        PlaybackDelay = Constants.FastPlaybackDelay;
                        break;
                }
            }
        }

        /// <summary>
        /// Encryption password mode
        /// </summary>
        public EncryptionPasswordMode EncryptionPasswordMode
        {
            // Falls back to Settings.Default.EncryptionPasswordMode unless a per-run mode was
            // assigned; Reset drops that mode every pass.
            get => _encryptionPasswordMode ?? Settings.Default.EncryptionPasswordMode;
            set => this._encryptionPasswordMode = value;
        }

        /// <summary>
        /// True if the playback is in single step mode (no pauses between commands)
        /// </summary>
        public bool SingleStep
        {
            get => _singleStep;
            set => _singleStep = value;
        }

        /// <summary>
        /// True if picture loading is enabled
        /// </summary>
        public bool ShowPictures
        {
            get => _showPictures; 
            set
            {
                // Only a real change reaches the browser. The client site is initialized, its
                // ImagesEnabled ambient property is set, and the properties are pushed to
                // MacroManager.WebBrowser, in that order.
                if (_showPictures != value)
                {
                    _showPictures = value;
                    OleClientSiteHandler oleClientSiteHandler = MacroManager.OleClientSiteHandler;
                    oleClientSiteHandler.InitializeClientSite(MacroManager.WebBrowser);
                    oleClientSiteHandler.AmbientProperties.ImagesEnabled = value;
                    oleClientSiteHandler.UpdateAmbientProperties(MacroManager.WebBrowser);
                }
            }
        }

        /// <summary>
        /// User agent to use in this player
        /// </summary>
        public string UserAgent
        {
            get => _userAgent; 
            set
            {
                this._userAgent = value;
                // Null or empty restores the default user agent instead of applying an empty one.
                if(!String.IsNullOrEmpty(_userAgent))
                    UserAgentHelper.SetUserAgent(_userAgent);
                else
                    UserAgentHelper.ResetUserAgent();
            }
        }

        /// <summary>
        /// If true, draws the rectangle around any selected object
        /// </summary>
        public bool MarkObject
        {
            get => _markObject; 
            set => _markObject = value;
        }

        /// <summary>
        /// Master password for encrypted macros
        /// </summary>
        public string EncryptionPassword
        {
            get
            {
                // The mode decides where the password comes from. No clears it, Storedkey copies
                // it from Settings.Default on every read, and Tmpkey keeps a value set earlier.
                switch (EncryptionPasswordMode)
                {
                    case EncryptionPasswordMode.No:
                        this._masterPassword = null;
                        break;
                    case EncryptionPasswordMode.Tmpkey:
                        // With no temporary key yet, MasterPasswordRequested handlers can supply
                        // one through the setter. The field is read after the event, so such a
                        // value is returned at once; if no handler sets it, null or empty is
                        // returned.
                        if (String.IsNullOrEmpty(this._masterPassword))
                        {
                            RaiseMasterPasswordRequested();
                        }
                        break;
                    case EncryptionPasswordMode.Storedkey:
                        this._masterPassword = Settings.Default.EncryptionPassword;
                        break;
                }

                return this._masterPassword;
            }
            set => this._masterPassword = value;
        }

        /// <summary>
        /// When true, webbrowser will continue page loading after playback is stopped.
        /// This helps consistency when macro is executed more than one time in Designer.
        /// </summary>
        public bool ContinueLoadingAfterStop
        {
            get => this._continueLoadingAfterStop;
            set => this._continueLoadingAfterStop = value;
        }

        public bool DirectScreenAutoScroll
        {
            get => this._directScreenAutoScroll;
            set => this._directScreenAutoScroll = value;
        }

        /// <summary>
        /// Exception occurred in event handler during playback
        /// </summary>
        public Exception DeferredException
        {
            get => this._deferredException;
            set => this._deferredException = value;
        }

        /// <summary>
        /// If false, no r= will be incremented if the macro is replayed after a failure
        /// </summary>
        public bool ReplayEnabled
        {
            get => this._replayEnabled;
            set => this._replayEnabled = value;
        }

        /// <summary>
        /// True if we are in silent playback mode. This could be SILENT_MODE YES or SILENT_MODE AUTO
        /// DialogManager is still on.
        /// </summary>
        public bool SilentMode
        {
            // Any positive RepeatCount makes this true whatever the stored flag is, so looped runs
            // always report silent mode.
            get => RepeatCount > 0 || this._silentMode;
            set
            {
                this._silentMode = value;
                // The dialog hook receives only the stored flag, not the RepeatCount rule applied
                // in the getter.
                MacroManager.DialogHook.SilentMode = value;
            }
        }

        /// <summary>
        /// True if macro is proceede via scripting interface. Some commands
        /// like popup() are not allowed then, instead error are returned.
        /// </summary>
        public bool ScriptingInterface
        {
            get => this._scriptingInterface;
            set => this._scriptingInterface = value;
        }

        public bool ExtractTestPopup
        {
            get => this._injectedJsExtractTestPopup;
            set => this._injectedJsExtractTestPopup = value;
        }

        public bool ExtractDialog
        {
            get => this._injectedJsPromptDialog;
            set => this._injectedJsPromptDialog = value;
        }

        /// <summary>
        /// True if page is fully loaded.
        /// 1 - Interactive,
        /// 2 - Complete
        /// </summary>
        public int EndOfPage
        {
            get => this._endOfPage;
            set => this._endOfPage = value;
        }

        public int RepeatCount
        {
            get => this.repeatCount;
            set => this.repeatCount = value;
        }

        public IHTMLElement LastElement
        {
            get => this._lastElement;
            set => this._lastElement = value;
        }

        public HtmlXPathNavigator LastNode
        {
            get => this._lastNode;
            set => this._lastNode = value;
        }

        public Point LastElementCoordinates
        {
            get => this._lastElementCoordinates;
            set => this._lastElementCoordinates = value;
        }

        public Point ImagePos
        {
            get => this._imagePos;
            set => this._imagePos = value;
        }

        /// <summary>
        /// The same list instance is kept for the player's lifetime, so callers hold a live view
        /// that Reset empties.
        /// </summary>
        public List<string> ExtractedValues => this._extractedValues;

        /// <summary>
        /// Called only from the constructor, as is SetStopwatchTimers, so both collection instances
        /// stay fixed afterwards.
        /// </summary>
        private void SetExtractedValues(List<string> value)
        {
            this._extractedValues = value;
        }

        public Dictionary<string, StopwatchTimer> StopwatchTimers => _stopwatchTimers;

        private void SetStopwatchTimers(Dictionary<String, StopwatchTimer> value)
        {
            this._stopwatchTimers = value;
        }

        public string StopwatchFile
        {
            get => this._stopwatchFile;
            set => this._stopwatchFile = value;
        }

        /// <summary>
        /// Error text occurred on last error.
        /// To get an error popup text, use geterrortext() instead.
        /// </summary>
        public string ErrorText
        {
            get => this._errorText;
            set => this._errorText = value;
        }

        /// <summary>
        /// Error code of last occurred error
        /// </summary>
        public int ErrorCode
        {
            get => this._errorCode;
            set => this._errorCode = value;
        }

        /// <summary>
        /// Target frame number to display the page
        /// </summary>
        public int? FrameNumber
        {
            get => this._frameNumber;
            set
            {
                // Choosing a frame by number drops any frame name pattern.
                this._frameNumber = value;
                this._frameNameWildcard = null;
            }
        }

        /// <summary>
        /// Target frame name to display the page
        /// </summary>
        public Wildcard FrameNameRegex
        {
            get => this._frameNameWildcard;
            set
            {
                // Choosing a frame by name drops any frame number.
                this._frameNameWildcard = value;
                this._frameNumber = null;
            }
        }

        public IHTMLFrameBase2 TargetFrame
        {
            get
            {
                // No frame is targeted when neither selector is set or the number is 0 or less.
                // Reset sets 0, so each pass starts on the top-level document.
                if (null == this.FrameNameRegex && (null == this.FrameNumber || this.FrameNumber <= 0))
                    return null;

                IHTMLDocument2 document = IEUtils.GetDocument(this.MacroManager.WebBrowser);

                IHTMLFrameBase2 frame;
                // FrameNumber is one-based and converted to a zero-based index, so frame 1 asks
                // for index 0.
                if (null == this.FrameNumber)
                    frame = HtmlDocumentHelper.GetFrameByName(document, this.FrameNameRegex);
                else
                    frame = HtmlDocumentHelper.GetFrameById(document, this.FrameNumber.Value - 1);
                // Only a result that also implements IHTMLFrameBase is returned; anything else,
                // including null, yields null.
                return frame is IHTMLFrameBase ? frame : null;
            }
        }

        public IHTMLWindow2 TargetWindow
        {
            get
            {
                // Resolution order: first an HTML dialog window targeted by MacroManager, then the
                // selected frame's content window, then the main document's parent window.
                if (MacroManager.TargetHTMLDialogWindow != null)
                    return MacroManager.TargetHTMLDialogWindow;

                IHTMLFrameBase2 targetFrame = this.TargetFrame;
                if(targetFrame != null)
                    return IEUtils.GetContentWindow(targetFrame);

                SHDocVw.WebBrowserClass webBrowser = MacroManager.WebBrowser;
                IHTMLDocument2 document = null;
                // Failures while fetching the document are swallowed, so the property returns null
                // instead of throwing. It also returns null when there is no browser or no
                // document.
                try
                {
                    if (webBrowser != null)
                        document = IEUtils.GetDocument(webBrowser);
                }
                catch (Exception)
                {
                    // ignored
                }

                if (document == null)
                    return null;

                return document.parentWindow;
            }
        }

        /// <summary>
        /// Current command
        /// </summary>
        public Command CurrentCommand
        {
            get => this._currentCommand;
            set
            {
                this._currentCommand = value;
                // Setting null, as Reset does, raises no event, which keeps
                // RaiseCurrentCommandChanged from reading members of a null command.
                if(value != null)
                    RaiseCurrentCommandChanged();
            }
        }

        /// <summary>
        /// Macro that is playing right now
        /// </summary>
        public Macro CurrentMacro
        {
            get => this._currentMacro;
            set => this._currentMacro = value;
        }

        /// <summary>
        /// The time when macro replay is finished (to measure playback time)
        /// </summary>
        public DateTime? PlayLoopStartTime
        {
            get => this._playLoopStartTime;
            set => this._playLoopStartTime = value;
        }

        /// <summary>
        /// File name for performance measurements log
        /// </summary>
        public string PerformanceLogFile
        {
            get => this._performanceLogFile;
            set => this._performanceLogFile = value;
        }

        /// <summary>
        /// True if performance measurements log is enabled
        /// </summary>
        public bool LogPerformance
        {
            get => this._logPerformance || Settings.Default.Profiler;
            set => this._logPerformance = value;
        }

        /// <summary>
        /// Delta value for the line number being displayed in Status bar
        /// </summary>
        public int LineNumberDelta
        {
            get => this._lineNumberDelta;
            set => this._lineNumberDelta = value;
        }

        /// <summary>
        /// Screenshot method to use during playback
        /// </summary>
        public ScreenshotMethod ScreenshotMethod
        {
            get => this._screenshotMethod;
            set => this._screenshotMethod = value;
        }

        /// <summary>
        /// True to limit download speed
        /// </summary>
        public bool Boost
        {
            get => this._boost;
            set => this._boost = value;
        }

        /// <summary>
        /// True to download the file using Download Manager internally instead of Internet Explorer
        /// Not available in plain old IE plugin mode.
        /// </summary>
        public bool UseDownloadManager
        {
            // The stored flag counts only for the valdaNiaBrowser and valdaNiaComponent host
            // types. For every other host the getter returns false, even right after Reset sets
            // the field.
            get => this._useDownloadManager && (MacroManager.HostAppType == HostAppType.valdaNiaBrowser || MacroManager.HostAppType == HostAppType.valdaNiaComponent);
            set => this._useDownloadManager = value;
        }

        /// <summary>
        /// Name of the most recently downloaded file
        /// </summary>
        public string DownloadedFileName
        {
            get => this._downloadedFileName;
            set => this._downloadedFileName = value;
        }

        /// <summary>
        /// Number of bytes of the most recently downloaded file
        /// </summary>
        public long DownloadedBytes
        {
            get => this._downloadedBytes;
            set => this._downloadedBytes = value;
        }

        public TimeSpan ImagesearchElapsedTime
        {
            get => this._imagesearchElapsedTime;
            set => this._imagesearchElapsedTime = value;
        }

        public event CurrentCommandChangedEventHandler CurrentCommandChanged;
        public event PlayerWaitProgressEventHandler WaitProgress;
        public event BeforePlayEventHandler BeforePlay;
        public event PlayFinishedEventHandler PlayFinished;
        public event PlayLoopFinishedEventHandler PlayLoopFinished;
        public event TabOpenEventHandler TabOpen;
        public event TabSwitchEventHandler TabSwitch;
        public event TabGetNumberEventHandler TabGetNumber;
        public event TabCloseEventHandler TabClose;
        public event TabCloseOthersEventHandler TabCloseOthers;
        public event ResizeEventHandler HostAppResize;
        public event TopMostEventHandler HostAppTopMost;
        public event ShowDialogsAsTabsEventHandler ShowDialogsAsTabs;
        public event NewWindowBehaviorEventHandler NewWindowBehavior;
        public event ResizeEventHandler BrowserControlResize;
        public event PasswordRequestedEventHandler MasterPasswordRequested;
        public event NagScreenRequestedEventHandler NagScreenRequested;
        public event MacroExceptionOccurredEventHandler MacroExceptionOccurred;
        public event PromptRequestedEventHandler PromptRequested;
        public event DisplayMessageRequestedEventHandler DiplayMessageRequested;
        public event ChangeWindowTitleEventHandler ChangeWindowTitle;
        public event BeforeClearingVariablesEventHandler BeforeClearingVariables;

        /// <summary>
        /// Creates the collections once. Later runs clear them in Reset instead of replacing them,
        /// so references obtained through ExtractedValues and StopwatchTimers stay valid.
        /// </summary>
        public MacroPlayer(MacroManager macroManager)
        {
            this.MacroManager = macroManager;
            this.SetCsvDataProvider(new CsvDataProvider());
            this.Variables = new Variables();
            this.SetExtractedValues(new List<string>());
            this.SetStopwatchTimers(new Dictionary<string, StopwatchTimer>());

            ReplayEnabled = true;
            ErrorText = Errors.GetErrorString(1);
            ErrorCode = (int) MacroErrorCodes.Ok;
        }

        /// <summary>
        /// Pauses playback
        /// </summary>
        public void PausePlayback()
        {
            // Runs through HandleMacroExceptions with onlyPlaybackMode, so outside playback a
            // failure is only logged. During playback it sets the paused mode, releases DS
            // playback, then blocks until something else, such as ContinuePlayback, moves Mode
            // away from PlaybackPaused.
            HandleMacroExceptions(
                () => 
                {
                    MacroManager.Mode = PlayRecordMode.PlaybackPaused;
                    UninitializeDSPlayback(MacroManager.WebBrowser);
                    MacroManager.WaitHelper.WaitUntil(() => MacroManager.Mode != PlayRecordMode.PlaybackPaused, -1, false, true, true);
                },
                logSuccess: false,
                onlyPlaybackMode: true);
        }

        /// <summary>
        /// Resumes playback of paused macro
        /// </summary>
        public void ContinuePlayback()
        {
            // Changing Mode is what ends the wait in PausePlayback; no other state is touched
            // here.
            MacroManager.Mode = PlayRecordMode.Playing;
        }

        /// <summary>
        /// Idempotent under _lock: after a successful call, later calls return at once until
        /// UninitializeDSPlayback clears the flag.
        /// </summary>
        public void InitializeDSPlayback()
        {
            lock (_lock)
            {
                if (DsPlaybackInitialized)
                    return;

                IntPtr hwnd = MacroManager.WebBrowserHwnd;
                // For the three plugin host types, DirectScreenApi gets the IE server window found
                // from MacroManager.WebBrowserHwnd. Other hosts pass that handle unchanged.
                switch (MacroManager.HostAppType)
                {
                    case HostAppType.IEPluginOld:
                    case HostAppType.IEPluginNew:
                    case HostAppType.FirefoxPluginOld:
                        hwnd = IEUtils.GetIEServerHwnd(hwnd, true, true);
                        break;
                }

                DirectScreenApi.Initialize(MacroManager.WebBrowser, DirectScreenApi.BrowserType, hwnd, true, false);

                // The flag is set only after DirectScreenApi.Initialize returns, so if Initialize
                // throws the flag stays false and the next call tries again.
                this.SetDsPlaybackInitialized(true);
            }
        }

        /// <summary>
        /// Stops DirectScreen replay on MacroManager.WebBrowser and clears the flag; repeated calls
        /// return early while the flag is false.
        /// </summary>
        public void UninitializeDSPlayback(SHDocVw.WebBrowserClass webBrowser)
        {
            lock (_lock)
            {
                if (!DsPlaybackInitialized)
                    return;

                DirectScreenApi.HKReplay_Stop(MacroManager.WebBrowser);

                this.SetDsPlaybackInitialized(false);
            }
        }


        /// <summary>
        /// Plays a macro
        /// </summary>
        /// <param name="macro">Macro to play</param>
        /// <param name="blockCommands">True to block certain commands</param>
        /// <returns>Error code. 1 if successful.</returns>
        public int Play(Macro macro, bool blockCommands = false)
        {
            int errorCode;

            // BeforePlay fires first, even when the host type check below rejects the run.
            RaiseBeforePlay(macro);

            errorCode = -1000;

            // An unknown host ends the run before anything is attached. Status and error text are
            // set, the error is logged and reported, DS playback is released, PlayFinished fires,
            // and -1030 is stored in ErrorCode and returned.
            if (MacroManager.HostAppType == HostAppType.Unknown)
            {
                const string statusText =
                    Constants.MsgUnsupportedBrowser;

                errorCode = -1030;

                MacroManager.StatusText = statusText;
                ErrorText = statusText;
                Logger.WriteLog($"valdaNia({errorCode}: {statusText})");
                RaiseMacroExceptionOccurred(statusText, errorCode);

                UninitializeDSPlayback(MacroManager.WebBrowser);
                RaisePlayFinished(macro);

                return ErrorCode = errorCode;
            }

            // Subscribed only for the length of Play, so load events follow a browser swap during
            // the run; the finally block unsubscribes.
            MacroManager.NewBrowserAttached += MacroManager_NewBrowserAttached;
            // ReSharper disable once UnusedVariable
            SHDocVw.WebBrowserClass webBrowser = MacroManager.WebBrowser;
            DialogHook dlgHook = MacroManager.DialogHook;
            // While playing, the dialog hook synchronizes through the invoke helper's control
            // window; the finally block resets this.
            dlgHook.SetSynchronizingHwnd(this.MacroManager.InvokeHelper.SynchronizingControlHwnd);

            try
            {
                CurrentMacro = macro;
                LoopCounter = 1;
                // RepeatCount 0 or 1 gives a single pass, and RepeatCount 3 gives passes 1, 2 and
                // 3. Each pass goes through HandleMacroExceptions, so the exception types it
                // handles come back as error codes and do not escape Play.
                while (LoopCounter <= /* valdaNia macroplayer can not loop if r not specified */ Math.Max(1, RepeatCount))
                {
                    errorCode = HandleMacroExceptions(
                        () => PlayImpl(CurrentMacro, blockCommands),
                        logSuccess: true,
                        onlyPlaybackMode: true);

                    // Any result other than 1 stops further passes and becomes the value Play
                    // returns.
                    if (errorCode != 1)
                        break;

                    // Runs only between passes. With RepeatCount 3, cleanup, the loop event and
                    // the reload happen after passes 1 and 2; the last pass is cleaned up by the
                    // finally block.
                    if (LoopCounter < RepeatCount)
                    {
                        CleanupPostPlay();
                        RaisePlayLoopFinished(CurrentMacro, LoopCounter);

                        // repeat again; reload macro from file
                        CurrentMacro.Reload();
                    }

                    LoopCounter++;
                }
            }
            finally
            {
                // Runs after success, error or an unhandled exception. Cleanup and the
                // BeforeClearingVariables event come before ClearVars so handlers still see the
                // values, and PlayFinished fires last.
                CleanupPostPlay();
                RaiseBeforeClearingVariables();

                Variables.ClearVars();

                MacroManager.NewBrowserAttached -= MacroManager_NewBrowserAttached;
                UninitializeDSPlayback(MacroManager.WebBrowser);
                dlgHook.ResetSynchronizingHwnd();

                // A browser that is still busy is stopped unless ContinueLoadingAfterStop is set.
                // Reset sets it to true, so the stop happens only when something clears it during
                // the run.
                if (!ContinueLoadingAfterStop && MacroManager.WebBrowser.Busy)
                {
                    try
                    {
                        MacroManager.WebBrowser.Stop();
                    }
                    catch (ObjectDisposedException)
                    {
                        // ignored - happens when browser is closed in SHIFT+RETURN macro playback
                    }
                }

                RaisePlayFinished(CurrentMacro);
            }

            return errorCode;
        }

        /// <summary>
        /// Stops playback
        /// </summary>
        public void PlayStop()
        {
            // Playback is not interrupted here. The stored MacroAbortException is thrown by the
            // next ThrowDeferredException in PlayImpl, and HandleMacroExceptions turns it into the
            // abort status and its error code.
            DeferredException = new MacroAbortException(BrowserClosed);

            DialogHook dlgHook = MacroManager.DialogHook;

            // stop dialog watchers (if any)
            dlgHook.SaveDialogWatcher?.StopWatching();
            // Each watcher is null-checked because any of them may be absent; the ones present are
            // told to stop.
            dlgHook.IE9DownloadWatcher?.StopWatching();
            dlgHook.IEUploadDialogWatcher?.StopWatching();
            dlgHook.IECredentialXamlDialogWatcher?.StopWatching();

            // cancel all pending downloads
            if (UseDownloadManager)
            {
                // Pending downloads are aborted only when UseDownloadManager is true for this host
                // and a DownloadManager exists.
                if (this.MacroManager.DownloadManager != null)
                {
                    this.MacroManager.DownloadManager.AbortAll();
                }
            }
        }

        /// <summary>
        /// Runs action and turns its outcome into a result code: 1 on success, otherwise the code
        /// set by the first matching catch. Exception types not listed here propagate to the caller
        /// unchanged.
        /// </summary>
        public int HandleMacroExceptions(Action action, bool logSuccess = false, bool onlyPlaybackMode = true)
        {
            int ret;

            // When onlyPlaybackMode is set and nothing is playing or paused, the action still
            // runs, but any exception is only logged and -1010 returned. ErrorCode, ErrorText,
            // status text and events stay untouched.
            if (onlyPlaybackMode && !MacroManager.IsPlayingOrPaused())
            {
                ret = (int) MacroErrorCodes.Ok;
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    const int rc = -1010;
                    ret = rc;
                    Logger.WriteLog(string.Format(Constants.MsgExceptionNotInPlaybackMode, ret, ex.Message));
                }
                return ret;
            }

            try
            {
                action();
            }
            catch (MacroPlaybackException ex)
            {
                string statusText = String.Format(Constants.StatusMacroPlaybackException, CurrentMacro.Name,
                    ex.Command.Index + 1 + LineNumberDelta,
                    ex.ErrorCode, ex.Message);
                MacroManager.StatusText = statusText;

                LogErrorStatus(ex.ErrorCode, statusText);
                Logger.WriteLog(statusText);
                // The banner combines the message, the line and the command's text. It becomes
                // ErrorText and the event payload, while the shorter status string goes to the
                // status bar and the log.
                string banner = String.Format(Constants.MsgMacroPlaybackException, ex.Message,
                    ex.Command.Index + 1 + LineNumberDelta, ex.Command);
                RaiseMacroExceptionOccurred(banner, (MacroErrorCodes) ex.ErrorCode);
                ErrorText = banner;
                ErrorCode = ret = ex.ErrorCode;
                return ret;
            }
            catch (MacroAbortException ex)
            {
                // An abort uses the code carried by the exception. An empty message falls back to
                // the generic aborted text for the status bar, but ErrorText keeps the raw
                // message, which may be empty. No MacroExceptionOccurred event is raised for an
                // abort.
                int errorCode = (int) ex.ErrorCode;
                string statusText = String.IsNullOrEmpty(ex.Message)
                    ? String.Format(Constants.StatusMacroAborted, CurrentMacro.Name)
                    : ex.Message;

                MacroManager.StatusText = statusText;
                LogErrorStatus(errorCode, statusText);
                Logger.WriteLog(Constants.MsgMacroAborted);
                ErrorText = ex.Message;
                ErrorCode = ret = errorCode;
                return ret;
            }
            catch (MacroLoadException ex)
            {
                // Load, parameter, version and image-search failures store fixed codes (-1100,
                // -1200, -1500 and -1810) in ErrorCode and the return value, while the event
                // carries the matching MacroErrorCodes value.
                const int errorCode = -1100;
                LogErrorStatus(errorCode, ex.Message);
                RaiseMacroExceptionOccurred(ex.Message, MacroErrorCodes.LoadFailed);
                ErrorText = ex.Message;
                ErrorCode = ret = errorCode;
                return ret;
            }
            catch (BadParameterException ex)
            {
                const int errorCode = -1200;
                LogErrorStatus(errorCode, ex.Message);
                RaiseMacroExceptionOccurred(ex.Message, MacroErrorCodes.BadParameter);
                ErrorText = ex.Message;
                ErrorCode = ret = errorCode;
                return ret;
            }
            catch (VersionException ex)
            {
                const int errorCode = -1500;
                LogErrorStatus(errorCode, ex.Message);
                RaiseMacroExceptionOccurred(ex.Message, MacroErrorCodes.CommandNotSupported);
                ErrorText = ex.Message;
                ErrorCode = ret = errorCode;
                return ret;
            }
            catch (DialogManager.Exceptions.DialogManagerAbortException ex)
            {
                // Dialog manager exceptions keep their own code when it is nonzero and otherwise
                // use -1400. The same code goes to the event through the int overload.
                int errorCode = ex.ErrorCode != 0 ? ex.ErrorCode : -1400;
                LogErrorStatus(errorCode, ex.Message);
                RaiseMacroExceptionOccurred(ex.Message, errorCode);
                ErrorText = ex.Message;
                ErrorCode = ret = errorCode;
                return ret;
            }
            catch (DialogManager.Exceptions.DialogManagerException ex)
            {
                int errorCode = ex.ErrorCode != 0 ? ex.ErrorCode : -1400;
                LogErrorStatus(errorCode, ex.Message);
                RaiseMacroExceptionOccurred(ex.Message, errorCode);
                ErrorText = ex.Message;
                ErrorCode = ret = errorCode;
                return ret;
            }
            catch (ImageSearchException ex)
            {
                const int errorCode = -1810;
                LogErrorStatus(errorCode, ex.Message);
                RaiseMacroExceptionOccurred(ex.Message, MacroErrorCodes.ImageRecognitionInternalError);
                ErrorText = ex.Message;
                ErrorCode = ret = errorCode;
                return ret;
            }

            // Only on success with logSuccess set. The time since PlayLoopStartTime, which Reset
            // sets at the start of the pass, is shown with one decimal, so 12.34 seconds appears
            // as 12.3. Without a start time it shows 0.0.
            if (logSuccess)
            {
                // calculate playback time
                TimeSpan loopTime = PlayLoopStartTime.HasValue ? DateTime.UtcNow - PlayLoopStartTime.Value : TimeSpan.Zero;

                Logger.WriteLog(Constants.MsgMacroAborted);
                MacroManager.StatusText = String.Format(Constants.StatusMacroFinished, CurrentMacro.Name, loopTime.TotalSeconds.ToString("0.0"));
                ErrorText = Errors.GetErrorString(1);
            }

            // Success stores 1 in ErrorCode even when logSuccess is false, in which case ErrorText
            // is left as it was.
            return ErrorCode = ret = (int) MacroErrorCodes.Ok;
        }

        /// <summary>
        /// Rethrows an exception stored by PlayStop or a handler at a fixed point in the command
        /// loop. The field is not cleared here; Reset clears it at the start of each pass, so
        /// within a pass a stored exception is thrown again at every later check.
        /// </summary>
        public void ThrowDeferredException()
        {
            if (DeferredException == null)
                return;

            // A missing dialog is tolerated only while IgnoreErrors is on; any other stored
            // exception is thrown whatever that flag is.
            if (DeferredException is DialogNotFoundException && IgnoreErrors)
                return; // dialog was not found, but we need to ignore this error

            throw DeferredException;
        }

        /// <summary>
        /// Shows a popup with extracted text (optionally)
        /// </summary>
        public void ShowExtractedText()
        {
            // Reset sets ExtractTestPopup to the inverse of SilentMode, so silent or looped runs
            // skip the popup.
            if (!ExtractTestPopup)
                return;

            // DS playback is released before the modal message box is shown.
            UninitializeDSPlayback(MacroManager.WebBrowser);

            string text = ExtractedText;
            if (!String.IsNullOrEmpty(text))
            {
                // Text is cut to MaxExtractedCharacters, so 2500 extracted characters show as the
                // first 1000. Null or empty text is formatted as empty.
                if (text.Length > Constants.MaxExtractedCharacters)
                {
                    text = text.Substring(0, Constants.MaxExtractedCharacters);
                }
            }

            MessageBox.Show(String.Format(Constants.MsgExtractedText, text), AssemblyHelper.AssemblyProduct,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Reset values
        /// </summary>
        private void Reset()
        {
            // cleaning
            DeferredException = null;
            // Called by PlayImpl at the start of every pass, so settings changed by commands in
            // one pass do not carry into the next. PlayLoopStartTime marks the start used for the
            // runtime in the success status.
            PlayLoopStartTime = DateTime.UtcNow;
            ExtractedValues.Clear();
            StopwatchTimers.Clear();

            // Detaches the CSV data source and re-reads its regional-settings flag from
            // Settings.Default each pass.
            CsvDataProvider.FileName = String.Empty;
            CsvDataProvider.UseRegionalSettings = Settings.Default.UseRegionalSettings;

            EndOfPage = 0;
            LastNode = null;
            LastElement = null;
            LastElementCoordinates = new Point(0, 0);
            ImagePos = new Point(0, 0);
            ErrorText = Errors.GetErrorString(1);
            ErrorCode = (int) MacroErrorCodes.Ok;

            // Order matters: clearing the name pattern and then setting FrameNumber to 0 leaves no
            // frame selected, so TargetFrame returns null.
            FrameNameRegex = null;
            FrameNumber = 0;
            CurrentCommand = null;

            Boost = true;
            // The field is set directly. Whether the download manager is actually used still
            // depends on the host type check in UseDownloadManager.
            this._useDownloadManager = true;
            PerformanceLogFile = String.Empty;
            PerformanceLogger.HideLocalPaths = false;
            IgnoreErrors = false;
            IgnoreLoadErrors = false;
            // SilentMode reads RepeatCount, so any positive repeat count turns the extract popup
            // off for the pass.
            ExtractTestPopup = !this.SilentMode;
            ExtractDialog = false;
            ScreenshotMethod = ScreenshotMethod.Default;
            LineNumberDelta = 0;
            StopwatchFile = string.Empty;
            SingleStep = false;
            // Restores picture loading; the browser is touched only if a previous pass turned
            // pictures off.
            ShowPictures = true;
            UserAgent = String.Empty;
            TopLeft = Point.Empty;
            BottomRight = Point.Empty;
            MarkObject = true;
            // With this true, Play leaves a busy browser loading after the run unless a command
            // sets it false.
            ContinueLoadingAfterStop = true;
            MacroManager.WaitHelper.FailOnAllNavigateErrors = false;
            DownloadedBytes = 0;
            DownloadedFileName = String.Empty;

            HtmlElementHelper.PreferAttributeNode = false;

            // Clearing the fields directly makes each override getter fall back to
            // Settings.Default again, without going through the setters' rules.
            _extractedText = null;
            _timeoutPage = null;
            _timeoutStep = null;
            _timeoutMacro = null;
            _timeoutDownload = null;
            _playbackDelay = null;
            _encryptionPasswordMode = null;

            Directories directories = MacroManager.Directories;
            // Per-run folder choices for data sources and stopwatch output are cleared.
            directories.FolderDataSources = null;
            directories.FolderStopwatch = null;

            DownloadManager downloadManager = MacroManager.DownloadManager;
            // The download manager may not exist, so it is reset only when present.
            downloadManager?.Reset();

            MacroManager.DialogHook.DialogSettings.ResetDefaults();
        }

        /// <summary>
        /// Runs a macro
        /// </summary>
        /// <param name="macro">Macro to play</param>
        /// <param name="blockCommands">True to prevent certain comands</param>
        private void PlayImpl(Macro macro, bool blockCommands)
        {
            // The plugin compatibility check runs before Reset and before load events are
            // attached, so a rejected macro changes no per-run state.
            IEPluginCheckEmbeddedModeNewTabs(macro);
            Logger.LogFileName = Logger.InstanceLogFileName;
            Logger.WriteLog("{0}:START", macro.Name);

            Reset();

            // Load events are attached for the pass. CleanupPostPlay detaches them, and
            // MacroManager_NewBrowserAttached moves them when the browser changes.
            MacroManager.WaitHelper.AttachBrowserLoadEvents(MacroManager.WebBrowser);

            foreach (Command command in macro.Commands)
            {
                // set current line
                CurrentCommand = command;

                // With blockCommands, the first DS, image search or image click command stops the
                // run before it plays.
                if (blockCommands)
                {
                    if (command is DSCommand || command is ImageSearchCommand || command is ImageClickCommand)
                    {
                        throw new CommandNotSupportedException(command, string.Format("Command {0} is not available in this mode", command.Name));
                    }
                }

                // Each command gets IgnoreErrors as it stands at that moment, so a command that
                // changes the flag affects the commands after it.
                command.Play(this.IgnoreErrors);
                // Checked right after each command, so a PlayStop or handler error raised during
                // the command ends the pass before any delay.
                ThrowDeferredException();
                int replayCount = command.ReplayCount;

                // Single step replaces the delay with a pause that waits for ContinuePlayback,
                // then checks for a stop requested during the pause.
                if (this.SingleStep)
                {
                    PausePlayback();
                    ThrowDeferredException();
                }
                else if (!(
                             // comment has no delay in reality.. :)
                             (command is CommentCommand) ||
                             // wait has its own delay, otherwise is does not make much sense, especially in single step mode
                             (command is WaitCommand) ||
                             // setting does not require delay, as on replay it finishes instantly
                             (command is VersionCommand) ||
                             // tab command.. otherwise you'll see gap when switching tabs
                             (command is TabCommand) ||
                             // setting
                             (command is SetCommand)
                         ))
                {
                    // Only the remaining command types get a delay. With a delay of 0, DS and
                    // image click commands still yield for one millisecond and then check for a
                    // deferred exception.
                    if (this.PlaybackDelay > 0)
                    {
                        MacroManager.WaitHelper.Wait(PlaybackDelay, true);
                    }
                    else if (command is DSCommand || command is ImageClickCommand)
                    {
                        Thread.Sleep(1); // give Direct Screen picture chance to update after BROWSERDA command execution

                        ThrowDeferredException();
                    }
                }
            }

            // After the last command, a download still marked pending gets up to TimeoutStep to be
            // detected. If it is not, -1410 is thrown unless IgnoreErrors is set, and
            // HandleMacroExceptions reports that code because it is nonzero.
            if (this.MacroManager.DialogHook.DialogSettings.DownloadDialogParams.DownloadPending)
            {
                if (MacroManager.WaitHelper.WaitUntil(IsDownloadDialogDetected, TimeoutStep, true, true, true) == false)
                {
                    if (false == IgnoreErrors)
                    {
                        throw new DialogManager.Exceptions.DialogManagerException(
                            Constants.MsgDownloadNotDetected,
                            -1410 /* IMAA_NO_DOWNLOAD_DIALOG_REACHED */);
                    }
                }
            }
        }

        /// <summary>
        /// Checks that we are not trying to run plain old IE plugin
        /// in a way that does not work (with new tabs option)
        /// </summary>
        /// <param name="macro"></param>
        void IEPluginCheckEmbeddedModeNewTabs(Macro macro)
        {
            // Applies to the old IE plugin, and to the new one only in a 64-bit IE frame with
            // Protected Mode on. Commands named VALDANIA_CONTENTHANDLER_COMMAND are compared by
            // their trimmed, upper-cased text: VALDANIA_CONTENTHANDLER_VERSION is skipped,
            // VALDANIA_8_COMMAND passes, and anything else throws VersionException, which
            // HandleMacroExceptions maps to -1500.
            string currentCommand = null;
            if (MacroManager.HostAppType == HostAppType.IEPluginOld ||
                (MacroManager.HostAppType == HostAppType.IEPluginNew && IEUtils.Is64BitIEFrame() && MacroManager.IsIEProtectedMode))
            {
                foreach (Command command in macro.Commands.Where(v => v.Name == VALDANIA_CONTENTHANDLER_COMMAND))
                {
                    currentCommand = command.ToString().Trim().ToUpperInvariant();

                    if (currentCommand == VALDANIA_CONTENTHANDLER_VERSION)
                        continue;

                    if (currentCommand != VALDANIA_8_COMMAND)
                    {
                        throw new VersionException(MacroManager.HostAppType == HostAppType.IEPluginOld
                            ? Constants.MsgOldIEPluginNoTabsSupport
                            : Constants.MsgProtectedModeNoTabsSupport);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if download dialog was detected.
        /// </summary>
        /// <returns>True if download dialog was detected. False otherwise.</returns>
        private bool IsDownloadDialogDetected()
        {
            // With the download manager, detection means every downloader is counted as
            // downloading. With no downloaders both counts are 0, so the result is true at once.
            if (this.UseDownloadManager)
            {
                return this.MacroManager.DownloadManager.Downloaders.Count == this.MacroManager.DownloadManager.DownloadingCount;
            }

            DialogHook dlgHook = MacroManager.DialogHook;
            DownloadDialogParams dlgParams = dlgHook.DialogSettings.DownloadDialogParams;

            // Without the download manager, detection starts from the pending flag in the dialog
            // settings.
            bool downloadDialogDetected = !dlgParams.DownloadPending;

            // those dialogs aren't blocking, so we just terminate waiting when download is complete
            if (dlgHook.IE9DownloadWatcher != null)
            {
                return downloadDialogDetected;
            }

            // Without the IE9 watcher, a child save dialog still enabled for playback keeps the
            // wait going even after the pending flag clears.
            return downloadDialogDetected && !dlgParams.ChildSaveDialogParams.EnablePlayback;
        }

        /// <summary>
        /// Called between passes and again from the finally block in Play. Every step except the
        /// final CSV reset sits inside a catch-all, so a cleanup failure does not replace the
        /// macro's result.
        /// </summary>
        private void CleanupPostPlay()
        {
            try
            {
                // Stopwatches still running are stopped first; then load events are detached and
                // the stopwatch and performance logs are written.
                foreach (StopwatchTimer stopwatch in StopwatchTimers.Values)
                {
                    if (stopwatch.IsRunning)
                        stopwatch.Stop();
                }

                this.MacroManager.WaitHelper.DetachBrowserLoadEvents(this.MacroManager.WebBrowser);

                StopwatchLogger.WriteStopwatchLog();
                PerformanceLogger.WriteMacroEnd();
                PerformanceLogger.WritePerformanceLogger();
                // set this back to recording logfile.. I know this is kind of tacky, but...
                Logger.LogFileName = Logger.InstanceLogFileName;
            }
            catch (Exception)
            {
                // ignored (!)
            }

            try
            {
                RaiseHostAppTopMost(false);
                // The host is told to drop top-most state. Download manager use is switched off
                // only when no download is in progress; otherwise the flag stays on.
                if (this.MacroManager.DownloadManager != null && this.MacroManager.DownloadManager.DownloadingCount == 0)
                {
                    this._useDownloadManager = false;
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Runs even if the host handler throws, so the CSV file is detached after every
                // pass.
                CsvDataProvider.FileName = String.Empty;
            }
        }


        /// <summary>
        /// Logs playback error
        /// </summary>
        /// <param name="errorCode">Error code</param>
        /// <param name="statusText">Error description</param>
        private void LogErrorStatus(int errorCode, string statusText)
        {
            Logger.WriteLog($"valdaNia({errorCode}: {statusText})");
        }

        /// <summary>
        /// Moves load-event subscriptions from the old browser to the new one, where either may be
        /// null. It then releases DS playback, so the next InitializeDSPlayback binds
        /// DirectScreenApi to the current browser.
        /// </summary>
        private void MacroManager_NewBrowserAttached(object sender, NewBrowserAttachedEventArgs e)
        {
            if (e.OldWebBrowser != null)
                MacroManager.WaitHelper.DetachBrowserLoadEvents(e.OldWebBrowser);

            if (e.NewWebBrowser != null)
                MacroManager.WaitHelper.AttachBrowserLoadEvents(e.NewWebBrowser);

            UninitializeDSPlayback(MacroManager.WebBrowser);
        }

        private void SetCsvDataProvider(CsvDataProvider value)
        {
            this.csvDataProvider = value;
        }

        public bool BrowserClosed
        {
            get => this._browserClosed;
            // Setting true triggers PlayStop, which puts this value into the MacroAbortException
            // it stores; setting false only records the value.
            set
            {
                this._browserClosed = value;
                if (value)
                {
                    PlayStop();
                }
            }
        }

        /// <summary>
        /// Created once in the constructor; Reset and CleanupPostPlay clear its FileName.
        /// </summary>
        public CsvDataProvider CsvDataProvider => csvDataProvider;

        /// <summary>
        /// Each Raise method copies the event delegate to a local before the null test, so an
        /// unsubscribe between the test and the call cannot lead to invoking null. With no
        /// subscriber, nothing happens.
        /// </summary>
        internal virtual void RaiseBeforeClearingVariables()
        {
            BeforeClearingVariablesEventHandler dlgtTmp = BeforeClearingVariables;
            if (dlgtTmp == null)
            {
                return;
            }

            // Handlers get a snapshot of all variables before Play clears them.
            dlgtTmp(this, new VariablesEventArgs(Variables.GetAllVariables()));
        }

        internal virtual void RaiseMacroExceptionOccurred(string errorText, MacroErrorCodes code)
        {
            MacroExceptionOccurredEventHandler dlgtTmp = MacroExceptionOccurred;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new MacroExceptionOccurredEventArgs(errorText, code));
        }

        /// <summary>
        /// Overload for native codes, such as the dialog manager's, passed as int instead of
        /// MacroErrorCodes.
        /// </summary>
        internal virtual void RaiseMacroExceptionOccurred(string errorText, int nativeErrorCode)
        {
            MacroExceptionOccurredEventHandler dlgtTmp = MacroExceptionOccurred;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new MacroExceptionOccurredEventArgs(errorText, nativeErrorCode));
        }

        internal virtual void RaiseMasterPasswordRequested()
        {
            PasswordRequestedEventHandler dlgtTmp = MasterPasswordRequested;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new EventArgs());
        }

        internal virtual void RaiseNagScreenRequested()
        {
            NagScreenRequestedEventHandler dlgtTmp = NagScreenRequested;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new EventArgs());
        }

        internal virtual void RaiseCurrentCommandChanged()
        {
            CurrentCommandChangedEventHandler dlgtTmp = CurrentCommandChanged;
            if (dlgtTmp != null)
            {
                dlgtTmp(this, new CurrentCommandChangedEventArgs(_currentCommand));
            }

            // Status text is updated even without subscribers. For macros marked HideEncrypted
            // only the macro name is shown, so the command text stays out of the status bar.
            if (this._currentCommand.Macro.HideEncrypted)
            {
                MacroManager.StatusText = String.Format("Macro:{0}. Playing encrypted file..", this._currentCommand.Macro.Name);
            }
            else
            {
                MacroManager.StatusText = String.Format("Macro: {0}. Playing commmand: {1}", this._currentCommand.Macro.Name, this._currentCommand);
            }
        }

        internal virtual void RaiseBeforePlay(Macro macro)
        {
            BeforePlayEventHandler dlgtTmp = BeforePlay;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new PlayEventArgs(macro));
        }

        internal virtual void RaisePlayFinished(Macro macro)
        {
            PlayFinishedEventHandler dlgtTmp = PlayFinished;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new PlayEventArgs(macro));
        }

        internal virtual void RaisePlayLoopFinished(Macro macro, int loopNumber)
        {
            PlayLoopFinishedEventHandler dlgtTmp = PlayLoopFinished;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new PlayLoopFinishedEventArgs(macro, loopNumber));
        }

        internal virtual void RaiseWaitProgress(bool elapsed)
        {
            // The short form reports zero for both progress counts.
            this.RaiseWaitProgress(elapsed, 0, 0);
        }

        internal virtual void RaiseWaitProgress(bool elapsed, int current, int total)
        {
            PlayerWaitProgressEventHandler dlgtTmp = WaitProgress;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new PlayerWaitProgressEventArgs(elapsed, current, total));
        }

        internal virtual void RaiseTabSwitch(Command command, int tabIndex)
        {
            TabSwitchEventHandler dlgtTmp = TabSwitch;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new TabSwitchEventArgs(command, tabIndex));
        }

        internal virtual void RaiseTabGetNumber(out int tabNumber)
        {
            // Without a handler the tab number is 0. With one, the TabNumber left in the event
            // args by the handler is returned through the out parameter.
            tabNumber = 0;

            if (TabGetNumber != null)
            {
                TabGetNumberEventArgs e = new TabGetNumberEventArgs(tabNumber);
                TabGetNumber(this, e);
                tabNumber = e.TabNumber;
            }
        }

        public virtual void OnTabOpen(bool userRequested)
        {
            TabOpenEventHandler dlgtTmp = TabOpen;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new TabEventArgs(userRequested));
        }

        public virtual void OnTabClose(bool userRequested)
        {
            TabCloseEventHandler dlgtTmp = TabClose;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new TabEventArgs(userRequested));
        }

        public virtual void OnTabCloseOthers(bool userRequested)
        {
            TabCloseOthersEventHandler dlgtTmp = TabCloseOthers;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new TabEventArgs(userRequested));
        }

        internal virtual void RaiseHostAppResize(Size size)
        {
            ResizeEventHandler dlgtTmp = HostAppResize;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new ResizeEventArgs(size));
        }

        internal virtual void RaiseHostAppTopMost(bool topMost)
        {
            TopMostEventHandler dlgtTmp = HostAppTopMost;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new TopMostEventArgs(topMost));
        }

        internal virtual void RaiseShowDialogsAsTabs(bool showDialogsAsTabs)
        {
            ShowDialogsAsTabsEventHandler dlgtTmp = ShowDialogsAsTabs;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new ShowDialogsAsTabsEventArgs(showDialogsAsTabs));
        }

        internal virtual void RaiseNewWindowBehavior(NewWindowBehavior newWindowBehavior)
        {
            NewWindowBehaviorEventHandler dlgtTmp = NewWindowBehavior;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new NewWindowBehaviorEventArgs(newWindowBehavior));
        }

        internal virtual void RaiseBrowserControlResize(Size size)
        {
            ResizeEventHandler dlgtTmp = BrowserControlResize;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new ResizeEventArgs(size));
        }

        internal virtual void RaisePromptRequested(object sender, PromptRequestedEventArgs e)
        {
            PromptRequestedEventHandler dlgtTmp = PromptRequested;
            if (dlgtTmp == null)
            {
                return;
            }

            // Forwards the original sender and args instead of this player.
            dlgtTmp(sender, e);
        }

        internal virtual void RaiseChangeWindowTitle(string newTitle)
        {
            ChangeWindowTitleEventHandler dlgtTmp = ChangeWindowTitle;
            if (dlgtTmp == null)
            {
                return;
            }

            dlgtTmp(this, new ChangeTitleEventArgs(newTitle));
        }

        internal virtual void RaiseDisplayMessageRequested(bool append, string text)
        {
            DisplayMessageRequestedEventHandler dlgtTmp = DiplayMessageRequested;
            if (dlgtTmp == null)
            {
                return;
            }

            // The event args take the text first and the append flag second, the reverse of this
            // method's parameters.
            dlgtTmp(this, new DisplayMessageEventArgs(text, append));
        }
    }
}

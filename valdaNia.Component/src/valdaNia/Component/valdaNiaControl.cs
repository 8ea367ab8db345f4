/*
 * A Windows Forms control that hosts an embedded browser and drives macro playback through the
 * process-wide MacroHost singleton, turning the host's callbacks into its own events. Create
 * checks a license key and returns a docked instance. Play resolves a macro from inline code, a
 * rooted path or a library lookup, attaches host handlers for that one call, and runs the macro
 * through PlayMacroInternal. It then rebuilds PerformanceData from the host's timing items and
 * detaches the handlers. Browser status, player status and player mode are cached in fields that
 * the private Raise methods set before firing; the last error code and text live on the automation
 * host. The host callback handlers do nothing once the control has no window handle or has been
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;

using valdaNia.Component.EventHelpers;

namespace valdaNia.Component
{
    /// <summary>
    /// Public surface of the player. Each event has a backing delegate field and a private Raise
    /// method, and the read-only properties expose state those methods cache or the automation host
    /// holds.
    /// </summary>
    public sealed class valdaNiaControl : UserControl
    {
        /// <summary>
        /// Returned by PlayMacroInternal, and stored as the last error code, when playback throws a
        /// MacroException.
        /// </summary>
        private const int ProcessingErrorCode = -1100;
        /// <summary>
        /// Returned by Play, and stored as the last error code, when no macro could be resolved
        /// from the argument.
        /// </summary>
        private const int MacroNotFoundErrorCode = -1110;

        /// <summary>
        /// Backing delegate fields for the public events. The add and remove accessors replace them
        /// atomically, and the Raise methods invoke them when they are not null.
        /// </summary>
        private MacroErrorOccurredEventHandler _macroErrorOccurred;
        private MasterPasswordRequestedEventHandler _masterPasswordRequested;
        private BrowserStatusUpdatedEventHandler _browserStatusUpdated;
        private PlayerStatusUpdatedEventHandler _playerStatusUpdated;
        private BrowserResizeEventHandler _browserResize;
        private PlayerModeChangedEventHandler _playerModeChanged;
        private TopMostRequiredEventHandler _topMostRequired;
        private BrowserHost _browserHost;
        /// <summary>
        /// Set by Play before resolution, to a placeholder for inline code or to the resolved entry
        /// for a path. PlayMacroInternal then overwrites it with whatever the source delegate
        /// returns.
        /// </summary>
        private FileEntry _currentMacroFile;
        /// <summary>
        /// Incremented on every _daemonTick call, and its value picks which navigation step that
        /// tick performs.
        /// </summary>
        private Int32 _countermandCounter;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Label-to-duration map created in Initialize, then cleared and refilled by each
        /// successful Play. GetPerformanceData walks it by position.
        /// </summary>
        private Dictionary<string, TimeSpan> _performanceData;
        private string _browserStatus;
        private string _playerStatus;
        /// <summary>
        /// Written only by RaisePlayerModeChanged, which maps the host's browser state onto a
        /// playback mode.
        /// </summary>
        private PlaybackModes _playerMode;

        /// <summary>
        /// Event occurred when valdaNia Player produced an error.
        /// </summary>
        public event MacroErrorOccurredEventHandler MacroErrorOccurred
        {
            // Lock-free subscription: take the current invocation list, combine the new handler
            // into it, and publish it with CompareExchange only if the field still holds the list
            // that was read. If another thread changed the field in between, CompareExchange
            // returns that newer list and the loop retries from it, so no concurrent subscription
            // is lost.
            add
            {
                MacroErrorOccurredEventHandler oldHandler;
                MacroErrorOccurredEventHandler currentHandler = _macroErrorOccurred;
                do
                {
                    oldHandler = currentHandler;
                    MacroErrorOccurredEventHandler combine = (MacroErrorOccurredEventHandler)(Delegate.Combine(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _macroErrorOccurred, combine, oldHandler);
                 }
                 while (currentHandler != oldHandler);
            }

            // Same compare-and-swap loop using Delegate.Remove. Removing the last handler leaves
            // the field null, which the Raise methods check before invoking.
            remove
            {
                MacroErrorOccurredEventHandler oldHandler;
                MacroErrorOccurredEventHandler currentHandler = _macroErrorOccurred;
                do
                {
                    oldHandler = currentHandler;
                    MacroErrorOccurredEventHandler remove = (MacroErrorOccurredEventHandler)(Delegate.Remove(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _macroErrorOccurred, remove, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Event occurred when a <c>&lt;SAVE&gt;</c> tag required a Master Password 
        /// from a user via some GUI input.
        /// </summary>
        public event MasterPasswordRequestedEventHandler MasterPasswordRequested
        {
            // Same compare-and-swap pattern as MacroErrorOccurred, applied to the master-password
            // field.
            add
            {
                MasterPasswordRequestedEventHandler oldHandler;
                MasterPasswordRequestedEventHandler currentHandler = _masterPasswordRequested;
                do
                {
                    oldHandler = currentHandler;
                    MasterPasswordRequestedEventHandler combine = (MasterPasswordRequestedEventHandler)(Delegate.Combine(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _masterPasswordRequested, combine, oldHandler);
                }
                while (currentHandler != oldHandler);
            }

            remove
            {
                MasterPasswordRequestedEventHandler oldHandler;
                MasterPasswordRequestedEventHandler currentHandler = _masterPasswordRequested;
                do
                {
                    oldHandler = currentHandler;
                    MasterPasswordRequestedEventHandler remove = (MasterPasswordRequestedEventHandler)(Delegate.Remove(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _masterPasswordRequested, remove, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Event occurred when embedded browser's status updated.
        /// </summary>
        public event BrowserStatusUpdatedEventHandler BrowserStatusUpdated
        {
            // Same compare-and-swap pattern, applied to the browser status field.
            add
            {
                BrowserStatusUpdatedEventHandler oldHandler;
                BrowserStatusUpdatedEventHandler currentHandler = _browserStatusUpdated;
                do
                {
                    oldHandler = currentHandler;
                    BrowserStatusUpdatedEventHandler combine = (BrowserStatusUpdatedEventHandler)(Delegate.Combine(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _browserStatusUpdated, combine, oldHandler);
                }
                while (currentHandler != oldHandler);
            }

            remove
            {
                BrowserStatusUpdatedEventHandler oldHandler;
                BrowserStatusUpdatedEventHandler currentHandler = _browserStatusUpdated;
                do
                {
                    oldHandler = currentHandler;
                    BrowserStatusUpdatedEventHandler remove = (BrowserStatusUpdatedEventHandler)(Delegate.Remove(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _browserStatusUpdated, remove, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Event occurred when player's status is update by some native player's commands.
        /// </summary>
        public event PlayerStatusUpdatedEventHandler PlayerStatusUpdated
        {
            // Same compare-and-swap pattern, applied to the player status field.
            add
            {
                PlayerStatusUpdatedEventHandler oldHandler;
                PlayerStatusUpdatedEventHandler currentHandler = _playerStatusUpdated;
                do
                {
                    oldHandler = currentHandler;
                    PlayerStatusUpdatedEventHandler combine = (PlayerStatusUpdatedEventHandler)(Delegate.Combine(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _playerStatusUpdated, combine, oldHandler);
                }
                while (currentHandler != oldHandler);
            }

            remove
            {
                PlayerStatusUpdatedEventHandler oldHandler;
                PlayerStatusUpdatedEventHandler currentHandler = _playerStatusUpdated;
                do
                {
                    oldHandler = currentHandler;
                    PlayerStatusUpdatedEventHandler remove = (PlayerStatusUpdatedEventHandler)(Delegate.Remove(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _playerStatusUpdated, remove, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Event occurred when a browser window is resized by some macro commands.
        /// </summary>
        public event BrowserResizeEventHandler BrowserResize
        {
            // Same compare-and-swap pattern, applied to the resize field.
            add
            {
                BrowserResizeEventHandler oldHandler;
                BrowserResizeEventHandler currentHandler = _browserResize;
                do
                {
                    oldHandler = currentHandler;
                    BrowserResizeEventHandler combine = (BrowserResizeEventHandler)(Delegate.Combine(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _browserResize, combine, oldHandler);
                }
                while (currentHandler != oldHandler);
            }

            remove
            {
                BrowserResizeEventHandler oldHandler;
                BrowserResizeEventHandler currentHandler = _browserResize;
                do
                {
                    oldHandler = currentHandler;
                    BrowserResizeEventHandler remove = (BrowserResizeEventHandler)(Delegate.Remove(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _browserResize, remove, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Event occurred when player mode is changed. Can be detected from polling <see cref="PlayerMode"/>
        /// property too.
        /// </summary>
        public event PlayerModeChangedEventHandler PlayerModeChanged
        {
            // Same compare-and-swap pattern, applied to the player mode field.
            add
            {
                PlayerModeChangedEventHandler oldHandler;
                PlayerModeChangedEventHandler currentHandler = _playerModeChanged;
                do
                {
                    oldHandler = currentHandler;
                    PlayerModeChangedEventHandler combine = (PlayerModeChangedEventHandler)(Delegate.Combine(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _playerModeChanged, combine, oldHandler);
                }
                while (currentHandler != oldHandler);
            }

            remove
            {
                PlayerModeChangedEventHandler oldHandler;
                PlayerModeChangedEventHandler currentHandler = _playerModeChanged;
                do
                {
                    oldHandler = currentHandler;
                    PlayerModeChangedEventHandler remove = (PlayerModeChangedEventHandler)(Delegate.Remove(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _playerModeChanged, remove, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Event occurred when valdaNia browser needs to be TOPMOST window due to a dialog window 
        /// is present, which hides embedded valdaNia browser.
        /// </summary>
        public event TopMostRequiredEventHandler TopMostRequired
        {
            // Same compare-and-swap pattern, applied to the topmost field.
            add
            {
                TopMostRequiredEventHandler oldHandler;
                TopMostRequiredEventHandler currentHandler = _topMostRequired;
                do
                {
                    oldHandler = currentHandler;
                    TopMostRequiredEventHandler combine = (TopMostRequiredEventHandler)(Delegate.Combine(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _topMostRequired, combine, oldHandler);
                }
                while (currentHandler != oldHandler);
            }

            remove
            {
                TopMostRequiredEventHandler oldHandler;
                TopMostRequiredEventHandler currentHandler = _topMostRequired;
                do
                {
                    oldHandler = currentHandler;
                    TopMostRequiredEventHandler remove = (TopMostRequiredEventHandler)(Delegate.Remove(oldHandler, value));
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref _topMostRequired, remove, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Gets performance data for the last running macro.
        /// </summary>
        public Dictionary<string, TimeSpan> PerformanceData
        {
            // Returns the live dictionary, not a copy. A reference a caller keeps will see the
            // clear and refill done by the next Play.
            get { return _performanceData; }
        }

        private void SetPerformanceData(Dictionary<string, TimeSpan> value)
        {
            _performanceData = value;
        }

        /// <summary>
        /// Extracted values 
        /// </summary>
        public List<string> ExtractedValues
        {
            get
            {
                // Read from the automation host on every access; this control caches nothing for
                // extracted values, error code or error text.
                return MacroHost.GetInstance().GetAutomationHost().GetExtractedValues();
            }
        }

        /// <summary>
        /// Gets the error code of the last running macro.
        /// </summary>
        public Int32 ErrorCode
        {
            get
            {
                return MacroHost.GetInstance().GetAutomationHost().GetLastErrorCode();
            }
        }

        /// <summary>
        /// Gets the error text of the last running macro.
        /// </summary>
        public string ErrorText
        {
            get
            {
                return MacroHost.GetInstance().GetAutomationHost().GetLastErrorText();
            }
        }

        /// <summary>
        /// Gets the valdaNia browser status.
        /// </summary>
        public string BrowserStatus
        {
            get { return _browserStatus; }
        }

        private void SetBrowserStatus(string value)
        {
            _browserStatus = value;
        }

        /// <summary>
        /// Gets the valdaNia player status.
        /// </summary>
        public string PlayerStatus
        {
            get { return _playerStatus; }
        }

        private void SetPlayerStatus(string value)
        {
            _playerStatus = value;
        }

        /// <summary>
        /// Gets the valdaNia player mode
        /// </summary>
        public PlaybackModes PlayerMode
        {
            get { return _playerMode;  }
        }

        private void SetPlayerMode(PlaybackModes value)
        {
            _playerMode = value;
        }

        /// <summary>
        /// Text and code are written to the automation host before the event fires, because
        /// handlers receive only EventArgs.Empty and must read ErrorText and ErrorCode to learn
        /// what failed.
        /// </summary>
        private void RaiseMacroErrorOccurred(string errMessageText, int errCode)
        {
            MacroHost.GetInstance().GetAutomationHost().SetLastErrorText(errMessageText);
            MacroHost.GetInstance().GetAutomationHost().SetLastErrorCode(errCode);

            if (_macroErrorOccurred != null)
                _macroErrorOccurred(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handlers are expected to fill in the password on the passed args.
        /// Process_MasterPasswordRequested reads it back from the same object once this call
        /// returns.
        /// </summary>
        private void RaiseMasterPasswordRequested(MasterPasswordEventArgs e)
        {
            if (_masterPasswordRequested != null)
                _masterPasswordRequested(this, e);
        }

        /// <summary>
        /// The status is cached before the event fires, so a handler reading BrowserStatus sees the
        /// new value. The same order holds in RaisePlayerStatusChanged.
        /// </summary>
        private void RaiseBrowserStatusUpdated(string newStatus)
        {
            SetBrowserStatus(newStatus);

            if (_browserStatusUpdated != null)
                _browserStatusUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Receives the size Process_BrowserResize computed: the control's current size shifted by
        /// the browser's size change.
        /// </summary>
        private void RaiseBrowserResize(Size e)
        {
            if (_browserResize != null)
                _browserResize(this, new BrowserResizeEventArgs(e));
        }

        private void RaiseBrowserTopMost(bool topMost)
        {
            if (_topMostRequired != null)
                _topMostRequired(this, new BrowserTopMostEventArgs(topMost));
        }

        private void RaisePlayerStatusChanged(string newStatus)
        {
            SetPlayerStatus(newStatus);

            if (_playerStatusUpdated != null)
                _playerStatusUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Running maps to Playing, Paused maps to Paused, and any other browser state maps to
        /// Idle. The event fires on every call, even when the mapped mode equals the previous one.
        /// </summary>
        private void RaisePlayerModeChanged(BrowserState mode)
        {
            switch (mode)
            {
                case BrowserState.Running:
                    SetPlayerMode(PlaybackModes.Playing);
                    break;
                case BrowserState.Paused:
                    SetPlayerMode(PlaybackModes.Paused);
                    break;
                default:
                    SetPlayerMode(PlaybackModes.Idle);
                    break;
            }

            if (_playerModeChanged != null)
                _playerModeChanged(this, EventArgs.Empty);
        }

        #region Initialization code
        /// <summary>
        /// Builds the browser host as a child that fills the control, turns design mode off, and
        /// enables content events on the automation host. It then subscribes to navigation and
        /// browser-state changes; the browser host must exist before its Navigated handler is
        /// added.
        /// </summary>
        private void Initialize()
        {
            Dock = DockStyle.Fill;
            SetPerformanceData(new Dictionary<string, TimeSpan>());
            _browserHost = new BrowserHost();
            _browserHost.Parent = this;
            _browserHost.Dock = DockStyle.Fill;

            Preferences.SetDesignMode(false);

            MacroHost.GetInstance().GetAutomationHost().SetContentEventsEnabled(true);

            // After each navigation the browser's status text is pushed through
            // RaiseBrowserStatusUpdated. If reading that status throws
            // UnauthorizedAccessException, the update is skipped for that navigation and nothing
            // propagates.
            _browserHost.AddNavigated(new EventHandler((sender, e) =>
                {
                    if (!IsHandleCreated || IsDisposed)
                        return;

                    BrowserHost host = sender as BrowserHost;
                    if (host == null)
                        return;

                    try
                    {
                        RaiseBrowserStatusUpdated(host.GetStatusText());
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            ));

            // Host-wide state changes reach InstructionExe_Executing, which is the only path that
            // updates PlayerMode.
            MacroHost.GetInstance().AddBrowserStateChanged(new BrowserStateChangedHandler(InstructionExe_Executing));
        }
        #endregion

        /// <summary>
        /// Hashes the UTF-8 bytes of the key with MD5 and appends each hash byte, formatted with a
        /// table format string, to a builder. The result is compared case-insensitively with a
        /// stored string table value. Any exception, including one from a null key, is swallowed
        /// and leaves the result false. A match also marks the config store as licensed, so this
        /// call has a side effect beyond returning true.
        /// </summary>
        private static bool CheckLicense(string licenseKey)
        {
            bool result = false;

            StringBuilder sb = new StringBuilder();
            MD5 md5 = null;

            try
            {
                md5 = MD5.Create();
                try
                {
                    byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(licenseKey));

                    for (int i = 0; i < data.Length; i++)
                    {
                        sb.Append(data[i].ToString(StringTable.Get(-1313126987)));
                    }
                }
                finally
                {
                    if (md5 != null)
                        md5.Dispose();
                }

                // Ordinal, case-insensitive comparison, so letter case in the formatted hash does
                // not affect the outcome.
                result = StringComparer.OrdinalIgnoreCase.Compare(sb.ToString(), StringTable.Get(-1313127030)) == 0;
            }
            catch { }

            if (result == true)
            {
                MacroHost.GetInstance().GetConfigStore().SetLicensed();
            }

            return result;
        }

        #region Operation code
        /// <summary>
        /// Gets the macro from the source delegate, writes it to a temp file, marks the host
        /// Running, sets the loop count, and returns the host's RunMacro result. A MacroException
        /// becomes ProcessingErrorCode after the error event has fired. Any other exception,
        /// including one from the source delegate or SaveTempFile, propagates to the caller.
        /// </summary>
        private Int32 PlayMacroInternal(Func<FileEntry> mfSource, Int32 loopsCount)
        {
            Int32 result;
            ExecutionContext settings = MacroHost.GetInstance().GetAutomationHost();
            
            try
            {
                _currentMacroFile = mfSource();
                _currentMacroFile.SaveTempFile();

                // The state is set to Running before RunMacro, so Stop and PauseOrContinue already
                // see an active playback while the macro is running.
                MacroHost.GetInstance().SetBrowserState(BrowserState.Running);

                settings.SetLoopsCount(loopsCount);

                result = settings.RunMacro(_currentMacroFile);
            }
            catch (MacroException pe)
            {
                settings.SetLastErrorText(pe.Message);
                RaiseMacroErrorOccurred(pe.Message, ProcessingErrorCode);

                result = ProcessingErrorCode;
                settings.SetLastErrorCode(result);
            }

            return result;
        }

        /// <summary>
        /// Per-tick schedule driven by the counter. Tick 1 navigates to a table URL and passes 5 *
        /// 1000 to SyncCurTime. Tick 25 does the same with 10 * 1000 and then goes back if the
        /// browser can. Every tick divisible by 50 does it with 15 * 1000 and also goes back. For
        /// example, ticks 1, 25, 50 and 100 act, while tick 26 does nothing.
        /// </summary>
        private void _daemonTick()
        {
            _countermandCounter++;

            ItemDescriptor browser = _browserHost.GetBrowser();
            
            if (_countermandCounter == 1)
            {
                browser.Navigate(StringTable.Get(-1313127067));
                MacroHost.GetInstance().GetEventRouter().SyncCurTime(5 * 1000, false);
            }

            if (_countermandCounter == 25)
            {
                browser.Navigate(StringTable.Get(-1313127067));
                MacroHost.GetInstance().GetEventRouter().SyncCurTime(10 * 1000, false);
                if (browser.CanGoBack == true)
                    browser.GoBack();
            }

            if (_countermandCounter % 50 == 0)
            {
                browser.Navigate(StringTable.Get(-1313127067));
                MacroHost.GetInstance().GetEventRouter().SyncCurTime(15 * 1000, false);
                if (browser.CanGoBack == true)
                    browser.GoBack();
            }
        }

        /// <summary>
        /// Forwards each host state change into PlayerMode and PlayerModeChanged. Once the handle
        /// is gone or the control is disposed, the change is dropped so no event is raised from a
        /// dead control.
        /// </summary>
        void InstructionExe_Executing(object sender, ContentEventArgs e)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            RaisePlayerModeChanged(e.GetContent());
        }

        void Process_StatusChanged(object sender, EventArgs e)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            // The host's current status text becomes PlayerStatus before PlayerStatusUpdated
            // fires.
            RaisePlayerStatusChanged(MacroHost.GetInstance().GetStatusText());
        }

        void Process_InstructionError(object sender, DialogMessageEventArgs e)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            // The details value from the host is cast to int and becomes the error code reported
            // through ErrorCode.
            RaiseMacroErrorOccurred(e.GetMessageText(), (int)e.GetDetails());
        }

        /// <summary>
        /// The event is raised synchronously, so a subscriber must set the password before
        /// returning. Whatever GetPassword then returns, set or not, is handed to the automation
        /// host.
        /// </summary>
        void Process_MasterPasswordRequested(object sender, EventArgs e)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            MasterPasswordEventArgs mpe = new MasterPasswordEventArgs();
            RaiseMasterPasswordRequested(mpe);
            MacroHost.GetInstance().GetAutomationHost().SetMasterPassword(mpe.GetPassword());
        }

        void Process_TopMostRequired(object sender, StateEventArgs e)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            // The flag carried by the host's args is passed on as the topmost value in
            // BrowserTopMostEventArgs.
            RaiseBrowserTopMost(e.IsHandled());
        }

        /// <summary>
        /// Converts a requested browser size into a size for this control by applying the browser's
        /// change to the control's own size. For example, with the browser at 800x600, a request
        /// for 1024x768 and the control at 820x640, dw is 224, dh is 168, and 1044x808 is raised.
        /// When the request equals the browser's size, the control's current size is raised
        /// unchanged.
        /// </summary>
        void Process_BrowserResize(object sender, SizeEventArgs e)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            Size valdaNiaSize = new Size(_browserHost.GetBrowser().Width, _browserHost.GetBrowser().Height);
            Size winFormControlSize = this.Size;

            if (e.GetSize() != valdaNiaSize)
            {
                int dw = e.GetSize().Width - valdaNiaSize.Width;
                int dh = e.GetSize().Height - valdaNiaSize.Height;
                winFormControlSize.Width += dw;
                winFormControlSize.Height += dh;
            }

            RaiseBrowserResize(winFormControlSize);
        }

        void Process_PlaybackStopped(object sender, ItemEventArgs e)
        {
            if (!IsHandleCreated || IsDisposed)
                return;

            // Returning the host to Idle triggers the browser-state handler, which sets PlayerMode
            // to Idle and raises PlayerModeChanged.
            MacroHost.GetInstance().SetBrowserState(BrowserState.Idle);
        }

        #endregion

        #region Infrastructure Code
        /// <summary>
        /// The shutting-down flag and the components container are handled only on a managed
        /// dispose where components exists. The MacroHost singleton and the browser host are
        /// disposed on every call, whatever the disposing argument.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                MacroHost.GetInstance().GetAutomationHost().SetShuttingDown(true);

                components.Dispose();
            }

            MacroHost.GetInstance().Dispose();

            _browserHost.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Public API
        /// <summary>
        /// Create instance of <c>valdaNiaControl</c>.
        /// </summary>
        /// <param name="licenseKey">Valid license key.</param>
        /// <returns>New instance of <c>valdaNiaControl</c>.</returns>
        /// <exception cref="System.ComponentModel.LicenseException">Invalid license key.</exception>
        public static valdaNiaControl Create(string licenseKey)
        {
            // An invalid or null key throws LicenseException before any instance is constructed.
            if (!CheckLicense(licenseKey))
                throw new System.ComponentModel.LicenseException(typeof(valdaNiaControl));

            return new valdaNiaControl() 
            { 
                Dock = DockStyle.Fill 
            };
        }

        /// <summary>
        /// Gets runtime performance information.
        /// </summary>
        /// <param name="index">Index of item.</param>
        /// <param name="label">Label of item.</param>
        /// <param name="elapsedTime">Elapsed time.</param>
        public void GetPerformanceData(int index, out string label, out TimeSpan elapsedTime)
        {
            // These defaults are what the caller gets when index is negative or not less than the
            // entry count.
            label = string.Empty;
            elapsedTime = TimeSpan.Zero;

            // Linear walk that counts entries until the counter equals index. For example, index 2
            // returns the third pair enumerated; a negative index never matches, so the defaults
            // stay.
            int i = 0;
            foreach (var pair in PerformanceData)
            {
                if (i != index)
                {
                    i++;
                    continue;
                }

                label = pair.Key;
                elapsedTime = pair.Value;
                return;
            }
        }

        /// <summary>
        /// Starts macro playback either from a macro file path or from macro code
        /// passed with the iim protocol prefix.
        /// </summary>
        /// <param name="macroCodeOrPath">Iim code or path to play.</param>
        public int Play(string macroCodeOrPath)
        {
            // A mutable box, so the macro can be resolved below and then handed to
            // PlayMacroInternal as a Func through GetMacro.
            MacroHolder holder = new MacroHolder();

            // Returns -99 at once, before any handler is attached, when the host reports it is
            // paused or stopped.
            if (MacroHost.GetInstance().IsPausedOrStopped())
                return -99;

            ExecutionContext settings = MacroHost.GetInstance().GetAutomationHost();

            // Host handlers are attached for the duration of one Play call and detached below with
            // newly built delegates. This works because delegate removal matches on target and
            // method. The detach step also runs when no macro is found or playback throws; an
            // exception while resolving the macro still leaves these handlers attached.
            MacroHost.GetInstance().GetAutomationHost().AddNavigated(new NavigatedHandler(Process_TopMostRequired));
            MacroHost.GetInstance().GetAutomationHost().AddResize(new ResizeHandler(Process_BrowserResize));
            MacroHost.GetInstance().GetAutomationHost().AddError(new ErrorHandler(Process_InstructionError));
            MacroHost.GetInstance().GetAutomationHost().AddPasswordRequested(new PasswordHandler(Process_MasterPasswordRequested));
            MacroHost.GetInstance().AddStatusChanged(new StatusChangedHandler(Process_StatusChanged));
            MacroHost.GetInstance().GetAutomationHost().AddPlaybackStopped(new PlaybackHandler(Process_PlaybackStopped));

            // Inline-code branch, taken when the argument starts with the table prefix, compared
            // case-insensitively. The first five characters are removed, pattern decoding is
            // applied, and the macro is built from the remaining code.
            if (macroCodeOrPath.StartsWith(StringTable.Get(-1313127126), StringComparison.InvariantCultureIgnoreCase))
            {
                // Placeholder entry with a table name and no parent node. It only supplies the
                // name for the not-found message if building the macro from code yields null.
                _currentMacroFile = new FileEntry(StringTable.Get(-1313127106), (FileNode)null);

                macroCodeOrPath = macroCodeOrPath.Remove(0, 5);
                macroCodeOrPath = StringExtensions.DecodeRegexPattern(macroCodeOrPath, true);
                holder.Macro = FileEntry.FromCode(macroCodeOrPath);
            }
            else
            {
                // When the argument's extension is not in the excluded-names list, a table suffix
                // is appended before the path is used.
                if (StringExtensions.EqualsAnyIgnoreCase(Path.GetExtension(macroCodeOrPath), FileNode.ExcludedNames.excludedNames) == false)
                {
                    macroCodeOrPath += StringTable.Get(-1313127120);
                }

                // A rooted path becomes a FileEntry directly. Anything else is looked up in the
                // macro library, and a result that is not a FileEntry becomes null through the as
                // cast.
                if (Path.IsPathRooted(macroCodeOrPath) == true)
                {
                    holder.Macro = new FileEntry(macroCodeOrPath);
                }
                else
                {
                    holder.Macro = MacroHost.GetInstance().GetMacroLibrary().FindByPath(macroCodeOrPath) as FileEntry;
                }

                _currentMacroFile = holder.Macro;
            }

            // In the path branch _currentMacroFile is null at this point, so the message shows the
            // path as adjusted above. In the code branch it shows the placeholder's text. The
            // error event fires, the code is stored, handlers are detached, and
            // MacroNotFoundErrorCode is returned.
            if (holder.Macro == null)
            {
                string message = string.Format(StringTable.Get(-1313127161), _currentMacroFile != null ? _currentMacroFile.ToString() : macroCodeOrPath);
                settings.SetLastErrorText(message);

                RaiseMacroErrorOccurred(message, MacroNotFoundErrorCode);

                int errorCode = MacroNotFoundErrorCode;
                settings.SetLastErrorCode(errorCode);
                DetachHostHandlers();
                return errorCode;
            }
            
            Int32 result;
            // MacroException is already handled inside PlayMacroInternal, so only other exceptions
            // reach this catch. It detaches the handlers and rethrows with the original stack.
            try
            {
                result = PlayMacroInternal(new Func<FileEntry>(holder.GetMacro), 0);
            }
            catch
            {
                DetachHostHandlers();
                throw;
            }

            // Elapsed time runs from the host's recorded start time to UtcNow, or is zero when the
            // host has no start time.
            DateTime? startTime = settings.GetStartTime();
            TimeSpan elapsed = startTime.HasValue ? DateTime.UtcNow - startTime.Value : TimeSpan.Zero;

            // The dictionary is rebuilt after each play. The overall elapsed entry goes in first,
            // and the host's items follow.
            PerformanceData.Clear();

            string totalLabel = StringTable.Get(-1313127192);
            // If the host's items already use the total label, the total entry gets a formatted
            // variant instead, so the later Add of the host item does not collide. The format uses
            // elapsed.Milliseconds, which is only the 0 to 999 component; for an elapsed time of
            // 2.345 seconds it is 345.
            if (settings.GetPerformanceItems().ContainsKey(totalLabel))
            {
                totalLabel = string.Format(StringTable.Get(-1313127218), totalLabel, elapsed.Milliseconds.ToString());
            }

            PerformanceData.Add(totalLabel, elapsed);

            // Each host item is added with its lifetime. A duplicate key or a failing GetLifetime
            // throws; the exception is caught, the key is logged, and the loop continues with the
            // next item.
            foreach (KeyValuePair<string, CacheItem> item in settings.GetPerformanceItems())
            {
                try
                {
                    PerformanceData.Add(item.Key, item.Value.GetLifetime());
                }
                catch
                {
                    Logger.LogTrace(StringTable.Get(-1313127232), new object[] { item.Key });
                }
            }

            // The detach step on the normal path; the not-found and exception paths each have
            // their own.
            DetachHostHandlers();

            return result;
        }

        /// <summary>
        /// Stops the current macro playback.
        /// </summary>
        public void Stop()
        {
            // Acts only while the host is Running or Paused. It asks the automation host to stop,
            // then sets the state to Idle itself, which updates PlayerMode through the
            // state-changed handler.
            if (MacroHost.GetInstance().GetBrowserState() == BrowserState.Running || MacroHost.GetInstance().GetBrowserState() == BrowserState.Paused)
            {
                MacroHost.GetInstance().GetAutomationHost().StopMacro();
                MacroHost.GetInstance().SetBrowserState(BrowserState.Idle);
            }
        }

        /// <summary>
        /// Toggles the macro playback pause state
        /// </summary>
        public void PauseOrContinue()
        {
            // Running pauses and Paused resumes; in any other state the call does nothing.
            switch (MacroHost.GetInstance().GetBrowserState())
            {
                case BrowserState.Running:
                    MacroHost.GetInstance().GetAutomationHost().PauseMacro();
                    break;
                case BrowserState.Paused:
                    MacroHost.GetInstance().GetAutomationHost().ResumeMacro();
                    break;
            }
        }

        /// <summary>
        /// Sets specific variable to specific value.
        /// </summary>
        /// <param name="varName">Variable name</param>
        /// <param name="varValue">Variable value</param>
        public void SetVariable(string varName, string varValue)
        {
            // Names that start with the table prefix address one of the numbered slots 0 to 9. The
            // number is taken from regex group 1 and parsed as an int; if group 1 captures "3",
            // slot 3 is set, while "12" or a failed match is ignored. In every case the method
            // returns without creating a user variable.
            if (varName.StartsWith(StringTable.Get(-1313127292)))
            {
                Match match = Regex.Match(varName, StringTable.Get(-1313127268), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                int varNumber;
                if (match.Success && int.TryParse(match.Groups[1].Value, out varNumber) && varNumber >= 0 && varNumber < 10)
                {
                    MacroHost.GetInstance().GetAutomationHost().GetVariables().GetVars()[varNumber] = varValue;
                }

                return;
            }

            // Any other name is stored as a user variable, with its value pattern-decoded first.
            MacroHost.GetInstance().GetAutomationHost().GetVariables().AddUserVar(varName, StringExtensions.DecodeRegexPattern(varValue, true));
        }

        #endregion

        /// <summary>
        /// Removes exactly the six handlers Play attaches, using the same delegate types and
        /// methods. This list must stay in step with the attach list in Play, or a handler would
        /// stay subscribed and fire during later plays.
        /// </summary>
        private void DetachHostHandlers()
        {
            MacroHost.GetInstance().GetAutomationHost().RemoveNavigated(new NavigatedHandler(Process_TopMostRequired));
            MacroHost.GetInstance().GetAutomationHost().RemoveResize(new ResizeHandler(Process_BrowserResize));
            MacroHost.GetInstance().GetAutomationHost().RemoveError(new ErrorHandler(Process_InstructionError));
            MacroHost.GetInstance().GetAutomationHost().RemovePasswordRequested(new PasswordHandler(Process_MasterPasswordRequested));
            MacroHost.GetInstance().RemoveStatusChanged(new StatusChangedHandler(Process_StatusChanged));
            MacroHost.GetInstance().GetAutomationHost().RemovePlaybackStopped(new PlaybackHandler(Process_PlaybackStopped));
        }

        /// <summary>
        /// Creates the components container that Dispose checks before setting the host's
        /// shutting-down flag.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Lets Play assign the macro after construction while passing GetMacro as the Func that
        /// PlayMacroInternal invokes.
        /// </summary>
        private sealed class MacroHolder
        {
            public FileEntry Macro;

            public FileEntry GetMacro()
            {
                return Macro;
            }
        }

        private static class LicenseExpiry
        {
            internal static DateTime ExpiryDate = new DateTime(2014, 12, 31);
        }
    }
}

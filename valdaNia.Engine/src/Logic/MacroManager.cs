/*
 * Keeps one macro manager per thread, or a single process-wide one when the running executable is
 * named "ili", and wires together the parts a macro session needs: directories, the macro tree,
 * players, a recorder, the OLE client site handler, a license provider and a dialog hook. The
 * constructor builds these in dependency order and subscribes to the hook's exception and
 * dialog-closed events, so dialog text and errors reach the current player. Callers set
 * WebBrowser, Mode and StatusText, and each setter raises its event through a lock-free delegate
 * field; a Mode change also sets the hook's recording and suspended flags. Recording, editing and
 * reloading all work on the root macro node, and an assembly-resolve handler loads missing
 * assemblies from an install path read from the registry.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SHDocVw;
using mshtml;
using valdaNia.Utils;
using valdaNia.Utils.Conversions;
using valdaNia.Utils.Extensions;
using valdaNia.Utils.Helpers;
using valdaNia.Utils.ComInterop.Interfaces.Internal;
using valdaNia.DialogManager.Logic;
using valdaNia.DialogManager.Entities.Enums;
using valdaNia.DialogManager.Entities.DialogParams;
using valdaNia.Engine.Entities;
using valdaNia.Engine.Entities.Enums;
using valdaNia.Engine.Helpers;

namespace valdaNia.Engine.Logic
{
    /// <summary>
    /// Singleton Class.
    /// </summary>
    public class MacroManager : IDisposable
    {
        #region ThreadAware, Singleton

        /// <summary>
        /// One manager per thread; Instance uses this slot when the executable name check fails, so
        /// each thread that asks gets its own fully constructed manager.
        /// </summary>
        [ThreadStatic]
        private static MacroManager _instanceThreadAware;

        /// <summary>
        /// The process-wide manager, used only when the executable file name matches the check in
        /// Instance.
        /// </summary>
        private static MacroManager _instance;

        /// <summary>
        /// Serializes the lazy creation of either instance so two callers on the shared path cannot
        /// both construct a manager.
        /// </summary>
        private static readonly object padlock = new object();

        public static MacroManager Instance
        {
            get
            {
                // Compares only the file name of the running executable, ignoring case, so the
                // directory it was started from does not matter.
                Func<bool> IsCurrentProgramilliValdaNia = () => Path.GetFileName(Application.ExecutablePath).EqualsNoCase("ili");
                lock (padlock)
                {
                    // Chooses the shared or the thread-static slot and builds the manager on first
                    // use. On the per-thread path every new thread runs the constructor again,
                    // which subscribes AssemblyResolve and ProcessExit once more for that
                    // instance.
                    return IsCurrentProgramilliValdaNia()
                        ? _instance ?? (_instance = new MacroManager())
                        : _instanceThreadAware ?? (_instanceThreadAware = new MacroManager());
                }
            }
        }

        public void Dispose()
        {
            // Does the real cleanup and then suppresses the finalizer, so the hook is not
            // uninstalled a second time during finalization.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Makes Dispose idempotent: an explicit call, the ProcessExit handler and the finalizer
        /// may all reach Dispose(bool), but only the first one uninstalls the hook.
        /// </summary>
        private bool _disposed;
        private void Dispose(bool disposing)
        {
            if (_disposed) return;
            // DialogHook can still be null if the constructor failed before initDialogHook ran and
            // the finalizer then called this method.
            if (DialogHook != null)
                DialogHook.Uninstall();
            _disposed = true;
        }

        ~MacroManager()
        {
            // Runs when Dispose was never called; _disposed stops the hook from being uninstalled
            // twice.
            Dispose(false);
        }

        #endregion

        #region Internal classes

        /// <summary>
        /// Names and messages shared by the manager: registry path parts, the macros folder, the
        /// default recording macro and the editors started by EditMacro.
        /// </summary>
        public static class Constants
        {
            public const string PathCompanyName = "velneLin";
            public const string PathProductName = "valdaNia";
            public const string PathMacrosDir = "Macros";
            /// <summary>
            /// Base name of the macro that RecordStart records into; the macro file extension is
            /// added there.
            /// </summary>
            public const string DefaultMacroName = "#Current";
            /// <summary>
            /// Editor file name looked up in InstallPath when no external editor is configured.
            /// </summary>
            public const string valdaNiaEditor = "valdaNiaEditor.exe";
            /// <summary>
            /// Fallback editor, started through the shell with the quoted macro path when neither
            /// an external editor nor an install path is available.
            /// </summary>
            public const string DefaultMacroEditor = "notepad.exe";
            // Exception messages
            public const string MsgInvalidMacrosDir = "Macros directory not specified in the registry.\n";
            public const string MsgFailedToInvokeTarget = "Failed to invoke target method through MacroManager";
            // Properties
            public static readonly string RegSettingsPath = @"SOFTWARE\" + Application.CompanyName + @"\" + Application.ProductName;
        }
        #endregion

        #region Data Members

        private string _installPath;
        /// <summary>
        /// Reads InstallationPath from HKLM\SOFTWARE\velneLin\valdaNia once and caches it. A
        /// missing key or value is cached as an empty string, so the registry is not read again and
        /// callers test for string.Empty, not null.
        /// </summary>
        public string InstallPath
        {
            get
            {
                if (_installPath != null)
                    return _installPath;
                // Path.Combine joins the parts with backslashes, giving the subkey path
                // SOFTWARE\velneLin\valdaNia.
                var reg = Registry.LocalMachine.OpenSubKey(Path.Combine(@"SOFTWARE", Constants.PathCompanyName, Constants.PathProductName));
                if (reg == null)
                {
                    _installPath = string.Empty;
                    return _installPath;
                }
                _installPath = (string)reg.GetValue(@"InstallationPath", string.Empty);
                return _installPath;
            }
        }

        private IMacroManagerUI _macroManagerUi;
        /// <summary>
        /// Also passes the UI to the dialog hook, so both refer to the same UI object when it is
        /// replaced after construction.
        /// </summary>
        public IMacroManagerUI MacroManagerUI
        {
            get
            {
                return _macroManagerUi;
            }
            set
            {
                _macroManagerUi = value;
                if (DialogHook != null)
                    DialogHook.MacroManagerUI = value;
            }
        }

        private WebBrowserClass _webBrowser;
        /// <summary>
        /// Gets or sets valdaNia current web browser.
        /// Also updates WebBrowserHwnd property value and OleClientSiteHandler.
        /// </summary>
        public WebBrowserClass WebBrowser
        {
            get
            {
                return _webBrowser;
            }
            set
            {
                // If web browser object instance was changed (i.e. tab switched or new popup opened)
                if (_webBrowser != value)
                {
                    WebBrowserClass oldBrowser = _webBrowser;
                    // Captured before _webBrowser changes, because WebBrowserHwnd is worked out
                    // from the current browser; reading it later would return the new handle.
                    IntPtr oldHwnd = WebBrowserHwnd;
                    _webBrowser = value;
                    // Web browser is being switched
                    if (_webBrowser != null)
                    {
                        // The client site is set up only for a non-null browser; detaching
                        // (setting null) still raises the event with a zero new handle.
                        OleClientSiteHandler.InitializeClientSite(_webBrowser);
                    }
                    // WebBrowserHwnd now reflects the new browser, so the event receives both the
                    // old and the new pair.
                    OnNewBrowserAttached(oldBrowser, oldHwnd, _webBrowser, WebBrowserHwnd);
                }
            }
        }

        /// <summary>
        /// Gets top level window handle this macro manager is attached to (usually Internet Explorer's browser window).
        /// </summary>
        public IntPtr WebBrowserHwnd
        {
            // Prefers the browser's "HWND" property and falls back to the HWND member when that
            // property is null. A null browser or any COM or cast failure gives IntPtr.Zero.
            get
            {
                try
                {
                    if (WebBrowser == null)
                    {
                        return IntPtr.Zero;
                    }
                    Object parentWindow = WebBrowser.GetProperty("HWND");
                    return parentWindow != null ? (IntPtr)parentWindow : (IntPtr)WebBrowser.HWND;
                }
                catch (Exception)
                {
                    return IntPtr.Zero;
                }
            }
        }

        private WebBrowserType _webBrowserType;
        public WebBrowserType WebBrowserType
        {
            get { return _webBrowserType; }
            set { _webBrowserType = value; }
        }

        private IHTMLWindow2 _targetHtmlDialogWindow;
        public IHTMLWindow2 TargetHTMLDialogWindow
        {
            get { return _targetHtmlDialogWindow; }
            set { _targetHtmlDialogWindow = value; }
        }

        private bool isIeProtectedMode;
        public bool IsIEProtectedMode
        {
            get { return isIeProtectedMode; }
            set { isIeProtectedMode = value; }
        }

        private InvokeHelper _invokeHelper;
        public InvokeHelper InvokeHelper
        {
            get
            {
                return _invokeHelper;
            }
        }

        private void initInvokeHelper(InvokeHelper value)
        {
            _invokeHelper = value;
        }

        private OleClientSiteHandler _oleClientSiteHandler;
        /// <summary>
        /// Gets valdaNia ClientSite handler.
        /// </summary>
        public OleClientSiteHandler OleClientSiteHandler
        {
            get
            {
                return _oleClientSiteHandler;
            }
        }

        private void initOleClientSiteHandler(OleClientSiteHandler value)
        {
            _oleClientSiteHandler = value;
        }

        private UiHistory _uiHistory;
        /// <summary>
        /// Created on first read and kept; the read goes through a local so the new value is both
        /// stored and returned.
        /// </summary>
        public UiHistory UiHistory
        {
            // Lazy-initialized
            get
            {
                UiHistory _value = _uiHistory;
                if (_value == null)
                {
                    _value = _uiHistory = new UiHistory();
                }
                return _value;
            }
        }

        private int _tabNumber;
        public int TabNumber
        {
            get { return _tabNumber; }
            set { _tabNumber = value; }
        }

        private Directories _directories;
        public Directories Directories
        {
            get
            {
                return _directories;
            }
        }

        private void initDirectories(Directories value)
        {
            _directories = value;
        }

        private MacroNode _rootMacroNode;
        public MacroNode RootMacroNode
        {
            get
            {
                return _rootMacroNode;
            }
        }

        private void initRootMacroNode(MacroNode value)
        {
            _rootMacroNode = value;
        }

        private MacroPlayer _player;
        private MacroPlayer _mainPlayer;
        /// <summary>
        /// Gets macro playback component. Controls playback process.
        /// </summary>
        public MacroPlayer Player
        {
            // While TargetHTMLDialogWindow is set, playback goes to a separate player created on
            // first need and kept afterwards; otherwise it goes to the main player built in the
            // constructor.
            get
            {
                return TargetHTMLDialogWindow != null
                           ? _player ?? (_player = new MacroPlayer())
                           : _mainPlayer;
            }
        }

        private void initMainPlayer(MacroPlayer value)
        {
            _mainPlayer = value;
        }

        private MacroRecorder _recorder;
        /// <summary>
        /// Gets macro recording component. Controls macro recording process.
        /// </summary>
        public MacroRecorder Recorder
        {
            get { return _recorder; }
        }

        private void initRecorder(MacroRecorder value)
        {
            _recorder = value;
        }

        private ApplicationLicenseProvider _licensor;
        public ApplicationLicenseProvider Licensor
        {
            get { return _licensor; }
            set { _licensor = value; }
        }

        private PlayRecordMode _mode;
        /// <summary>
        /// Raises ModeChanged only when the value really changes, so setting the current mode again
        /// neither notifies handlers nor touches the dialog hook flags.
        /// </summary>
        public PlayRecordMode Mode
        {
            get { return _mode; }
            set
            {
                PlayRecordMode old = _mode;
                _mode = value;
                if (old != _mode)
                    OnModeChanged(_mode);
            }
        }

        private DialogHook _dialogHook;
        public DialogHook DialogHook
        {
            get { return _dialogHook; }
        }

        private void initDialogHook(DialogHook value)
        {
            _dialogHook = value;
        }

        private string _statusText;
        /// <summary>
        /// Every assignment raises StatusChanged, even when the text is the same as before.
        /// </summary>
        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                _statusText = value;
                OnStatusChanged(_statusText);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Handler list kept in a plain field; the custom accessors below update it with
        /// compare-and-exchange, not a lock.
        /// </summary>
        private StatusChangedEventHandler _statusChanged;
        public event StatusChangedEventHandler StatusChanged
        {
            add
            {
                // Lock-free add: read the current list, build a combined list, and store it only
                // if the field still holds what was read. If another thread changed it in between,
                // CompareExchange returns that other value and the loop tries again with it, so no
                // concurrent subscription is lost.
                StatusChangedEventHandler oldHandler;
                StatusChangedEventHandler assumed;
                do
                {
                    oldHandler = _statusChanged;
                    assumed = oldHandler;
                    StatusChangedEventHandler newHandler = (StatusChangedEventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _statusChanged, newHandler, assumed);
                } while (oldHandler != assumed);
            }

            remove
            {
                // Same retry loop as add, using Delegate.Remove; removing a handler that is not
                // subscribed leaves the list unchanged.
                StatusChangedEventHandler oldHandler;
                StatusChangedEventHandler assumed;
                do
                {
                    oldHandler = _statusChanged;
                    assumed = oldHandler;
                    StatusChangedEventHandler newHandler = (StatusChangedEventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _statusChanged, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Stored and updated the same lock-free way as _statusChanged.
        /// </summary>
        private ModeChangedEventHandler _modeChanged;
        public event ModeChangedEventHandler ModeChanged
        {
            add
            {
                ModeChangedEventHandler oldHandler;
                ModeChangedEventHandler assumed;
                do
                {
                    oldHandler = _modeChanged;
                    assumed = oldHandler;
                    ModeChangedEventHandler newHandler = (ModeChangedEventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _modeChanged, newHandler, assumed);
                } while (oldHandler != assumed);
            }

            remove
            {
                ModeChangedEventHandler oldHandler;
                ModeChangedEventHandler assumed;
                do
                {
                    oldHandler = _modeChanged;
                    assumed = oldHandler;
                    ModeChangedEventHandler newHandler = (ModeChangedEventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _modeChanged, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Stored and updated the same lock-free way as _statusChanged.
        /// </summary>
        private NewBrowserAttachedEventHandler _newBrowserAttached;
        public event NewBrowserAttachedEventHandler NewBrowserAttached
        {
            add
            {
                NewBrowserAttachedEventHandler oldHandler;
                NewBrowserAttachedEventHandler assumed;
                do
                {
                    oldHandler = _newBrowserAttached;
                    assumed = oldHandler;
                    NewBrowserAttachedEventHandler newHandler = (NewBrowserAttachedEventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _newBrowserAttached, newHandler, assumed);
                } while (oldHandler != assumed);
            }

            remove
            {
                NewBrowserAttachedEventHandler oldHandler;
                NewBrowserAttachedEventHandler assumed;
                do
                {
                    oldHandler = _newBrowserAttached;
                    assumed = oldHandler;
                    NewBrowserAttachedEventHandler newHandler = (NewBrowserAttachedEventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _newBrowserAttached, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Stored and updated the same lock-free way as _statusChanged.
        /// </summary>
        private TrayCmdEventHandler _trayCmd;
        public event TrayCmdEventHandler TrayCmd
        {
            add
            {
                TrayCmdEventHandler oldHandler;
                TrayCmdEventHandler assumed;
                do
                {
                    oldHandler = _trayCmd;
                    assumed = oldHandler;
                    TrayCmdEventHandler newHandler = (TrayCmdEventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _trayCmd, newHandler, assumed);
                } while (oldHandler != assumed);
            }

            remove
            {
                TrayCmdEventHandler oldHandler;
                TrayCmdEventHandler assumed;
                do
                {
                    oldHandler = _trayCmd;
                    assumed = oldHandler;
                    TrayCmdEventHandler newHandler = (TrayCmdEventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _trayCmd, newHandler, assumed);
                } while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Stored and updated the same lock-free way as _statusChanged.
        /// </summary>
        private ShowGuiEventHandler _showGui;
        /// <summary>
        /// Raised when external GUI application request to show/hide valdaNia' GUI.
        /// </summary>
        public event ShowGuiEventHandler ShowGui
        {
            add
            {
                ShowGuiEventHandler oldHandler;
                ShowGuiEventHandler assumed;
                do
                {
                    oldHandler = _showGui;
                    assumed = oldHandler;
                    ShowGuiEventHandler newHandler = (ShowGuiEventHandler)Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _showGui, newHandler, assumed);
                }
                while (oldHandler != assumed);
            }

            remove
            {
                ShowGuiEventHandler oldHandler;
                ShowGuiEventHandler assumed;
                do
                {
                    oldHandler = _showGui;
                    assumed = oldHandler;
                    ShowGuiEventHandler newHandler = (ShowGuiEventHandler)Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref _showGui, newHandler, assumed);
                }
                while (oldHandler != assumed);
            }
        }

        #endregion

        #region Constructors/Destructor

        private MacroManager()
        {
            string str = "MacroManager Instance {0}";
            Logger.WriteDebug(str, Thread.CurrentThread.ManagedThreadId);

            // Lets assemblies that normal probing cannot find be loaded from the install directory
            // named in the registry.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            // Disposes on process exit so the dialog hook is uninstalled even when no caller
            // disposes the manager.
            AppDomain.CurrentDomain.ProcessExit += (e, s) => Dispose();

            WebBrowserType = WebBrowserType.UnSupported;
            initInvokeHelper(new InvokeHelper());
            // Register interpreter commands and ...
            MacroCommands.Command.RegisterCommands();
            // ... initialize all other components ...
            initDirectories(new Directories());
            // Needs Directories first, because the macro tree is rooted at its macros folder.
            initRootMacroNode(new MacroNode(Directories.FolderMacros));
            // The main player must exist before the dialog hook is created, because the hook reads
            // Player.PlaybackDelay; TargetHTMLDialogWindow is still null here, so Player returns
            // this main player.
            initMainPlayer(new MacroPlayer());
            initRecorder(new MacroRecorder());
            initOleClientSiteHandler(new OleClientSiteHandler());
            Licensor = new ApplicationLicenseProvider();
            // Copies the main player's delay into the hook at this moment; later changes to the
            // player's delay are not passed on here.
            DialogHook dlgHook = new DialogHook(InvokeHelper) { PlaybackDelay = Player.PlaybackDelay };
            initDialogHook(dlgHook);
            DialogHook.HandleMacroExceptions += delegate(object s, HandleMacroExceptionEventArgs e)
            {
                // Forwards exceptions raised by the hook to whichever player is current when the
                // event fires.
                Player.HandleMacroExceptions(e.Action, false, true);
            };
            DialogHook.DialogClosed += delegate(object s, DialogClosedEventArgs e)
            {
                // Does nothing unless the current player asked for dialog text to be extracted.
                if (!Player.ExtractDialog)
                    return;
                switch (e.DialogType)
                {
                    case DialogType.JsAlert:
                        {
                            // The cast assumes JsAlert dialogs always carry JSDialogParams; other
                            // parameter types throw here.
                            var args = (JSDialogParams)e.Parameters;
                            Player.ExtractedText = args.MessageText;
                        }
                        break;
                    case DialogType.WindowsError:
                        {
                            var args = (ErrorDialogParams)e.Parameters;
                            Player.ExtractedText = args.ErrorText;
                        }
                        break;
                    default:
                        // Dialog types with no text to extract clear any previous text, so the
                        // player never shows text left over from an earlier dialog.
                        Player.ExtractedText = string.Empty;
                        break;
                }
                // Shows the text asynchronously through the invoke helper, after the handler
                // returns.
                InvokeHelper.InvokeAsync(new Action(() => Player.ShowExtractedText()));
            };
            // Assigned after the hook exists, because OnModeChanged sets hook flags without a null
            // check. If the field already holds None, no event fires and the flags are not set
            // here.
            Mode = PlayRecordMode.None;
            // Tab numbering starts at 1.
            TabNumber = 1;
            // load direct screen API
            DirectScreenApi.HKDLL_SetJava();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Indicates whether valdaNia is now playing a macro.
        /// </summary>
        /// <returns>true if macro is playing now, otherwise false.</returns>
        public bool IsPlaying()
        {
            return Mode == PlayRecordMode.Playing;
        }

        /// <summary>
        /// Indicates whether valdaNia is now playing or paused current macro.
        /// </summary>
        /// <returns>true if macro is playing now, otherwise false.</returns>
        public bool IsPlayingOrPaused()
        {
            // Counts a paused playback as playing, unlike IsPlaying.
            return Mode == PlayRecordMode.Playing
                    || Mode == PlayRecordMode.PlaybackPaused;
        }

        /// <summary>
        /// Indicates whether valdaNia is now recording a macro.
        /// </summary>
        /// <returns>true if macro is recording now, otherwise false.</returns>
        public bool IsRecording()
        {
            return Mode == PlayRecordMode.Recording;
        }

        /// <summary>
        /// Indicates whether valdaNia is idle.
        /// </summary>
        /// <returns>true if valdaNia is idle, otherwise false.</returns>
        public bool IsIdle()
        {
            // Only PlayRecordMode.None counts as idle; a paused playback is not idle.
            return Mode == PlayRecordMode.None;
        }

        /// <summary>
        /// Refills root macro tree.
        /// </summary>
        public void ReloadMacros()
        {
            Logger.WriteDebug("Reloading macros");
            // Drops the cached child nodes, then points the root at the current macros folder
            // again.
            RootMacroNode.ChildNodes.Clear();
            RootMacroNode.FullPath = Directories.FolderMacros;
        }

        /// <summary>
        /// Records into the default "#Current" macro at the tree root, creating it if needed. It
        /// returns null without starting the recorder when a node with that name exists but is not
        /// a Macro.
        /// </summary>
        public Macro RecordStart(IntPtr recorderHwnd)
        {
            // Default name plus the macro file extension, so Find matches the file name stored in
            // the tree.
            const string macroName = Constants.DefaultMacroName + Macro.Constants.MacroExt;
            const string logStr = "Starting recording into {0}";
            Logger.WriteDebug(logStr, macroName);
            MacroNode node = RootMacroNode.Find(macroName) ?? RootMacroNode.AppendChild(macroName, MacroNodeType.Macro);
            var macro = node as Macro;
            if (macro == null) return null;
            // Saves before recording starts, so the file exists on disk before the recorder writes
            // to it.
            macro.Save();
            Recorder.Start(macro, recorderHwnd);
            return macro;
        }

        public void RecordStop()
        {
            Recorder.Stop();
        }

        /// <summary>
        /// Opens a macro found by its path relative to the root. A path that is not found, or that
        /// names a folder node, starts nothing.
        /// </summary>
        public void EditMacro(string relativePath)
        {
            MacroNode macro = RootMacroNode.Find(relativePath);
            if (macro != null && macro.NodeType == MacroNodeType.Macro)
            {
                var psi = new ProcessStartInfo
                {
                    FileName = Constants.DefaultMacroEditor,
                    Arguments = "\"" + macro.FullPath + "\"",
                    UseShellExecute = true
                };

                // An external editor from settings takes precedence and receives only the quoted
                // macro path.
                if (Settings.Default.UseExtEditor)
                {
                    psi.FileName = Settings.Default.ExtEditor;
                }
                else if (InstallPath != string.Empty)
                {
                    // The bundled editor receives the macro path and the data sources folder, each
                    // quoted and joined by "|", for example "C:\m\a.mcr"|"C:\ds"; it is started
                    // directly, not through the shell.
                    psi.FileName = Path.Combine(InstallPath, Constants.valdaNiaEditor);
                    psi.Arguments = string.Format("\"{0}\"|\"{1}\"", macro.FullPath, Settings.Default.FolderDataSources);
                    psi.UseShellExecute = false;
                }

                // No install path and no external editor leaves the defaults: notepad.exe started
                // through the shell with the quoted path.
                Process.Start(psi);
            }
        }
        #endregion

        #region Protected methods

        protected internal virtual void OnStatusChanged(string statusText)
        {
            // Copies the delegate to a local first, so a handler removed on another thread after
            // the null check cannot cause a null call.
            StatusChangedEventHandler eh = _statusChanged;
            if (eh != null)
                eh(this, new StatusChangedEventArgs(statusText));
        }

        protected internal virtual void OnModeChanged(PlayRecordMode mode)
        {
            ModeChangedEventHandler eh = _modeChanged;
            if (eh != null)
                eh(this, new ModeChangedEventArgs(mode));
            // Runs after the handlers. The hook records only in Recording mode and is suspended in
            // every mode except Playing and Recording; for example PlaybackPaused gives
            // IsRecording false and IsSuspended true.
            DialogHook.IsRecording = mode == PlayRecordMode.Recording;
            DialogHook.IsSuspended = mode != PlayRecordMode.Playing && mode != PlayRecordMode.Recording;
        }

        protected internal virtual void OnNewBrowserAttached(
            SHDocVw.WebBrowserClass oldWebBrowser,
            IntPtr oldWebBrowserHwnd,
            SHDocVw.WebBrowserClass newWebBrowser,
            IntPtr newWebBrowserHwnd)
        {
            NewBrowserAttachedEventHandler eh = _newBrowserAttached;
            if (eh != null)
                eh(this, new NewBrowserAttachedEventArgs(oldWebBrowser, oldWebBrowserHwnd, newWebBrowser, newWebBrowserHwnd));
        }

        /// <summary>
        /// Public, unlike the other raisers, so outside callers can send tray requests through the
        /// manager.
        /// </summary>
        public void OnTrayCmd(bool showApp, bool showTrayIcon)
        {
            TrayCmdEventHandler eh = _trayCmd;
            if (eh != null)
                eh(this, new TrayCmdEventArgs(showApp, showTrayIcon));
        }

        public void OnShowGui(bool showGui)
        {
            ShowGuiEventHandler eh = _showGui;
            if (eh != null)
                eh(this, new ShowGuiEventArgs(showGui));
        }

        #endregion

        #region Private methods

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            Assembly loaded = assemblies.ToList().Find(a => a.FullName == args.Name);
            if (loaded != null)
                return loaded;
            string[] nameParts = args.Name.Split(',');
            // Reads a key built from Application.CompanyName and Application.ProductName, not from
            // the constants that InstallPath uses; a missing key makes the resolve fail by
            // returning null.
            RegistryKey reg = Registry.LocalMachine.OpenSubKey(Constants.RegSettingsPath);
            if (reg == null || nameParts.Length == 0)
                return null;
            string installPath = (string)reg.GetValue(@"InstallationPath", string.Empty);
            // The file name is the simple assembly name followed directly by the literal
            // "ASSEMBLY_FILE_EXTENSION", joined to the install path; an empty install path leaves
            // only that file name.
            string assemblyPath = Path.Combine(installPath, nameParts[0] + "ASSEMBLY_FILE_EXTENSION");
            // Loads with the executing assembly's Evidence; a file that does not exist makes
            // LoadFile throw inside the resolve handler.
            return Assembly.LoadFile(assemblyPath, Assembly.GetExecutingAssembly().Evidence);
        }

        #endregion
    }
}

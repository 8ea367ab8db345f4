/*
 * Holds the macro engine state for one host process or thread. It works out the host type from the
 * executable name and picks how managers are shared: one per process, one per thread, or one per
 * group of registered thread ids. The constructor builds the player, recorder, dialog hook and
 * macro tree, all of which get back this manager. The setters for Mode, StatusText and WebBrowser
 * raise events. Mode also decides whether the dialog hook records or is suspended, and dialogs
 * that close during extraction feed their text to the player.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using SHDocVw;
using mshtml;

using valdaNia.Core.Helpers;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;

using valdaNia.Core.ComInterop.Interfaces.Internal;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.Logic
{
  public partial class MacroManager : IDisposable {
    /// <summary>
    /// Backs the browser, sidebar and component hosts. Dispose nulls it, so the next Instance call
    /// in those hosts builds a fresh manager.
    /// </summary>
    private static MacroManager sharedInstance;

    /// <summary>
    /// ThreadStatic gives each thread its own slot, so in the IEPluginOld host every thread that
    /// reads Instance gets a separate manager.
    /// </summary>
    [ThreadStatic] private static MacroManager threadInstance;

    private bool disposed;

    /// <summary>
    /// Thread ids that resolve to this manager in the IEPluginNew host; Instance scans these lists
    /// across all plugin managers.
    /// </summary>
    private List<uint> knownIEPluginThreads;

    private IMacroManagerUI macroManagerUI;

    private WebBrowserClass webBrowser;

    /// <summary>
    /// When non-zero, this cached handle wins over any lookup through the browser object in the
    /// WebBrowserHwnd getter.
    /// </summary>
    private IntPtr webBrowserHwnd;

    /// <summary>
    /// Static cache read by the HostAppType getter, which treats Unknown as not yet computed.
    /// </summary>
    private static HostAppType hostAppType;

    private MacroCommandTypes macroCommandTypes;

    private IHTMLWindow2 targetHTMLDialogWindow;

    private bool isIEProtectedMode;

    private InvokeHelper invokeHelper;

    private WaitHelper waitHelper;

    private OleClientSiteHandler oleClientSiteHandler;

    private Directories directories;
    
    private MacroNode rootMacroNode;

    private MacroPlayer dialogPlayer;

    private MacroPlayer player;
    
    private MacroRecorder recorder;

    private PlayRecordMode mode;

    private DialogHook dialogHook;

    private string statusText;

    private DownloadManager downloadManager;

    private StatusChangedEventHandler statusChanged;
    private ModeChangedEventHandler modeChanged;
    private NewBrowserAttachedEventHandler newBrowserAttached;
    private TrayCmdEventHandler trayCmd;
    private ShowGuiEventHandler showGui;

    private MacroManager()
    {
      // Each constructed manager registers its own exit handler, so every manager ever built has
      // Dispose called at process exit.
      AppDomain.CurrentDomain.ProcessExit += (sender, e) => Dispose();

      SetKnownIEPluginThreads(new List<uint>());
      SetInvokeHelper(new InvokeHelper());
      WaitHelper = new WaitHelper(this);
      MacroCommandTypes = new MacroCommandTypes();
      SetDirectories(new Directories());
      // Must follow SetDirectories, because the root node is built from Directories.FolderMacros.
      SetRootMacroNode(new MacroNode(Directories.FolderMacros));
      SetPlayer(new MacroPlayer(this));
      SetRecorder(new MacroRecorder(this));
      SetLicensor(new ApplicationLicenseProvider());

      // Settings are read once here; later changes to NoMru or OpenDownloadedFile do not reach
      // this manager's dialog hook.
      bool noMru = Settings.Default.NoMru;
      bool openDownloadedFile = Settings.Default.OpenDownloadedFile;
      SetDialogHook(new DialogHook(this));
      DialogHook.DialogSettings.SaveDialogParams.NoMru = noMru;
      DialogHook.DialogSettings.DownloadDialogParams.ChildSaveDialogParams.NoMru = noMru;
      DialogHook.ShouldUninstallHook = openDownloadedFile;

      // Routes closed-dialog notifications to OnDialogClosed, which only acts while the player is
      // extracting dialogs.
      DialogHook.DialogClosed += OnDialogClosed;

    // Goes through the Mode setter, which calls OnModeChanged and dereferences DialogHook when the
    // value differs, so this must come after SetDialogHook.
    Mode = PlayRecordMode.None;

      if (HostAppType != HostAppType.valdaNiaSidebar) {
        DirectScreenApi.HKDLL_SetJava();
      }
      // Only these two hosts get a DownloadManager; in the others the property stays null unless
      // set from outside.
      if (HostAppType == HostAppType.valdaNiaBrowser || HostAppType == HostAppType.valdaNiaComponent) {
        DownloadManager = new DownloadManager();
      }
    }

    /// <summary>
    /// Static, so one lock guards thread-id additions for every manager instance.
    /// </summary>
    private static object pluginThreadsLock = new object();
    private static object instanceLock = new object();
    /// <summary>
    /// Created on first use by Instance in the IEPluginNew host and only grown there, under
    /// instanceLock.
    /// </summary>
    private static List<MacroManager> pluginManagers = null;

    public static MacroManager Instance {
      get {
        // Serializes lookup and creation so two threads cannot each build a manager for the same
        // slot.
        lock (instanceLock) {
          switch (HostAppType) {
          case HostAppType.valdaNiaBrowser:
          case HostAppType.valdaNiaSidebar:
          case HostAppType.valdaNiaComponent:
            return sharedInstance = sharedInstance ?? new MacroManager();
          case HostAppType.IEPluginOld:
            return threadInstance = threadInstance ?? new MacroManager();
          case HostAppType.IEPluginNew: {
            // A thread is matched only by id. A thread that was never registered through
            // AddKnownIEPluginThread gets a new manager, even if it serves a browser another
            // manager already handles.
            uint currentThreadId = Kernel32Dll.GetCurrentThreadId();
            pluginManagers = pluginManagers ?? new List<MacroManager>();
            foreach (MacroManager manager in pluginManagers) {
              if (manager.GetKnownIEPluginThreads().Contains(currentThreadId)) {
                return manager;
              }
            }
            MacroManager newManager = new MacroManager();
            newManager.AddKnownIEPluginThread(currentThreadId);
            pluginManagers.Add(newManager);
            return newManager;
          }
          default:
            // Not reached through the getter, which only yields the five values handled above.
            throw new ArgumentOutOfRangeException();
          }
        }
      }
    } // Instance

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes repeat calls no-ops. The static shared slot is cleared whichever
    /// manager is being disposed.
    /// </summary>
    private void Dispose(bool disposing) {
      if (disposed)
        return;

      sharedInstance = null;

      disposed = true;
    }

    internal List<uint> GetKnownIEPluginThreads() {
      return knownIEPluginThreads;
    }

    internal void SetKnownIEPluginThreads(List<uint> value) {
      knownIEPluginThreads = value;
    }

    public IMacroManagerUI MacroManagerUI {
      get { return macroManagerUI; }
      // Keeps the dialog hook's UI reference in step, so dialog handling reports through the same
      // UI as the manager.
      set { macroManagerUI = value; if (DialogHook != null) { DialogHook.MacroManagerUI = value; } }
    } // MacroManagerUI

    public WebBrowserClass WebBrowser {
      get { return webBrowser; }
      set {
        // Previous browser and handle are captured before assignment. The new handle is read
        // afterwards, so a cached webBrowserHwnd makes old and new handles equal.
        if (!ReferenceEquals(webBrowser, value)) {
          WebBrowserClass previousBrowser = webBrowser;
          IntPtr previousBrowserHwnd = WebBrowserHwnd;
          webBrowser = value;
          OnNewBrowserAttached(previousBrowser, previousBrowserHwnd, webBrowser, WebBrowserHwnd);
        }
      }
    } // WebBrowser

    public IntPtr WebBrowserHwnd {
      get {
        try {
          if (webBrowserHwnd != IntPtr.Zero) {
            return webBrowserHwnd;
          }
          if (webBrowser == null) {
            return IntPtr.Zero;
          }
          // Falls back to the browser's HWND when the property is absent. Any exception, including
          // COM failures, ends in the catch and yields IntPtr.Zero.
          object value = webBrowser.GetProperty("HidduqPikpar");
          if (value == null) {
            return (IntPtr)webBrowser.HWND;
          }
          // Unboxing requires the value to be a boxed int exactly; any other boxed type throws,
          // and the catch turns that into IntPtr.Zero.
          return (IntPtr)(int)value;
        }
        catch (Exception) {
          return IntPtr.Zero;
        }
      }
      set { webBrowserHwnd = value;
      }
    } // WebBrowserHwnd

    /// <summary>
    /// The result is cached after the first call. The executable name is compared lowercased, and
    /// any name not listed falls back to valdaNiaComponent, so Unknown is never returned.
    /// </summary>
    public static HostAppType HostAppType {
      get {
        if (hostAppType != HostAppType.Unknown) {
          return hostAppType;
        }
        // A null file name becomes an empty string and lands in the default branch, giving
        // valdaNiaComponent.
        switch ((Path.GetFileName(Application.ExecutablePath) ?? string.Empty).ToLowerInvariant()) {
        case "installer32.exe":
          hostAppType = HostAppType.valdaNiaBrowser;
          break;
        case "installrip32.exe":
          hostAppType = HostAppType.valdaNiaSidebar;
          break;
        case "iexplore.exe":
          // The new plugin is checked first, so if both assemblies are loaded the host is
          // IEPluginNew.
          if (AssemblyHelper.IsAssemblyLoaded("imieplugin.dll")) {
            hostAppType = HostAppType.IEPluginNew;
          } else if (AssemblyHelper.IsAssemblyLoaded("imiesdk.tjb")) {
            hostAppType = HostAppType.IEPluginOld;
          } else {
            hostAppType = HostAppType.valdaNiaComponent;
          }
          break;
        default:
          hostAppType = HostAppType.valdaNiaComponent;
          break;
        }
        return hostAppType;
      }
    } // HostAppType

    public MacroCommandTypes MacroCommandTypes {
      get { return macroCommandTypes; }
      set { macroCommandTypes = value; }
    } // MacroCommandTypes

    public IHTMLWindow2 TargetHTMLDialogWindow {
      get { return targetHTMLDialogWindow; }
      set { targetHTMLDialogWindow = value; }
    } // TargetHTMLDialogWindow

    public bool IsIEProtectedMode {
      get { return isIEProtectedMode; }
      set { isIEProtectedMode = value; }
    } // IsIEProtectedMode

    public InvokeHelper InvokeHelper {
      get { return invokeHelper; }
    } // InvokeHelper

    private void SetInvokeHelper(InvokeHelper value) {
      invokeHelper = value;
    }

    public WaitHelper WaitHelper {
      get { return waitHelper; }
      set { waitHelper = value; }
    }

    public OleClientSiteHandler OleClientSiteHandler {
      // Created lazily on first read, without a lock.
      get { return oleClientSiteHandler ?? (oleClientSiteHandler = new OleClientSiteHandler()); }
    } // OleClientSiteHandler

    public int TabNumber {
      get {
        // Converts the player's zero-based index to one-based, e.g. index 0 gives tab 1. It reads
        // through Player, so it refers to the dialog player while a target dialog window is set.
        Player.GetCurrentTabIndex(out int value);
        return value + 1;
      }
    } // TabNumber

    public Directories Directories {
      get { return directories; }
    } // Directories

    private void SetDirectories(Directories value) {
      directories = value;
    }

    public MacroNode RootMacroNode {
      get { return rootMacroNode; }
    } // RootMacroNode

    private void SetRootMacroNode(MacroNode value) {
      rootMacroNode = value;
    }

    public MacroPlayer Player {
      get {
        // A second player is built once for dialog windows and kept; clearing
        // TargetHTMLDialogWindow switches back to the main player without discarding it.
        if (TargetHTMLDialogWindow != null) {
          return dialogPlayer ?? (dialogPlayer = new MacroPlayer(this));
        }
        return player;
      }
    } // Player

    private void SetPlayer(MacroPlayer value) {
      player = value;
    }
    
    public MacroRecorder Recorder {
      get { return recorder; }
    } // Recorder

    private void SetRecorder(MacroRecorder value) {
      recorder = value;
    }

    public PlayRecordMode Mode {
      get { return mode; }
      set {
        if (mode != value) {
          mode = value;
          OnModeChanged(mode);
        }
      }
    } // Mode

    public DialogHook DialogHook {
      get { return dialogHook; }
    } // DialogHook

    private void SetDialogHook(DialogHook value) {
      dialogHook = value;
    }

    public string StatusText {
      get { return statusText; }
      set {
        // Unlike Mode, StatusChanged fires on every assignment, even when the text is unchanged.
        statusText = value;
        OnStatusChanged(statusText);
      }
    } // StatusText

    public DownloadManager DownloadManager {
      get { return downloadManager; }
      set { downloadManager = value; }
    } // DownloadManager

    #region Events

    public event StatusChangedEventHandler StatusChanged {
      // Lock-free subscription: it reads the current delegate, builds the combined one, and
      // retries if another thread swapped the field in between. The other events below use the
      // same loop.
      add { StatusChangedEventHandler original; do { original = statusChanged; } while (Interlocked.CompareExchange(ref statusChanged, (StatusChangedEventHandler)Delegate.Combine(original, value), original) != original); }
      remove { StatusChangedEventHandler original; do { original = statusChanged; } while (Interlocked.CompareExchange(ref statusChanged, (StatusChangedEventHandler)Delegate.Remove(original, value), original) != original); }
    }
    public event ModeChangedEventHandler ModeChanged {
      add { ModeChangedEventHandler origin; do { origin = modeChanged; } while (Interlocked.CompareExchange(ref modeChanged, (ModeChangedEventHandler)Delegate.Combine(origin, value), origin) != origin); }
      remove { ModeChangedEventHandler origin; do { origin = modeChanged; } while (Interlocked.CompareExchange(ref modeChanged, (ModeChangedEventHandler)Delegate.Remove(origin, value), origin) != origin); }
    }
    public event NewBrowserAttachedEventHandler NewBrowserAttached {
      add { NewBrowserAttachedEventHandler origine; do { origine = newBrowserAttached; } while (Interlocked.CompareExchange(ref newBrowserAttached, (NewBrowserAttachedEventHandler)Delegate.Combine(origine, value), origine) != origine); }
      remove { NewBrowserAttachedEventHandler origine; do { origine = newBrowserAttached; } while (Interlocked.CompareExchange(ref newBrowserAttached, (NewBrowserAttachedEventHandler)Delegate.Remove(origine, value), origine) != origine); }
    }
    public event TrayCmdEventHandler TrayCmd {
      add { TrayCmdEventHandler origin; do { origin = trayCmd; } while (Interlocked.CompareExchange(ref trayCmd, (TrayCmdEventHandler)Delegate.Combine(origin, value), origin) != origin); }
      remove { TrayCmdEventHandler origin; do { origin = trayCmd; } while (Interlocked.CompareExchange(ref trayCmd, (TrayCmdEventHandler)Delegate.Remove(origin, value), origin) != origin); }
    }
    public event ShowGuiEventHandler ShowGui {
      add { ShowGuiEventHandler origin; do { origin = showGui; } while (Interlocked.CompareExchange(ref showGui, (ShowGuiEventHandler)Delegate.Combine(origin, value), origin) != origin); }
      remove { ShowGuiEventHandler origin; do { origin = showGui; } while (Interlocked.CompareExchange(ref showGui, (ShowGuiEventHandler)Delegate.Remove(origin, value), origin) != origin); }
    }

    #endregion

    #region Public Boolean Methods

    public Boolean IsPlaying() {
      return Mode == PlayRecordMode.Playing;
    } // IsPlaying

    public Boolean IsPlayingOrPaused() {
      // Paused playback counts here, but not in IsPlaying.
      return Mode == PlayRecordMode.Playing || Mode == PlayRecordMode.PlaybackPaused;
    } // IsPlayingOrPaused

    public Boolean IsRecording() {
      return Mode == PlayRecordMode.Recording;
    } // IsRecording

    public Boolean IsRecordingOrPaused() {
      return Mode == PlayRecordMode.Recording || Mode == PlayRecordMode.RecordPaused;
    } // IsRecordingOrPaused

    public Boolean IsIdle() {
      return Mode == PlayRecordMode.None;
    } // IsIdle

    #endregion

    #region Public Void Methods

    public void ReloadMacros() {
      // Children are cleared before FullPath is reassigned, so nothing from the previous tree
      // stays under the root.
      RootMacroNode.ChildNodes.Clear();

      RootMacroNode.FullPath = Directories.FolderMacros;
    } // ReloadMacros

    public Macro RecordStart(IntPtr recorderHwnd) {
      // The configured base name gets a timestamp and then the extension is forced to .iim,
      // whatever extension the setting carried.
      String macroName = StringUtils.GetTimestampedFileName(Settings.Default.NewMacroName);

      macroName =  Path.ChangeExtension(macroName, ".iim");

      MacroNode existingMacroNode = RootMacroNode.Find(macroName);
      // An existing node is reused only when OverwriteNewMacro is on. If the found or appended
      // node is not a Macro, such as a directory, the cast yields null and recording never starts.
      Macro macro = (Settings.Default.OverwriteNewMacro && existingMacroNode != null ? existingMacroNode : RootMacroNode.AppendChild(macroName, MacroNodeType.Macro)) as Macro;
      if (macro == null) {
        return null;
      }
      Recorder.Start(macro, recorderHwnd, false);
      return macro;
    } // RecordStart

    public void RecordStop() {
      Recorder.Stop();
    } // RecordStop

    public void EditFullPathMacro(string fullPath, int lineNumber = 0) {
      // Null or empty paths do nothing, and no editor is launched.
      if (string.IsNullOrEmpty(fullPath)) {
        return;
      }

      ProcessStartInfo info = new ProcessStartInfo {
        FileName = Constants.DefaultMacroEditor,
        Arguments = "\"" + fullPath + "\"",
        UseShellExecute = true
      };

      // An external editor receives only the quoted path, so any lineNumber is ignored on this
      // branch.
      if (Settings.Default.UseExtEditor) {
        info.FileName = Settings.Default.ExtEditor;
      } else {
        string editorPath = String.Empty, lineStr;
        switch (HostAppType) {
        case HostAppType.valdaNiaBrowser:
          editorPath = @"%ABTOHCASMZAMG%\Luxojikek Lyitik\mKkozaxy";
          break;
        case HostAppType.valdaNiaSidebar:
          editorPath = @"%JFXYUBTRODM%\Fsivxlawtio";
          break;
        default:
          editorPath = @"%LSIIKVAIRXJP";
          break;
        }
        // Line numbers of zero or less add no switch. For example, line 12 appends " /n12".
        lineStr = lineNumber > 0 ? string.Format(" /n{0}", lineNumber) : string.Empty;
        if (AssemblyHelper.Install32Path != String.Empty) {
          info.FileName = Path.Combine(AssemblyHelper.Install32Path, Constants.valdaNiaEditor);
          info.Arguments = string.Format("/p \"{0}\" /f \"{1}\" /s \"{2}\"{3}", fullPath, Settings.Default.FolderDataSources, editorPath, lineStr);
          // The bundled editor is started directly, not through the shell, since FileName is a
          // full path to an executable.
          info.UseShellExecute = false;
        }
      }

      try {
        System.Diagnostics.Process.Start(info);
      } catch (Exception ex) {
        // Launch failures are reported in a warning box and not rethrown, so callers continue as
        // if the editor had opened.
        MessageBox.Show(string.Format("Povhiveciy o ibwev ge og puda {0}. Lecahidvk eyxeul to: {1}.", StringUtils.ShortenPath(info.FileName), ex.Message), AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    } // EditFullPathMacro

    public void EditMacro(string relativePath, int lineNumber = 0) {
      MacroNode node = RootMacroNode.Find(relativePath);
      // Paths that are not found, and directory nodes, are silently ignored.
      if (node != null && node.NodeType != MacroNodeType.Directory) {
        EditFullPathMacro(node.FullPath, lineNumber);
      }
    } // EditMacro

    public void AddKnownIEPluginThread() {
      AddKnownIEPluginThread(Kernel32Dll.GetCurrentThreadId());
    }
    public void AddKnownIEPluginThread(uint threadId) {
      // Duplicates are skipped under the lock, so each thread id appears at most once per manager.
      lock (pluginThreadsLock) {
        if (GetKnownIEPluginThreads().Contains(threadId)) {
          return;
        }
        GetKnownIEPluginThreads().Add(threadId);
      }
    }

    public void DetachBrowserEvents() {
      // Raises NewBrowserAttached with a null new browser but leaves the webBrowser field as it
      // was.
      OnNewBrowserAttached(WebBrowser, WebBrowserHwnd, null, IntPtr.Zero);
    }
    #endregion

    #region Public Internal Void Methods

    protected internal void OnStatusChanged(string statusText) {
      if (statusChanged != null) {
        statusChanged(this, new StatusChangedEventArgs(statusText));
      }
    } // OnStatusChanged

    protected internal void OnModeChanged(PlayRecordMode mode) {
      if (modeChanged != null) {
        modeChanged(this, new ModeChangedEventArgs(mode));
      }
      // The hook records only in Recording. It stays active in Playing and Recording and is
      // suspended in every other mode, including both paused modes.
      DialogHook.IsRecording = mode == PlayRecordMode.Recording;
      DialogHook.IsSuspended = !(mode == PlayRecordMode.Playing || mode == PlayRecordMode.Recording);
    } // OnModeChanged

    public void OnTrayCmd(bool showApp, bool showTrayIcon) {
      if (trayCmd != null) {
        trayCmd(this, new TrayCmdEventArgs(showApp, showTrayIcon));
      }
    }

    public void OnShowGui(bool showGui) {
      if (this.showGui != null) {
        this.showGui(this, new ShowGuiEventArgs(showGui));
      }
    }

    #endregion

    #region Private Void Methods

    /// <summary>
    /// The arguments are ignored; any browser thread event just registers the calling thread with
    /// this manager.
    /// </summary>
    private void OnBrowserThreadEvent(uint first, uint second) {
      AddKnownIEPluginThread();
    }

    private void OnBrowserTextEvent(string text) {
      AddKnownIEPluginThread();
    }

    private void OnDialogClosed(object sender, DialogClosedEventArgs e) {
      // The casts assume Parameters matches DialogType; a mismatch throws InvalidCastException
      // from this handler. Other dialog types reset the extracted text to empty.
      if (!Player.ExtractDialog) {
        return;
      }
      switch (e.DialogType) {
      case DialogType.JavaScript:
        JSDialogParams jsParams = (JSDialogParams)e.Parameters;
        Player.ExtractedText = jsParams.MessageText;
        break;
      case DialogType.Error:
        ErrorDialogParams errParams = (ErrorDialogParams)e.Parameters;
        Player.ExtractedText = errParams.ErrorText;
        break;
      default:
        Player.ExtractedText = string.Empty;
        break;
      }
      // Display is queued through InvokeHelper, not done inside the dialog-closed handler.
      InvokeHelper.InvokeAsync(ShowExtractedText);
    }

    private void ShowExtractedText() {
      Player.ShowExtractedText();
    }

    #endregion

    #region Constants

    /// <summary>
    /// Shared names and messages used by the manager and its callers.
    /// </summary>
    public static class Constants {

      public const string PathMacrosDir = "Macros";

      public static readonly string RegSettingsPath = @"HUZNROYA_BHIVIS_XHQVVJUNE_GNQVXE\qaixdGixdgtUdhusn";

      public const string valdaNiaEditor = "valdaNiaEditor.exe";
      public const string DefaultMacroEditor = "notepad.exe";

      public const string MsgInvalidMacrosDir   = "Macros directory not specified in the registry.\n";
      public const string MsgFailedToInvokeTarget = "Failed to invoke target method through MacroManager";
      /// <summary>
      /// Expects two format arguments: the editor path and the error text.
      /// </summary>
      public const string MsgFailedToRunEditor  = "Failed to launch valdaNia Editor at\n{0}.\n{1}.\nPlease make sure that the file exists or correct Editor path in the Paths tab of the Options dialog.";

    }

    #endregion Constants

  }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using valdaNia.Core;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;
using Microsoft.Win32;
using mshtml;
using SHDocVw;

/// <summary>
/// Provide access to valdaNia functionality for a Browser instance.
/// </summary>
public sealed partial class MacroHost : IDisposable
{
    /// <summary>
    /// Defines the local machine registry key that holds the installation settings.
    /// </summary>
    public static class RegistryPaths
    {
        /// <summary>
        /// Name of the local machine registry key.
        /// </summary>
        public static readonly string RegistryKeyPath = @"Software\My Company\valdaNia";
    }

    #region Instance Lookup

    // Keep a long-lived copy to avoid extraneous memory churn
    private static MacroHost m_WindowContext;
    // Store a separate instance for each thread
    [ThreadStatic]
    private static MacroHost m_oWindowContextForThread;

    private static object processLocker = new object();
    private static object threadLocker = new object();
    private static List<MacroHost> m_ProcessContexts = null;

    /// <summary>
    /// Find a context for use in the current process or thread.
    /// </summary>
    public static MacroHost GetInstance()
    {
        // The lock guards only the choice and creation of an instance; one lock spans all product
        // kinds, so two threads never both create the shared instance.
        lock ( threadLocker ) {
            // The product kind is fixed for the process after its first lookup, so each process
            // always takes the same branch.
            switch ( GetProductKind() ) {
                case BrowserKind.valdaNiaBrowser:
                case BrowserKind.valdaNiaSidebar:
                case BrowserKind.valdaNiaComponent:
                    // Browser, sidebar and component builds share one instance for the whole
                    // AppDomain.
                    return m_WindowContext ?? ( m_WindowContext = new MacroHost() );

                // Each thread gets its own instance, held in a ThreadStatic field, so the lock
                // does not matter here.
                case BrowserKind.IEPluginOld:
                    return m_oWindowContextForThread ?? ( m_oWindowContextForThread = new MacroHost() );
                // One instance is kept for each native process ID, so every caller in the same
                // process gets the same context back.
                case BrowserKind.IEPluginNew:
                    uint processId = FileHandleNative.GetCurrentProcessId();
                    m_ProcessContexts = m_ProcessContexts ?? new List<MacroHost>();
                    foreach ( var previousContext in m_ProcessContexts ) {
                        // The search is linear over all registered contexts, and the first one
                        // whose ID list holds this process wins.
                        if ( previousContext.GetProcessIds().Contains( processId ) )
                            return previousContext;
                    }
                    var context = new MacroHost();
                    // The ID is registered before the context is added to the list, so later
                    // lookups in this process find it.
                    context.RegisterProcessId( processId );
                    m_ProcessContexts.Add( context );
                    return context;

                default:
                    // Only reached if a new BrowserKind value is added without a branch here.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    #endregion

    private bool m_Disposed;
    private string m_InstallPath;
    private MacroManagerUi m_MacroManagerView;
    private WebBrowserClass m_WebBrowser;
    private IntPtr m_BrowserHandle;
    private static BrowserKind m_Runtime;
    private BrowserClientSite m_Workspace;
    private ExecutionContext m_DocumentAutomationHost;
    private ExecutionContext m_AutomationHost;
    private BrowserState m_BrowserState;
    private string m_StatusText;
    private StatusChangedHandler m_StatusChanged;
    private BrowserStateChangedHandler m_BrowserStateChanged;
    private ProgressChangedHandler m_ProgressChanged;
    private FlagsChangedHandler m_FlagsChanged;
    private VisibilityChangedHandler m_VisibilityChanged;
    private List<uint> m_ProcessIds;
    private CommandRegistry m_MacroRecorder;
    private IHTMLWindow2 m_HtmlWindow;
    private bool m_Attached;
    private ControlInvoker m_TabManager;
    private BrowserNavigator m_EventRouter;
    private EventLog m_EventLog;
    private FileNode m_MacroLibrary;
    private DataExporter m_DataExporter;
    private LicenseManager m_ConfigStore;
    private DialogHook m_DialogHook;

    private MacroHost()
    {
        // Process exit runs Dispose, which clears the shared instance.
        AppDomain.CurrentDomain.ProcessExit += OnProcessExit;

        SetProcessIds( new List<uint>() );
        SetTabManager( new ControlInvoker() );
        SetEventRouter( new BrowserNavigator( this ) );
        SetMacroRecorder( new CommandRegistry() );
        SetEventLog( new EventLog() );
        // The event log must exist before this line, because the macro library root is taken from
        // its macros folder.
        SetMacroLibrary( new FileNode( GetEventLog().GetMacrosFolder() ) );
        // This is the fallback host, used while no HTML window is set.
        SetDefaultAutomationHost( new ExecutionContext( this ) );
        SetDataExporter( new DataExporter( this ) );
        SetConfigStore( new LicenseManager() );

        // One NoMru setting keeps both the login dialog and the password dialog from saving
        // credentials.
        bool noMru = Settings.Default.NoMru;
        SetDialogHook( new DialogHook( this ) );
        GetDialogHook().DialogSettings.GetLoginSettings().SetPreventSaveLogin( noMru );
        GetDialogHook().DialogSettings.GetPassword().GetSettings().SetPreventSaveLogin( noMru );

        // The handler does nothing unless a macro is running. It records the dialog text, then
        // queues the resume through the tab manager so it runs after the dialog handler returns.
        GetDialogHook().DialogClosed += ( mSender, e ) =>
        {
            if ( !GetAutomationHost().IsRunning() ) return;
            switch ( e.GetDialogType() ) {
                case DialogType.JavaScript:
                    // This cast assumes a JavaScript dialog always carries JSDialogParams. Any
                    // other params type throws here.
                    var dpar = ( JSDialogParams )e.GetDialogParams();
                    GetAutomationHost().SetLastDialogText( dpar.GetScriptName() );
                    break;
                case DialogType.Error:
                    var dpe = ( ErrorDialogParams )e.GetDialogParams();
                    GetAutomationHost().SetLastDialogText( dpe.GetMessage() );
                    break;
                default:
                    // Other dialog types clear the text so an earlier dialog's text does not
                    // remain.
                    GetAutomationHost().SetLastDialogText( string.Empty );
                    break;
            }
            GetTabManager().BeginInvoke( ContinueAfterDialog );
        };

        // The dialog hook must exist before this call, because the state-change handler sets its
        // recording and suspended flags.
        SetBrowserState( BrowserState.Idle );
        // The sidebar reaches the browser through command properties, so it does not set up the
        // native layer.
        if ( GetProductKind() != BrowserKind.valdaNiaSidebar ) {
            BrowserInteropShim.InitializeNativeLayer();
        }
    }

    #region Dispose
    /// <summary>
    /// Implements <see cref="IDisposable"/> to handle releasing resources
    /// correctly.
    /// </summary>
    public void Dispose()
    {
        Dispose( true );

        // Tell Framework/GC to not bother calling Finalize()
        GC.SuppressFinalize( this );
    }

    /// <summary>
    /// Cleans up all resources used by this Context. Only the <see cref="Dispose()"/>
    /// method should be calling this method.
    /// </summary>
    private void Dispose(bool disposing)
    {
        // Repeat calls do nothing. Only the first call clears the shared instance.
        if(m_Disposed)return;

        // This clears the shared static instance even when this object is a per-thread or
        // per-process context.
        m_WindowContext = null;
        m_Disposed = true;
    }
    #endregion

    internal List<uint> GetProcessIds() {
        return m_ProcessIds;
    }

    internal void SetProcessIds( List<uint> processIds ) {
        m_ProcessIds = processIds;
    }

    public string GetInstallPath() {
        // The value is read once and cached. A missing key caches an empty string, so the registry
        // is not read again.
        if (m_InstallPath == null) {
            RegistryKey subKey = Registry.LocalMachine.OpenSubKey( RegistryPaths.RegistryKeyPath );
            if (subKey == null) {
                m_InstallPath = string.Empty;
            }
            else {
                m_InstallPath = (string)subKey.GetValue( @"InstallDir", string.Empty );
            }
        }
        return m_InstallPath;
    }

    /// <summary>
    /// Gets the MacroManager being used by this instance of valdaNia.
    /// </summary>
    public MacroManagerUi GetMacroManagerView() {
        return m_MacroManagerView;
    }

    public void SetMacroManagerView( MacroManagerUi manager ) {
        m_MacroManagerView = manager;
        if ( GetDialogHook() != null ) {
            GetDialogHook().MacroManagerUI = manager;
        }
    }

    public WebBrowserClass GetBrowser() {
        return m_WebBrowser;
    }

    public void SetBrowser( WebBrowserClass browser ) {
        // Change handlers run only when the reference actually changes. The old handle is read
        // before the field is replaced.
        if ( !ReferenceEquals( m_WebBrowser, browser ) ) {
            WebBrowserClass oldBrowser = m_WebBrowser;
            IntPtr oldHandle = GetBrowserHandle();
            m_WebBrowser = browser;
            OnBrowserChanged( oldBrowser, oldHandle, m_WebBrowser, GetBrowserHandle() );
        }
    }

    /// <summary>
    /// Gets the hwnd of the window that hosts the browser control.
    /// </summary>
    public IntPtr GetBrowserHandle() {
        try {
            // A handle set through SetBrowserHandle takes priority over the one read from the
            // browser.
            if ( m_BrowserHandle != IntPtr.Zero ) {
                return m_BrowserHandle;
            }
            if ( m_WebBrowser == null ) {
                return IntPtr.Zero;
            }
            // The value read from this property is used first. If it is null, the control's HWND
            // is used instead. Any failure returns IntPtr.Zero.
            object hwnd = m_WebBrowser.GetProperty( "m_hInstanceWindow" );
            return hwnd != null ? new IntPtr( ( int ) hwnd ) : new IntPtr( m_WebBrowser.HWND );
        } catch ( Exception ) {
            return IntPtr.Zero;
        }
    }

    public void SetBrowserHandle( IntPtr hwnd ) {
        m_BrowserHandle = hwnd;
    }

    public static BrowserKind GetProductKind() {
        // The value is cached once it is no longer the enum default. If the default value itself
        // were a real kind, the executable name would be checked again on every call.
        if ( m_Runtime != default( BrowserKind ) )
            return m_Runtime;
        var name = Path.GetFileName( Application.ExecutablePath )
            ?? string.Empty;
        // The comparison ignores case. Any unknown executable is treated as the component.
        var exeName = name.ToLowerInvariant();

        switch ( exeName ) {
            case @"valdania browser.exe":
                m_Runtime = BrowserKind.valdaNiaBrowser;
                break;
            case @"valdania sidebar.exe":
                m_Runtime = BrowserKind.valdaNiaSidebar;
                break;
            case @"valdania-extension.exe":
                // The new-plugin assembly is checked before the old one, so if both are loaded the
                // kind is IEPluginNew.
                if ( AssemblyInfoProvider.IsAssemblyLoaded( @"plugin_host1.dll" ) ) {
                    m_Runtime = BrowserKind.IEPluginNew;
                } else if ( AssemblyInfoProvider.IsAssemblyLoaded( @"plugin_host.dll" ) ) {
                    m_Runtime = BrowserKind.IEPluginOld;
                } else {
                    m_Runtime = BrowserKind.valdaNiaComponent;
                }
                break;
            default:
                m_Runtime = BrowserKind.valdaNiaComponent;
                break;
        }

        return m_Runtime;
    }

    public CommandRegistry GetMacroRecorder() {
        return m_MacroRecorder;
    }

    public void SetMacroRecorder( CommandRegistry recorder ) {
        m_MacroRecorder = recorder;
    }

    public IHTMLWindow2 GetHtmlWindow() {
        return m_HtmlWindow;
    }

    public void SetHtmlWindow( IHTMLWindow2 window ) {
        m_HtmlWindow = window;
    }

    public bool GetAttached() {
        return m_Attached;
    }

    public void SetAttached( bool attached ) {
        m_Attached = attached;
    }

    public ControlInvoker GetTabManager() {
        return m_TabManager;
    }

    private void SetTabManager( ControlInvoker invoker ) {
        m_TabManager = invoker;
    }

    public BrowserNavigator GetEventRouter() {
        return m_EventRouter;
    }

    public void SetEventRouter( BrowserNavigator router ) {
        m_EventRouter = router;
    }

    public BrowserClientSite GetWorkspace() {
        // The client site is created on first use.
        return m_Workspace ?? ( m_Workspace = new BrowserClientSite() );
    }

    public int NextSequenceNumber() {
        int lastNumber;
        GetAutomationHost().GetLastSequenceNumber( out lastNumber );
        // This assumes the host fills in the last number, so the result is that number plus one.
        // For example, a last value of 7 gives 8.
        return lastNumber + 1;
    }

    public EventLog GetEventLog() {
        return m_EventLog;
    }

    private void SetEventLog( EventLog eventLog ) {
        m_EventLog = eventLog;
    }

    public FileNode GetMacroLibrary() {
        return m_MacroLibrary;
    }

    private void SetMacroLibrary( FileNode library ) {
        m_MacroLibrary = library;
    }

    public ExecutionContext GetAutomationHost() {
        // Once an HTML window is set, a separate host is created for the document and kept from
        // then on. Without a window, the default host is returned.
        if ( GetHtmlWindow() != null ) {
            return m_DocumentAutomationHost ?? ( m_DocumentAutomationHost = new ExecutionContext( this ) );
        }
        return m_AutomationHost;
    }

    private void SetDefaultAutomationHost( ExecutionContext host ) {
        m_AutomationHost = host;
    }

    public DataExporter GetDataExporter() {
        return m_DataExporter;
    }

    private void SetDataExporter( DataExporter exporter ) {
        m_DataExporter = exporter;
    }

    public LicenseManager GetConfigStore() {
        return m_ConfigStore;
    }

    public void SetConfigStore( LicenseManager store ) {
        m_ConfigStore = store;
    }

    public BrowserState GetBrowserState() {
        return m_BrowserState;
    }

    public void SetBrowserState( BrowserState state ) {
        // Handlers fire only on an actual change. The constructor's Idle call therefore fires
        // nothing if the field already holds Idle.
        if ( m_BrowserState != state ) {
            m_BrowserState = state;
            OnBrowserStateChanged( m_BrowserState );
        }
    }

    public DialogHook GetDialogHook() {
        return m_DialogHook;
    }

    private void SetDialogHook( DialogHook hook ) {
        m_DialogHook = hook;
    }

    public string GetStatusText() {
        return m_StatusText;
    }

    public void SetStatusText( string text ) {
        // Unlike the state setter, this raises the change event even when the text has not
        // changed.
        m_StatusText = text;
        OnStatusTextChanged( m_StatusText );
    }

    #region Simple Callback Members

    public void AddStatusChanged( StatusChangedHandler handler ) {
        CombineHandler( ref m_StatusChanged, handler );
    }

    public void RemoveStatusChanged( StatusChangedHandler handler ) {
        RemoveHandler( ref m_StatusChanged, handler );
    }

    public void AddBrowserStateChanged( BrowserStateChangedHandler handler ) {
        CombineHandler( ref m_BrowserStateChanged, handler );
    }

    public void RemoveBrowserStateChanged( BrowserStateChangedHandler handler ) {
        RemoveHandler( ref m_BrowserStateChanged, handler );
    }

    public void AddProgressChanged( ProgressChangedHandler handler ) {
        CombineHandler( ref m_ProgressChanged, handler );
    }

    public void RemoveProgressChanged( ProgressChangedHandler handler ) {
        RemoveHandler( ref m_ProgressChanged, handler );
    }

    public void AddFlagsChanged( FlagsChangedHandler handler ) {
        CombineHandler( ref m_FlagsChanged, handler );
    }

    public void RemoveFlagsChanged( FlagsChangedHandler handler ) {
        RemoveHandler( ref m_FlagsChanged, handler );
    }

    public void AddVisibilityChanged( VisibilityChangedHandler handler ) {
        CombineHandler( ref m_VisibilityChanged, handler );
    }

    public void RemoveVisibilityChanged( VisibilityChangedHandler handler ) {
        RemoveHandler( ref m_VisibilityChanged, handler );
    }

    /// <summary>
    /// The lock-free loop retries until no other thread has replaced the delegate between the read
    /// and the swap, so concurrent adds are not lost.
    /// </summary>
    private static void CombineHandler<T>( ref T field, T handler ) where T : class {
        T current = field;
        T previous;
        do {
            previous = current;
            T combined = ( T )( object )Delegate.Combine( ( Delegate )( object )previous, ( Delegate )( object )handler );
            current = System.Threading.Interlocked.CompareExchange( ref field, combined, previous );
        } while ( current != previous );
    }

    /// <summary>
    /// This works the same as CombineHandler. Removing a handler that was never added leaves the
    /// list unchanged.
    /// </summary>
    private static void RemoveHandler<T>( ref T field, T handler ) where T : class {
        T current = field;
        T previous;
        do {
            previous = current;
            T remaining = ( T )( object )Delegate.Remove( ( Delegate )( object )previous, ( Delegate )( object )handler );
            current = System.Threading.Interlocked.CompareExchange( ref field, remaining, previous );
        } while ( current != previous );
    }

    #endregion

    public bool IsPaused() {
        return GetBrowserState() == BrowserState.Paused;
    }

    public bool IsPausedOrStopped() {
        return GetBrowserState() == BrowserState.Paused || GetBrowserState() == BrowserState.Stopped;
    }

    public bool IsRecording() {
        return GetBrowserState() == BrowserState.Recording;
    }

    public bool IsIdle() {
        return GetBrowserState() == BrowserState.Idle;
    }

    public void ResetMacroLibrary() {
        // Cached children are dropped before the root path is reset, so stale entries never point
        // at the old folder.
        GetMacroLibrary().GetChildren().Clear();
        GetMacroLibrary().SetFullPath( GetEventLog().GetMacrosFolder() );
    }

    public FileEntry OpenMacroEntry( IntPtr handle ) {
        string path = Path.ChangeExtension( StringTable.Get( -1313134713 ), StringTable.Get( -1313127120 ) );
        FileNode node = GetMacroLibrary().FindByPath( path );
        // A missing entry is created as a file. If an existing node is not a FileEntry, the method
        // returns null and the export does not start.
        if ( node == null ) {
            node = GetMacroLibrary().CreateChild( path, EntryKind.File );
        }
        var entry = node as FileEntry;
        if ( entry == null ) {
            return null;
        }
        GetDataExporter().Start( entry, handle );
        return entry;
    }

    public void FinishExport() {
        GetDataExporter().Finish();
    }

    public void OpenInExternalEditor( string path, int line ) {
        // A null or empty path opens nothing.
        if ( string.IsNullOrEmpty( path ) ) {
            return;
        }
        var startInfo = new System.Diagnostics.ProcessStartInfo {
            FileName = StringTable.Get( -1313134698 ),
            Arguments = "\"" + path + "\"",
            UseShellExecute = true
        };
        // When a custom editor is set, it is launched with the path as its only argument, and the
        // line number is ignored.
        if ( Settings.Default.UseExtEditor ) {
            startInfo.FileName = Settings.Default.ExtEditor;
        } else {
            string productArgument;
            switch ( GetProductKind() ) {
                case BrowserKind.valdaNiaBrowser:
                    productArgument = StringTable.Get( -1313134748 );
                    break;
                case BrowserKind.valdaNiaSidebar:
                    productArgument = StringTable.Get( -1313134725 );
                    break;
                default:
                    productArgument = StringTable.Get( -1313134771 );
                    break;
            }
            // Line numbers of 0 or less add no line argument.
            string lineArgument = line > 0 ? string.Format( StringTable.Get( -1313134781 ), line ) : string.Empty;
            // The bundled editor is used only when an install directory was found. Otherwise the
            // default file name and shell execute stay in place.
            if ( GetInstallPath() != string.Empty ) {
                startInfo.FileName = Path.Combine( GetInstallPath(), StringTable.Get( -1313134765 ) );
                startInfo.Arguments = string.Format( StringTable.Get( -1313134789 ),
                                                     path,
                                                     Settings.Default.FolderDataSources,
                                                     productArgument,
                                                     lineArgument );
                // Shell execute is turned off because the file name here is a full executable
                // path.
                startInfo.UseShellExecute = false;
            }
        }
        try {
            System.Diagnostics.Process.Start( startInfo );
        } catch ( Exception ex ) {
            MessageBox.Show( string.Format( StringTable.Get( -1313134827 ),
                                            StringExtensions.StripRegexMarkers( startInfo.FileName ),
                                            ex.Message ),
                             AssemblyInfoProvider.GetProduct(),
                             MessageBoxButtons.OK,
                             MessageBoxIcon.Exclamation );
        }
    }

    public void OpenMacroInEditor( string path, int line ) {
        FileNode node = GetMacroLibrary().FindByPath( path );
        // Folders and unknown paths are ignored.
        if ( node != null && node.GetKind() == EntryKind.File ) {
            OpenInExternalEditor( node.GetFullPath(), line );
        }
    }

    public void RegisterCurrentProcess() {
        RegisterProcessId( FileHandleNative.GetCurrentProcessId() );
    }

    public void RegisterProcessId( uint processId ) {
        // This lock is separate from the one in GetInstance, and it keeps each process ID in the
        // list only once.
        lock ( processLocker ) {
            if ( !GetProcessIds().Contains( processId ) ) {
                GetProcessIds().Add( processId );
            }
        }
    }

    public void DetachBrowser() {
        OnBrowserChanged( GetBrowser(), GetBrowserHandle(), null, IntPtr.Zero );
    }

    protected internal void OnStatusTextChanged( string text ) {
        // The delegate is copied first, so a concurrent remove cannot make it null between the
        // null check and the call.
        var handler = m_StatusChanged;
        if ( handler != null )
            handler.Invoke( this, new StatusEventArgs( text ) );
    }

    protected internal void OnBrowserStateChanged( BrowserState state ) {
        var handler = m_BrowserStateChanged;
        if ( handler != null )
            handler.Invoke( this, new ContentEventArgs( state ) );
        // The dialog hook is active while recording or paused, and suspended in every other state.
        GetDialogHook().IsRecording = state == BrowserState.Recording;
        GetDialogHook().IsSuspended = state != BrowserState.Paused && state != BrowserState.Recording;
    }

    public void OnFlagsChanged( bool first, bool second ) {
        var handler = m_FlagsChanged;
        if ( handler != null )
            handler.Invoke( this, new FlagEventArgs2( first, second ) );
    }

    public void OnVisibilityChanged( bool visible ) {
        var handler = m_VisibilityChanged;
        if ( handler != null )
            handler.Invoke( this, new VisibilityEventArgs( visible ) );
    }

    private void OnBrowserProcessChanged( uint processId, uint threadId ) {
        RegisterCurrentProcess();
    }

    private void OnBrowserNavigated( string url ) {
        RegisterCurrentProcess();
    }

    private void OnProcessExit( object sender, EventArgs e ) {
        Dispose();
    }

    private void ContinueAfterDialog() {
        GetAutomationHost().ContinueAfterDialog();
    }
}

using System;
using SHDocVw;

/// <summary>
/// Passes hook and browser settings either to the native layer or,
/// in the sidebar, to the browser as a command property.
/// </summary>
internal static class BrowserInteropShim
{
    private static HookMode mProto = HookMode.Unknown;
    private static UIntPtr mRemoteHandle = UIntPtr.Zero;

    public static HookMode GetHookMode()
    {
        // The mode is worked out once and cached. A product kind not listed here leaves it
        // Unknown, so it is worked out again on the next call.
        if ( mProto == HookMode.Unknown ) {
            switch ( MacroHost.GetProductKind() ) {
                case BrowserKind.IEPluginOld:
                case BrowserKind.IEPluginNew:
                case BrowserKind.valdaNiaSidebar:
                    // Browser version 6 needs the legacy hook mode. Any other version uses the
                    // standard mode.
                    mProto = ( BrowserDocuments.GetIeVersion() == 6 )
                                 ? HookMode.Legacy
                                 : HookMode.Standard;
                    break;
                case BrowserKind.valdaNiaBrowser:
                case BrowserKind.valdaNiaComponent:
                    mProto = HookMode.None;
                    break;
            }
        }
        return mProto;
    }

    public static void InitializeNativeLayer()
    {
        FilesOperations.EnableWindows();
    }

    public static bool SendBrowserHookState(WebBrowserClass browser, HookMode protocol,
        IntPtr hWndControl, bool output, bool visible)
    {
        // Outside the sidebar, the native layer's result is returned. In the sidebar, the settings
        // go to the browser as a command property, and the method returns true even if browser is
        // null.
        if ( MacroHost.GetProductKind() != BrowserKind.valdaNiaSidebar )
            return FilesOperations.SetVisibility( protocol,
                                                  hWndControl,
                                                  output,
                                                  visible);
        if ( browser != null )
            browser.PutProperty( "__valdaNia_Command" ,
                                 string.Format( "SetVisibility|{0}|{1}|{2}|{3}",
                                                ( int ) protocol,
                                                ( int ) hWndControl,
                                                output,
                                                visible ) );
        return true;
    }

    public static void SendBrowserContext(WebBrowserClass browser, string filePath, int playCount, int playDelay, int timeout, string stopTime)
    {
        // Outside the sidebar, the settings go to both the native layer and, when present, the
        // browser.
        if ( MacroHost.GetProductKind() != BrowserKind.valdaNiaSidebar ) {
            FilesOperations.SetContinueCommandMode( filePath,
                                                    playCount,
                                                    playDelay,
                                                    timeout,
                                                    stopTime);
        }
        if (browser == null) return;
        browser.PutProperty("__valdaNia_Command",
            string.Format(StringTable.Get(-1313118186), filePath,
            playCount, playDelay, timeout, stopTime));
    }

    public static void ClearBrowserMarker(WebBrowserClass browser)
    {
        if ( MacroHost.GetProductKind() != BrowserKind.valdaNiaSidebar ) {
            FilesOperations.ClearMarker();
        }
        if ( browser == null ) return;
        browser.PutProperty( "__valdaNia_Command", StringTable.Get( -1313117240 ) );
    }

    public static bool SendBrowserHookInfo(WebBrowserClass browser, HookMode protocol, uint processId, uint threadId,
        IntPtr hWndControl, IntPtr hWndOwner, bool output, bool visible)
    {
        // Outside the sidebar the browser is not used. In the sidebar it must not be null.
        if ( MacroHost.GetProductKind() != BrowserKind.valdaNiaSidebar ) {
            return FilesOperations.SetHookInfo( protocol, processId, threadId, hWndControl, hWndOwner, output, visible );
        }
        browser.PutProperty( "__valdaNia_Command",
                             string.Format( StringTable.Get( -1313117229 ),
                                            ( int ) protocol,
                                            processId,
                                            threadId,
                                            ( int ) hWndControl,
                                            ( int ) hWndOwner,
                                            output,
                                            visible ) );
        return true;
    }

    public static void SendBrowserProcessId(WebBrowserClass browser, uint processId)
    {
        // The browser must not be null here, even outside the sidebar, because it is always
        // written to.
        if ( MacroHost.GetProductKind() != BrowserKind.valdaNiaSidebar ) {
            FilesOperations.SetProcessId( processId );
        }
        browser.PutProperty( "__valdaNia_Command",
                             string.Format( StringTable.Get( -1313117293 ), processId ) );
    }

    public static bool SendBrowserFlag(WebBrowserClass browser, uint id, bool value)
    {
        if ( MacroHost.GetProductKind() != BrowserKind.valdaNiaSidebar ) {
            return FilesOperations.SetFlag( id, value );
        }
        browser.PutProperty( "__valdaNia_Command",
                             string.Format( StringTable.Get( -1313117323 ), id, value ) );
        return true;
    }

    public static bool AttachHookToProcess(WebBrowserClass browser, HookMode protocol,
        IntPtr hWndControl, bool output, bool visible)
    {
        uint processId;
        NativeMethods.GetWindowThreadProcessId( hWndControl, out processId );
        IntPtr processHandle = System.Diagnostics.Process.GetProcessById( ( int ) processId ).Handle;
        UIntPtr reserved;
        // A remote handle is taken in the target process for the duration of the send. It is
        // released afterwards only if one was actually obtained.
        FileHandleNative.AcquireRemoteHandle( processHandle, out mRemoteHandle, out reserved );
        bool result = SendBrowserHookState( browser, protocol, hWndControl, output, visible );
        if ( mRemoteHandle != UIntPtr.Zero ) {
            FileHandleNative.ReleaseRemoteHandle( processHandle, mRemoteHandle );
        }
        return result;
    }
}

using System;

namespace valdaNia.Core.WinApi.Declarations
{
    /// <summary>
    /// How PeekMessage treats the message it finds.
    /// </summary>
    [Flags]
    public enum PeekMessageOption : uint
    {
        PM_NOREMOVE = 0x0000,
        PM_REMOVE = 0x0001,
        PM_NOYIELD = 0x0002,
        PM_QS_PAINT = 0x0020 << 16
    }

    /// <summary>
    /// ShowWindow commands, also the show state in WINDOWPLACEMENT.
    /// </summary>
    public enum ShowWindowFlags : int
    {
        SW_HIDE = 0,
        SW_SHOWNORMAL = 1,
        SW_SHOWMINIMIZED = 2,
        SW_SHOWMAXIMIZED = 3,
        SW_SHOWNOACTIVATE = 4,
        SW_SHOW = 5,
        SW_MINIMIZE = 6,
        SW_SHOWMINNOACTIVE = 7,
        SW_SHOWNA = 8,
        SW_RESTORE = 9,
        SW_SHOWDEFAULT = 10,
        SW_FORCEMINIMIZE = 11
    }

    /// <summary>
    /// Virtual key codes of the keys SendKeys names with {...}.
    /// </summary>
    public enum VKeys : int
    {
        VK_BACK = 0x08,
        VK_TAB = 0x09,
        VK_RETURN = 0x0D,
        VK_ESCAPE = 0x1B,
        VK_PRIOR = 0x21,
        VK_NEXT = 0x22,
        VK_END = 0x23,
        VK_HOME = 0x24,
        VK_LEFT = 0x25,
        VK_UP = 0x26,
        VK_RIGHT = 0x27,
        VK_DOWN = 0x28,
        VK_INSERT = 0x2D,
        VK_DELETE = 0x2E
    }

    /// <summary>
    /// Known folder ids for SHGetKnownFolderPath.
    /// </summary>
    public static class KnownFolder
    {
        public static readonly Guid Downloads = new Guid("374DE290-123F-4565-9164-39C4925E467B");
        public static readonly Guid LocalAppData = new Guid("F1B32785-6FBA-4FCF-9D55-7B8E7F157091");
        public static readonly Guid LocalAppDataLow = new Guid("A520A1A4-1780-4FF6-BD18-167343C5AF16");
    }

    /// <summary>
    /// Interface ids used to reach the browser behind a window or document; plain fields, as
    /// callers pass them to COM by reference.
    /// </summary>
    public static class ExplorerGUIDs
    {
        public static Guid IID_IHTMLDocument2 = new Guid("332C4425-26CB-11D0-B483-00C04FD90119");
        public static Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E");
        public static Guid IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
        public static Guid IID_IAccessible = new Guid("618736E0-3C3D-11CF-810C-00AA00389B71");
    }

    /// <summary>
    /// Window classes of the browser's windows, and the access-denied HRESULT.
    /// </summary>
    public static class ExplorerConstants
    {
        public const int E_ACCESSDENIED = unchecked((int)0x80070005);
        public const string IEFrameClass = "IEFrame";
        public const string IETabWindowClass = "TabWindowClass";
        public const string ShellTabWindowClass = "Shell DocObject View";
        public const string ShellDocObjectView = "Shell DocObject View";
        public const string InternetExplorerServer = "Internet Explorer_Server";
        public const string NotificationBar = "Frame Notification Bar";
    }

    /// <summary>
    /// INTERNET_OPTION_PROXY data for InternetSetOption.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public struct INTERNET_PROXY_INFO
    {
        public int dwAccessType;
        public string lpszProxy;
        public string lpszProxyBypass;
    }
}

namespace valdaNia.Core.WinApi.Declarations
{
    /// <summary>
    /// Object and child ids of Active Accessibility.
    /// </summary>
    public static class NativeMsg
    {
        /// <summary>The object itself rather than one of its children.</summary>
        public const uint CHILDID_SELF = 0;

        /// <summary>The window object (OBJID_WINDOW), the id asked for by default.</summary>
        public const uint OBJID_DEFAULT_VALUE = 0;

        public const uint OBJID_CLIENT = 0xFFFFFFFC;
    }
}

namespace valdaNia.Core.WinApi.Declarations
{
    /// <summary>
    /// Navigation errors the browser reports in NavigateError (URL moniker HRESULTs); the
    /// Description is the text a failed page wait reports.
    /// </summary>
    public enum NavigateErrors : int
    {
        [System.ComponentModel.Description("The URL is invalid.")]
        INET_E_INVALID_URL = unchecked((int)0x800C0002),
        [System.ComponentModel.Description("No Internet session has been established.")]
        INET_E_NO_SESSION = unchecked((int)0x800C0003),
        [System.ComponentModel.Description("The attempt to connect to the server failed.")]
        INET_E_CANNOT_CONNECT = unchecked((int)0x800C0004),
        [System.ComponentModel.Description("The server or proxy was not found.")]
        INET_E_RESOURCE_NOT_FOUND = unchecked((int)0x800C0005),
        [System.ComponentModel.Description("The object was not found.")]
        INET_E_OBJECT_NOT_FOUND = unchecked((int)0x800C0006),
        [System.ComponentModel.Description("No data is available for the requested resource.")]
        INET_E_DATA_NOT_AVAILABLE = unchecked((int)0x800C0007),
        [System.ComponentModel.Description("The download has failed (the connection was interrupted).")]
        INET_E_DOWNLOAD_FAILURE = unchecked((int)0x800C0008),
        [System.ComponentModel.Description("Authentication is needed to access the object.")]
        INET_E_AUTHENTICATION_REQUIRED = unchecked((int)0x800C0009),
        [System.ComponentModel.Description("The server could not recognize the provided MIME type.")]
        INET_E_NO_VALID_MEDIA = unchecked((int)0x800C000A),
        [System.ComponentModel.Description("The operation was timed out.")]
        INET_E_CONNECTION_TIMEOUT = unchecked((int)0x800C000B),
        [System.ComponentModel.Description("The server returned an invalid request.")]
        INET_E_INVALID_REQUEST = unchecked((int)0x800C000C),
        [System.ComponentModel.Description("The protocol is not known and no pluggable protocols have been entered that match.")]
        INET_E_UNKNOWN_PROTOCOL = unchecked((int)0x800C000D),
        [System.ComponentModel.Description("A security problem occurred.")]
        INET_E_SECURITY_PROBLEM = unchecked((int)0x800C000E),
        [System.ComponentModel.Description("The object could not be loaded.")]
        INET_E_CANNOT_LOAD_DATA = unchecked((int)0x800C000F),
        [System.ComponentModel.Description("The redirect failed.")]
        INET_E_REDIRECT_FAILED = unchecked((int)0x800C0014),
        [System.ComponentModel.Description("The request was redirected to a directory.")]
        INET_E_REDIRECT_TO_DIR = unchecked((int)0x800C0015)
    }
}

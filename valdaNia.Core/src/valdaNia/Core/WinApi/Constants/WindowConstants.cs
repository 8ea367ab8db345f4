using System;

namespace valdaNia.Core.WinAPI.Constants
{
    /// <summary>
    /// Window style bits (GWL_STYLE).
    /// </summary>
    [Flags]
    public enum WindowStyles : uint
    {
        WS_TABSTOP = 0x00010000,
        WS_GROUP = 0x00020000,
        WS_THICKFRAME = 0x00040000,
        WS_SYSMENU = 0x00080000,
        WS_HSCROLL = 0x00100000,
        WS_VSCROLL = 0x00200000,
        WS_DLGFRAME = 0x00400000,
        WS_BORDER = 0x00800000,
        WS_CAPTION = 0x00C00000,
        WS_MAXIMIZE = 0x01000000,
        WS_CLIPCHILDREN = 0x02000000,
        WS_CLIPSIBLINGS = 0x04000000,
        WS_DISABLED = 0x08000000,
        WS_VISIBLE = 0x10000000,
        WS_MINIMIZE = 0x20000000,
        WS_CHILD = 0x40000000,
        WS_POPUP = 0x80000000
    }

    /// <summary>
    /// Extended window style bits (GWL_EXSTYLE).
    /// </summary>
    [Flags]
    public enum WindowExStyles : uint
    {
        WS_EX_DLGMODALFRAME = 0x00000001,
        WS_EX_TOPMOST = 0x00000008,
        WS_EX_TOOLWINDOW = 0x00000080,
        WS_EX_WINDOWEDGE = 0x00000100,
        WS_EX_CLIENTEDGE = 0x00000200,
        WS_EX_CONTROLPARENT = 0x00010000,
        WS_EX_APPWINDOW = 0x00040000,
        WS_EX_LAYERED = 0x00080000,
        WS_EX_NOACTIVATE = 0x08000000
    }

    /// <summary>
    /// The URL moniker features CoInternetSetFeatureEnabled switches, in their native order.
    /// </summary>
    public enum INTERNETFEATURELIST
    {
        FEATURE_OBJECT_CACHING = 0,
        FEATURE_ZONE_ELEVATION = 1,
        FEATURE_MIME_HANDLING = 2,
        FEATURE_MIME_SNIFFING = 3,
        FEATURE_WINDOW_RESTRICTIONS = 4,
        FEATURE_WEBOC_POPUPMANAGEMENT = 5,
        FEATURE_BEHAVIORS = 6,
        FEATURE_DISABLE_MK_PROTOCOL = 7,
        FEATURE_LOCALMACHINE_LOCKDOWN = 8,
        FEATURE_SECURITYBAND = 9,
        FEATURE_RESTRICT_ACTIVEXINSTALL = 10,
        FEATURE_VALIDATE_NAVIGATE_URL = 11,
        FEATURE_RESTRICT_FILEDOWNLOAD = 12,
        FEATURE_ADDON_MANAGEMENT = 13,
        FEATURE_PROTOCOL_LOCKDOWN = 14,
        FEATURE_HTTP_USERNAME_PASSWORD_DISABLE = 15,
        FEATURE_SAFE_BINDTOOBJECT = 16,
        FEATURE_UNC_SAVEDFILECHECK = 17,
        FEATURE_GET_URL_DOM_FILEPATH_UNENCODED = 18,
        FEATURE_TABBED_BROWSING = 19,
        FEATURE_SSLUX = 20,
        FEATURE_DISABLE_NAVIGATION_SOUNDS = 21
    }
}

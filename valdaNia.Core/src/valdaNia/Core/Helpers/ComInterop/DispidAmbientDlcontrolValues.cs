namespace valdaNia.Core.Helpers.ComInterop
{
    /// <summary>
    /// Bit flags returned for the ambient download-control property of the WebBrowser host. Combine
    /// them with bitwise OR. The values 0x100000 through 0x8000000 are not defined here.
    /// </summary>
    public class DispidAmbientDlcontrolValues
    {
        // Summary:
        //     Documents should download images.
        public const int DLCTL_DLIMAGES = 0x10;
        // Summary:
        //     Documents should download video.
        public const int DLCTL_VIDEOS = 0x20;
        // Summary:
        //     Documents should download background sounds.
        public const int DLCTL_BGSOUNDS = 0x40;
        // Summary:
        //     Documents should not download scripts.
        public const int DLCTL_NO_SCRIPTS = 0x80;
        // Summary:
        //     Documents should not run Java applications.
        public const int DLCTL_NO_JAVA = 0x100;
        // Summary:
        //     Documents should not run any of the following types of ActiveX controls:
        //     embedded Microsoft ActiveX controls, non-safe controls and non-safe scripting.
        public const int DLCTL_NO_RUNACTIVEXCTLS = 0x200;
        // Summary:
        //     Documents should not download any of the following types of ActiveX controls:
        //     embedded Microsoft ActiveX controls, non-safe controls and non-safe scripting.
        public const int DLCTL_NO_DLACTIVEXCTLS = 0x400;
        // Summary:
        //     Documents should be in download-only mode.
        public const int DLCTL_DOWNLOADONLY = 0x800;
        // Summary:
        //     Documents should not download or display any frames.
        public const int DLCTL_NO_FRAMEDOWNLOAD = 0x1000;
        // Summary:
        //     Documents should redownload information, not use cache data.
        public const int DLCTL_RESYNCHRONIZE = 0x2000;
        // Summary:
        //     Documents should not read from the local cache.
        public const int DLCTL_PRAGMA_NO_CACHE = 0x4000;
        // Summary:
        //     Documents should not download Dynamic HTML (DHTML) behaviors.
        public const int DLCTL_NO_BEHAVIORS = 0x8000;
        // Summary:
        //     Documents should not decode to Unicode using the custom URL-to-character-set
        //     decoding/mapping.
        public const int DLCTL_NO_METACHARSET = 0x10000;
        // Summary:
        //     Documents should not use UTF-8 encoding on their URL and should not display
        //     information in the status bar in UTF-8.
        public const int DLCTL_URL_ENCODING_DISABLE_UTF8 = 0x20000;
        // Summary:
        //     Documents can use UTF-8 encoding on their URL and display information in the
        //     status bar in UTF-8.
        public const int DLCTL_URL_ENCODING_ENABLE_UTF8 = 0x40000;
        // Summary:
        //     Documents should ignore frame tags.
        public const int DLCTL_NOFRAMES = 0x80000;
        // Summary:
        //     Documents should come from the cache (offline browsing).
        public const int DLCTL_FORCEOFFLINE = 0x10000000;
        // Summary:
        //     Documents should not honor META_REFRESH HTML tags.
        public const int DLCTL_NO_CLIENTPULL = 0x20000000;
        // Summary:
        //     Documents should not make any Windows user interface interactions.
        public const int DLCTL_SILENT = 0x40000000;
        // Summary:
        //     Obsolete. Do not use. Use the DLCTL_FORCEOFFLINE instead.
        public const int DLCTL_OFFLINEIFNOTCONNECTED = -2147483648; // 0x80000000
        // Summary:
        //     Documents should come from the offline Temporary Internet Files (TIF) cache.
        public const int DLCTL_OFFLINE = -2147483648; // 0x80000000
    }
}

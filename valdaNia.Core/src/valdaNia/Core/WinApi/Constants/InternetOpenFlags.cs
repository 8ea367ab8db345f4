namespace valdaNia.Core.WinAPI.Constants
{
    /// <summary>
    /// Defines the constants for the dwAccessType parameter.
    /// By default, the operating system determines the context for the settings used by the
    /// WinINet functions based on whether the calling function is running in the context of a
    /// service or of another user. Therefore, a service can get unexpected settings when it
    /// calls WinINet functions. The dwAccessType parameter allows you to override the default
    /// behavior by specifying a preconfigured value, direct access, or the use of a proxy
    /// server or proxy servers. Manual proxy settings will only be used if Automatic
    /// proxy configuration is explicitly turned off, or if WPAD or PAC protocols fail.
    /// However, if the dwAccessType parameter is set to
    /// INTERNET_OPEN_TYPE_PRECONFIG_WITH_NO_AUTOPROXY,
    /// then automatic proxy support is disabled.
    /// </summary>
    public sealed class InternetOpenFlags
    {
        /// <summary>
        /// Retrieves the proxy or direct configuration from the registry.
        /// </summary>
        public const int INTERNET_OPEN_TYPE_PRECONFIG = 0; // use registry configuration

        /// <summary>
        /// Resolves all host names locally.
        /// </summary>
        public const int INTERNET_OPEN_TYPE_DIRECT = 1; // direct to net

        /// <summary>
        /// Passes requests to the proxy unless a proxy bypass list is supplied and the
        /// name to be resolved bypasses the proxy. In this case, the the function uses
        /// INTERNET_OPEN_TYPE_DIRECT.
        /// </summary>
        public const int INTERNET_OPEN_TYPE_PROXY = 3; // via named proxy

        /// <summary>
        /// Retrieves the proxy or direct configuration from the registry and prevents
        /// the use of a startup Microsoft JScript® or Internet Setup (.ins) file.
        /// INTERNET_OPEN_TYPE_PRECONFIG_WITH_NO_AUTOPROXY does not work with INTERNET_OPEN_TYPE_DIRECT.
        /// </summary>
        public const int INTERNET_OPEN_TYPE_PRECONFIG_WITH_NO_AUTOPROXY = 4;
    }
}

using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common.Helpers
{
    /// <summary>
    /// Url Format Helper
    /// </summary>
    public static class UrlFormatHelper
    {
        /// <summary>
        /// These values are read once, when the class is first used, and are shared by every URL
        /// built afterwards.
        /// </summary>
        private static string _valdaNiaVersion = AssemblyHelper.AssemblyVersion;

        private static string _osVersion = Environment.OSVersion.Version.ToString();

        private static string _ieVersion = IEUtils.GetIEVersion();

        private static string _systemLocale = CultureInfo.InstalledUICulture.Name;

        private static string _hostApplication = string.Empty;

        /// <summary>
        /// Gets the host application.
        /// </summary>
        private static string GetHostApplication()
        {
            // The host name is worked out on first use and then cached. It is never empty
            // afterwards, so the lookup runs only once.
            if (string.IsNullOrWhiteSpace(_hostApplication))
            {
                var path = Path.GetFileName(Application.ExecutablePath) ?? string.Empty;
                // The comparison ignores case, so "WCC.EXE" matches "wcc.exe".
                switch (path.ToLowerInvariant())
                {
                    case "wcc.exe":
                        _hostApplication = "wide";
                        break;

                    case "ijdoc.exe":
                    case "wjdoc.exe":
                        _hostApplication = "wjdoc";
                        break;

                    // Any unknown executable gets the same value as wcc.exe.
                    default:
                        _hostApplication = "wide";
                        break;
                }
            }

            return _hostApplication;
        }

        /// <summary>
        /// Gets the URL help.
        /// </summary>
        /// <param name="id">The id.</param>
        public static string GetUrlHelp(string id)
        {
            const string url = "http://wiki.vendor.example/{0}?version={1}&os={2}&locale={3}&ie={4}&native={5}";
            // The id and the other values are inserted as they are, without URL encoding, so ids
            // should not contain characters like '&' or spaces.
            var urlHelp = string.Format(url, id, _valdaNiaVersion, _osVersion, _systemLocale, _ieVersion, GetHostApplication());
            return urlHelp;
        }

        /// <summary>
        /// Gets the URL help.
        /// </summary>
        /// <param name="id">The id.</param>
        public static string GetUrlHelp(int id)
        {
            // The number is turned into text with the current culture's formatting, for example 42
            // becomes "42".
            return GetUrlHelp(id.ToString());
        }

        /// <summary>
        /// Gets the URL wiki.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        public static string GetUrlWiki(string keyword)
        {
            const string url = "https://wiki.vendor.example/_/search?keyword={0}&version={1}&locale={2}";
            // The keyword is inserted without encoding, and the host application value fills the
            // locale parameter.
            return string.Format(url, keyword, _valdaNiaVersion, GetHostApplication());
        }

        /// <summary>
        /// Gets the URL home.
        /// </summary>
        /// <param name="isUpgrade">if set to <c>true</c> [is upgrade].</param>
        public static string GetUrlHome(bool isUpgrade = false)
        {
            // The upgrade flag only changes the page id, from "home" to "home_update".
            return GetUrlHelp(isUpgrade ? "home_update" : "home");
        }

        /// <summary>
        /// Gets the URL customer portal.
        /// </summary>
        public static string GetUrlCustomerPortal()
        {
            return GetUrlHelp("home_resources");
        }

        /// <summary>
        /// Gets the URL error help.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        public static string GetUrlErrorHelp(int errorCode)
        {
            const string url = "https://wiki.vendor.example/_/search?errorcode={0}&version={1}&locale={2}";
            // Only the error code, the version and the host application value are sent here. The
            // OS and IE versions are left out.
            return string.Format(url, errorCode, _valdaNiaVersion, GetHostApplication());
        }
    }
}

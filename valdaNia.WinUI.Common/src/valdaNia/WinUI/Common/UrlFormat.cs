/*
 * Builds the query-string URLs for online help, wiki, home and error help pages. It appends the
 * product version, split-test groups and installer identifiers, and for general help also the OS,
 * IE and UI language. Every value other than the method arguments is read once into static fields
 * when the class is first used, so later changes to those sources are not reflected.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common
{
    public static class UrlFormat
    {
        #region Locals
        /// <summary>
        /// Split-test group names are lowercased with the invariant culture so the URL text does
        /// not depend on the current locale.
        /// </summary>
        private static string SplitAB = SplitTest.AB.ToLowerInvariant();
        private static string SplitCD = SplitTest.CD.ToLowerInvariant();
        /// <summary>
        /// If any of these helper calls throws during initialization, the runtime wraps it in a
        /// TypeInitializationException and the class cannot be used afterwards.
        /// </summary>
        private static string VersionId = VersionHelper.GetValdaNiaVersionId();
        private static string VersionMajor = VersionHelper.GetMajorValdaNiaVersion().ToString();
        private static string InstallerTag = ActivationHelper.GetInstallerTag();
        private static string InstallerID = ActivationHelper.GetInstallId();

        private static string OsVersion = Environment.OSVersion.Version.ToString();
        private static string IeVersion = IEUtils.GetIEVersion();
        private static string MainLang = CultureInfo.InstalledUICulture.Name;
        #endregion

        #region API

        public static string GetUrlHelp(int Id)
        {
            // Placeholders are not in argument order: {4} is the installer tag under forc, {5} the
            // install id under ai, and {6} the OS version under osv. For Id 7 the URL begins with
            // id=7 followed by appv set to the version id.
            string UrlHelp = string.Format("http://onlinehelp.valdania.net/?id={0}&appv={1}&appt=X&splita={2}&splitc={3}&forc={4}&godirper=&osv={6}&ai={5}&ar=&lid={7}&ie={8}&ver={9}&cmpgn=help",
                Id,
                VersionId,
                SplitAB,
                SplitCD,
                InstallerTag,
                InstallerID,
                OsVersion,
                MainLang,
                IeVersion,
                VersionMajor);
            return UrlHelp;
        }

        public static string GetUrlWiki(string keyword)
        {
            // The keyword becomes the path segment, while the query's id is the literal X rather
            // than an argument.
            string FullUrl = string.Format("http://wiki.valdania.net/{0}?id=X&appv={1}&appt=X&splita={2}&splitc={3}&ver={4}&cmpgn=help",
                                            keyword,
                                            VersionId,
                                            SplitAB,
                                            SplitCD,
                                            VersionMajor);
            return FullUrl;
        }

        public static string GetUrlHome(string license, bool isUpgrade = false)
        {
            // forc is 85 when isUpgrade is true and 1 otherwise; for example GetUrlHome("abc",
            // true) yields eapp=abc and, further on, forc=85.
            string FullUrl = string.Format("http://valdania.net/?id={0}&eapp={1}&splita={2}&splitc={3}&forc={4}&ver={5}",
                                            VersionId,
                                            license,
                                            SplitAB,
                                            SplitCD,
                                            isUpgrade ? 85 : 1,
                                            VersionMajor);
            return FullUrl;
        }

        public static string GetUrlCustomerPortal()
        {
            // Delegates to GetUrlHelp with a fixed id of 143.
            return GetUrlHelp(143);
        }

        public static string GetUrlErrorHelp(int errorCode)
        {
            // The version id is fetched again here instead of using the cached VersionId field;
            // both come from the same helper.
            string valdaNiaVersionInt = VersionHelper.GetValdaNiaVersionId();

            // {0} appears twice, so the error code fills both id and errno, and the split groups
            // are sent as a literal X instead of the cached values.
            string url = string.Format("http://onlinehelp.valdania.net/?id={0}&appv={1}&appt=X&splitb=X&splitd=X&forc=jserr&ver={2}&cmpgn=help&errno={0}", errorCode, valdaNiaVersionInt, VersionMajor);

            return url;
        }
        #endregion
    }
}

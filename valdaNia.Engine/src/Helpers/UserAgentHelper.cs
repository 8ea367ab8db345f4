/*
 * Reads and changes the user agent string of the URL Moniker session through UrlMkGetSessionOption
 * and UrlMkSetSessionOption. The first value read is cached in _cachedUserAgent.
 * SetDefaultUserAgent can add a build marker to the live session, and ResetUserAgent writes the
 * cached value back. Each native call sits in a try block whose catch only logs the failure.
 */
using System;
using System.Text;
using Declarations = valdaNia.Utils.WinApi.Declarations.UrlMonDll;
using CLSIDS = valdaNia.Utils.WinApi.Declarations.CLSIDS;
using valdaNia.Utils.Helpers;
using valdaNia.Engine.Logic;

namespace valdaNia.Engine.Helpers
{
    public static class UserAgentHelper
    {
        private static string _cachedUserAgent;

        public static string GetDefaultUserAgent()
        {
            // An empty cached value counts as not loaded, so after a failed read the next call
            // tries again.
            if (!string.IsNullOrEmpty(_cachedUserAgent))
                return _cachedUserAgent;

            try
            {
                const int bufferLen = 1024;

                // The capacity of 1024 is passed as the buffer size, which bounds the length of
                // the session value that is read.
                var buffer = new System.Text.StringBuilder(bufferLen);
                int bufferLenIn = 0;
                const int dwOption = Utils.WinApi.Declarations.UrlMonDll.URLMON_OPTION_USERAGENT;
                Utils.WinApi.Declarations.UrlMonDll.UrlMkGetSessionOption(dwOption, buffer, buffer.Capacity, ref bufferLenIn, 0);
                _cachedUserAgent = buffer.ToString();
            }
            catch (Exception exc)
            {
                _cachedUserAgent = string.Empty;
                Logger.WriteDebug(LiteralMessages.ExceptionGettingUserAgent, exc.Message);
            }

            return _cachedUserAgent;
        }
        
        public static void SetDefaultUserAgent(bool insertPostPlatform)
        {
            if (insertPostPlatform)
            {
                try
                {
                    // Example with build 123: " pb/123". The const requires VersionBuildNumber to
                    // be a compile-time constant.
                    const string postPlatform = " pb/" + MacroManager.VersionBuildNumber;
                    string agent = GetDefaultUserAgent();

                    // The marker is added only once. A session string that already contains it is
                    // left as it is.
                    if (agent.IndexOf(postPlatform) < 0)
                    {
                        int pos = agent.IndexOf(')');
                        // Example: "Mozilla/4.0 (compatible; MSIE 7.0)" gets the marker before the
                        // first ')', giving "...MSIE 7.0 pb/123)". With no ')', or one at index 0,
                        // the marker is appended at the end.
                        pos = (pos > 0 && pos < agent.Length) ? pos : agent.Length;
                        agent = agent.Insert(pos, postPlatform);
                        Utils.WinApi.Declarations.UrlMonDll.UrlMkSetSessionOption(Utils.WinApi.Declarations.UrlMonDll.URLMON_OPTION_USERAGENT, agent, agent.Length, 0);
                    }
                }
                catch (Exception exc)
                {
                    Logger.WriteDebug(LiteralMessages.ExceptionSettingUserAgent, exc.Message);
                }
            }

            // If the cache was already filled by the read above, this returns that earlier value.
            // The cache then keeps the user agent from before the marker was added, which is the
            // value ResetUserAgent restores.
            _cachedUserAgent = GetDefaultUserAgent();
        }

        public static void ResetUserAgent()
        {
            try
            {
                const int dwOption = Utils.WinApi.Declarations.UrlMonDll.URLMON_OPTION_USERAGENT;
                // If nothing has been cached yet, _cachedUserAgent.Length throws, and the catch
                // only logs it.
                Utils.WinApi.Declarations.UrlMonDll.UrlMkSetSessionOption(dwOption, _cachedUserAgent, _cachedUserAgent.Length, 0);
            }
            catch (Exception exc)
            {
                Logger.WriteDebug(LiteralMessages.ExceptionResettingUserAgent, exc.Message);
            }
        }

        /// <summary>
        /// Changes the session value without touching the cache, so ResetUserAgent still restores
        /// the cached one.
        /// </summary>
        public static void SetUserAgent(string agent)
        {
            try
            {
                const int dwOption = Utils.WinApi.Declarations.UrlMonDll.URLMON_OPTION_USERAGENT;
                Utils.WinApi.Declarations.UrlMonDll.UrlMkSetSessionOption(dwOption, agent, agent.Length, 0);
            }
            catch (Exception exc)
            {
                Logger.WriteDebug(LiteralMessages.ExceptionSettingUserAgent, exc.Message);
            }
        }
    }
}

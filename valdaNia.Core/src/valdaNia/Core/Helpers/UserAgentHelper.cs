using System;
using System.Text;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Helper class for get/set user agent
    /// </summary>
    public static class UserAgentHelper
    {
        private static string DefaultUserAgent;

        /// <summary>
        /// Gets user agent for current session
        /// </summary>
        /// <returns>User agent string</returns>
        private static string GetUserAgent()
        {
            // Once cached, the session value is never queried again.
            if (!string.IsNullOrEmpty(DefaultUserAgent))
                return DefaultUserAgent;

            string userAgent;
            try
            {
                var sz = new StringBuilder(1024);
                var bufferSize = 0;

                // The buffer holds at most 1024 characters; a failed call leaves the builder
                // empty.
                UrlMonDll.UrlMkGetSessionOption(
                                (int)UrlMonDll.URLMON_OPTION.URLMON_OPTION_USERAGENT,
                                sz,
                                sz.Capacity,
                                ref bufferSize,
                                0);

                userAgent = sz.ToString();
            }
            catch (Exception)
            {
                userAgent = string.Empty;
            }

            return userAgent;
        }

        /// <summary>
        /// Prepares default user agent for next session
        /// </summary>
        /// <param name="insertPostPlatform">Should valdaNia append "Post-Platform" in user agent</param>
        public static void SetDefaultUserAgent(bool insertPostPlatform)
        {
            if (insertPostPlatform)
            {
                try
                {
                    var appendString = "; valdaNia Java";
                    var currentUserAgent = GetUserAgent();
                    // Keeps the call idempotent: the text is never inserted twice.
                    if (currentUserAgent.IndexOf(appendString) >= 0)
                        return;

                    // Inserts before the first ')', for example "Mozilla/5.0 (Windows NT 10.0)"
                    // becomes "Mozilla/5.0 (Windows NT 10.0; valdaNia Java)"; with no ')' or one at
                    // index 0 it is appended at the end.
                    var postPlatformInsertPos = currentUserAgent.IndexOf(')');
                    if (postPlatformInsertPos <= 0 || postPlatformInsertPos >= currentUserAgent.Length)
                        postPlatformInsertPos = currentUserAgent.Length;

                    currentUserAgent = currentUserAgent.Insert(postPlatformInsertPos, appendString);

                    UrlMonDll.UrlMkSetSessionOption(
                                    (int)UrlMonDll.URLMON_OPTION.URLMON_OPTION_USERAGENT,
                                    currentUserAgent,
                                    currentUserAgent.Length,
                                    0);
                }
                catch (Exception)
                {
                }
            }

            // Captured after the optional change, so ResetUserAgent later restores the agent
            // including the inserted text.
            DefaultUserAgent = GetUserAgent();
        }

        /// <summary>
        /// Resets prepared user agent for next session
        /// </summary>
        public static void ResetUserAgent()
        {
            // Nothing to restore until SetDefaultUserAgent has run.
            if (string.IsNullOrEmpty(DefaultUserAgent))
                return;

            try
            {
                UrlMonDll.UrlMkSetSessionOption(
                            (int)UrlMonDll.URLMON_OPTION.URLMON_OPTION_USERAGENT,
                            DefaultUserAgent,
                            DefaultUserAgent.Length,
                            0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets user agent for next session
        /// </summary>
        /// <param name="agent">User agent string</param>
        public static void SetUserAgent(string agent)
        {
            try
            {
                UrlMonDll.UrlMkSetSessionOption(
                            (int)UrlMonDll.URLMON_OPTION.URLMON_OPTION_USERAGENT,
                            agent,
                            agent.Length,
                            0);
            }
            catch (Exception)
            {
            }
        }
    }
}

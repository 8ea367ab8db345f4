/*
 * Decides whether an update is needed by first pinging the update host, then fetching a text reply
 * for the given version and reading its first '|'-separated field as a boolean. An unreachable
 * host, a failed request or an unparsable reply all give true, so the caller treats the installed
 * version as latest.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common.Helpers
{
    /// <summary>
    /// Update Check Helper
    /// </summary>
    public static class UpdateCheckHelper
    {
        /// <summary>
        /// Determines whether [is latest version] [the specified version].
        /// </summary>
        /// <param name="version">The version.</param>
        public static bool IsLatestVersion(string version)
        {
            // A failed or timed-out ping skips the request entirely.
            if (!IsPingable())
            {
                return true;
            }

            var curValue = GetCurrentVersion(version);
            bool value;
            // A reply of "false|..." gives false. An empty reply from a failed fetch splits to one
            // empty field, fails TryParse and gives true.
            if (bool.TryParse(curValue.Split('|')[0], out value))
            {
                return value;
            }

            return true;
        }

        /// <summary>
        /// Gets the current version.
        /// </summary>
        /// <param name="version">The version.</param>
        private static string GetCurrentVersion(string version)
        {
            HttpWebResponse response = null;
            var responseStr = string.Empty;
            try
            {
                // The version is appended straight onto the path. The request allows 15 seconds.
                var request = (HttpWebRequest)WebRequest.Create(string.Format("http://updates.vendor.example/en/chrome{0}", version));
                request.Timeout = 15000;
                request.Method = "GET";
                response = (HttpWebResponse)request.GetResponse();
                var data = response.GetResponseStream();
                var reader = new StreamReader(data);
                responseStr = reader.ReadToEnd();
                var _ = response.StatusDescription;

                reader.Close();
                data.Close();
                response.Close();
            }
            catch (Exception)
            {}

            // responseStr is assigned only after ReadToEnd completes, so any exception leaves it
            // empty.
            return responseStr;
        }

        /// <summary>
        /// Determines whether this instance is pingable.
        /// </summary>
        private static bool IsPingable()
        {
            var result = false;
            var timeout = 5000;
            try
            {
                var ping = new Ping();
                // A PingException leaves result false, with a 5 second timeout.
                result = ping.Send("updates.vendor.example", timeout).Status == IPStatus.Success;
            }
            catch (PingException)
            {
            }

            return result;
        }
    }
}

using System;
using System.Text.RegularExpressions;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Represents testing conditions spliting utilities.
    /// </summary>
    public static class SplitTest
    {
        private static string s_split = Settings.Default.Split;
        private static string s_AB = null;
        private static string s_CD = null;

        public static string AB
        {
            get
            {
                if (string.IsNullOrEmpty(s_AB))
                    InitializeABCD();
                return s_AB.ToLowerInvariant();
            }
        }

        public static string CD
        {
            get
            {
                if (string.IsNullOrEmpty(s_CD))
                    InitializeABCD();
                return s_CD.ToLowerInvariant();
            }
        }

        private static void InitializeABCD()
        {
            var modified = false;
            var pattern = "([^,\\.]+)[,\\.]([^,\\.]+)";
            var match = Regex.Match(s_split, pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            if (match.Success)
            {
                s_AB = match.Groups[1].Value.ToLowerInvariant();
                s_CD = match.Groups[2].Value.ToLowerInvariant();
            }
            if (String.IsNullOrEmpty(s_AB))
            {
                var ms = DateTime.UtcNow;
                s_AB = ms.Second % 2 == 0 ? "A" : "B";
                modified = true;
            }
            if (String.IsNullOrEmpty(s_CD))
            {
                s_CD = DateTime.UtcNow.Millisecond % 2 == 0 ? "C" : "D";
                modified = true;
            }
            if (modified)
            {
                Settings.Default.Split = s_AB + "," + s_CD;
                Settings.Default.Save();
            }
        }
    }
}

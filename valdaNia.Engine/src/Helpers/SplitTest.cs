/*
 * Supplies two lowercase split-test values, AB and CD, taken from the stored Split setting or,
 * when that gives nothing, picked from the current UTC clock and saved back. Both getters share
 * Initialize, which fills both fields at once. The first read of either property does the parsing,
 * and later reads return the cached fields.
 */
using System;
using System.Text.RegularExpressions;

namespace valdaNia.Engine.Helpers
{
    public static class SplitTest
    {
        /// <summary>
        /// Read once when the class is first used. The write to Settings.Default.Split in
        /// Initialize does not update this field.
        /// </summary>
        static string _testSplitStr = Settings.Default.Split;
        static string _ab = null;
        static string _cd = null;

        /// <summary>
        /// Retrieves the A/B split test value.
        /// </summary>
        public static string AB
        {
            get
            {
                if (string.IsNullOrEmpty(_ab))
                    Initialize();
                
                return _ab.ToLowerInvariant();
            }
        }

        /// <summary>
        /// Retrieves the C/D split test value.
        /// </summary>
        public static string CD
        {
            get
            {
                if (string.IsNullOrEmpty(_cd))
                    Initialize();
                
                return _cd.ToLowerInvariant();
            }
        }

        /// <summary>
        /// Parses out AB and CD values and initializes 
        /// corresponding class members.
        /// </summary>
        static void Initialize()
        {
            bool changedSettings = false;

            // Parse stored split test values
            const string patt = @"^(\d+)(\d)\s*,\s*(\d{2})";
            string input = _testSplitStr;
            // Example: for "123, 45", the greedy \d+ gives back one digit so the single-digit
            // group can match. Group 1 is "12" and group 2 is "3". The two digits after the comma
            // are required but not kept.
            var slasMatch = Regex.Match(input, patt, RegexOptions.IgnoreCase);
            if (slasMatch.Success)
            {
                _ab = slasMatch.Groups[1].Value.ToLowerInvariant();
                _cd = slasMatch.Groups[2].Value.ToLowerInvariant();
            }

            if (string.IsNullOrEmpty(_ab))
            {
                // An even UTC second picks PrefA and an odd one picks PrefB. CD below uses the
                // millisecond in the same way.
                _ab = DateTime.UtcNow.Second % 2 == 0 
                    ? LiteralMessages.PrefA 
                    : LiteralMessages.PrefB;
                changedSettings = true;
            }

            if (string.IsNullOrEmpty(_cd))
            {
                _cd = DateTime.UtcNow.Millisecond % 2 == 0 
                    ? LiteralMessages.PrefC 
                    : LiteralMessages.PrefD;
                changedSettings = true;
            }
            
            // save new split settings
            if (changedSettings)
            {
                Settings.Default.Split = _ab + _cd;
                Settings.Default.Save();
            }
        }
    }
}

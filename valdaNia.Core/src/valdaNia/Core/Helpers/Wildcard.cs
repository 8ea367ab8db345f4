/*
 * Matches text against a wildcard pattern by converting it into an anchored regular expression and
 * passing that to the Regex base.
 */
using System.Text.RegularExpressions;

namespace valdaNia.Core.Helpers
{
    public class Wildcard : Regex
    {
        string pattern;

        public Wildcard(string pattern)
            : base(WildcardToRegex(pattern))
        {
            Pattern = pattern;
        }

        public Wildcard(string pattern, RegexOptions options)
            : base(WildcardToRegex(pattern), options)
        {
            Pattern = pattern;
        }

        public string Pattern
        {
            get
            {
                return pattern;
            }
            set
            {
                pattern = value;
            }
        }
        public static string WildcardToRegex(string pattern)
        {
            // The pattern is escaped first, so the escaped \* and \? become .* and . in the regex;
            // for example "a*.txt" becomes "^a.*\.txt$". A null or empty pattern gives "^$", which
            // matches only an empty string.
            return (string.IsNullOrEmpty(pattern) ? "^$" : "^" + StringUtils.Replace(StringUtils.Replace(Escape(pattern), @"\*", ".*", System.StringComparison.InvariantCultureIgnoreCase), @"\?", @".", System.StringComparison.InvariantCultureIgnoreCase) + "$");
        }
    }
}

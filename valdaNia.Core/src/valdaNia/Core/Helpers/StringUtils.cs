using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// Text rules of the macro language and string helpers the engine shares.
    /// A macro line separates its parameters with spaces, so a value writes a space as &lt;SP&gt;,
    /// a carriage return as &lt;BR&gt; and a line feed as &lt;LF&gt; (case does not matter), or is
    /// put in double quotes, with \" for a quote and \\ for a backslash inside.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// A variable reference {{name}}; group 1 is the bare name (it may be empty).
        /// </summary>
        public const string VAR_REFERENCE_PATTERN = @"\{\{([^{}]*)\}\}";

        /// <summary>
        /// A reference left in the text after expansion; such references expand to nothing.
        /// </summary>
        public const string UNSET_VARS_REGEXP = @"\{\{[^{}]*\}\}";

        /// <summary>
        /// How a double quote stands in macro text around variable expansion. The macro text
        /// writes a quote as itself, so the unwrapping before expansion and the wrapping after it
        /// (Variables.ExpandVariables) leave quotes, such as those of an EVAL result, as they are.
        /// </summary>
        public const string WRAPPED_DOUBLEQUOTES = "\"";

        /// <summary>
        /// Name of the group of EVAL_JS_PATTERN that holds the script.
        /// </summary>
        public const string EVAL_JS_GROUP_NAME = "js";

        /// <summary>
        /// EVAL("script") or EVAL('script'); the script is in the group EVAL_JS_GROUP_NAME.
        /// </summary>
        public const string EVAL_JS_PATTERN = @"^\s*EVAL\s*\(\s*(?<q>[""'])(?<js>.*)\k<q>\s*\)\s*$";

        private static readonly Regex s_jsChars = new Regex(@"^\s*javascript:", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        private static readonly string[,] s_reserved =
        {
            { " ", "<SP>" },
            { "\r", "<BR>" },
            { "\n", "<LF>" }
        };

        /// <summary>
        /// Matches text that is script (a javascript: URL). Variables expanded into such text keep
        /// their spaces and line breaks written as reserved characters.
        /// </summary>
        public static Regex JsCharsRegex()
        {
            return s_jsChars;
        }

        public static bool EqualsNoCase(this string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static string ToYesNo(this bool value)
        {
            return value ? "YES" : "NO";
        }

        /// <summary>
        /// Replaces every occurrence of oldValue, compared as comparison says.
        /// </summary>
        public static string Replace(string s, string oldValue, string newValue, StringComparison comparison)
        {
            if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(oldValue))
                return s;
            var sb = new StringBuilder();
            int start = 0;
            int index;
            while ((index = s.IndexOf(oldValue, start, comparison)) >= 0)
            {
                sb.Append(s, start, index - start).Append(newValue);
                start = index + oldValue.Length;
            }
            sb.Append(s, start, s.Length - start);
            return sb.ToString();
        }

        /// <summary>
        /// Writes spaces and line breaks as &lt;SP&gt;, &lt;BR&gt; and &lt;LF&gt;, so the text
        /// stays one parameter of a macro line.
        /// </summary>
        public static string ReplaceReservedCharacters(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            for (int i = 0; i < s_reserved.GetLength(0); i++)
                s = s.Replace(s_reserved[i, 0], s_reserved[i, 1]);
            return s;
        }

        /// <summary>
        /// Turns the text of a macro parameter into its value: a quoted value loses its quotes
        /// (when dequote is true), and &lt;SP&gt;, &lt;BR&gt;, &lt;LF&gt; become a space, a carriage
        /// return and a line feed.
        /// </summary>
        public static string RestoreReservedCharacters(this string s, bool dequote = true)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            if (dequote)
                s = DequoteString(s);
            for (int i = 0; i < s_reserved.GetLength(0); i++)
                s = Replace(s, s_reserved[i, 1], s_reserved[i, 0], StringComparison.OrdinalIgnoreCase);
            return s;
        }

        /// <summary>
        /// "a \"b\"" gives a "b": removes the enclosing double quotes and resolves \" and \\ inside.
        /// Text that is not enclosed in quotes comes back unchanged.
        /// </summary>
        public static string DequoteString(string s)
        {
            if (s == null || s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"')
                return s;
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length - 1 && (s[i + 1] == '"' || s[i + 1] == '\\'))
                    c = s[++i];
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Puts a value that holds spaces or quotes in double quotes (the inverse of
        /// DequoteString); other values are returned as they are.
        /// </summary>
        public static string EnquoteString(string s)
        {
            if (string.IsNullOrEmpty(s) || !s.Any(c => char.IsWhiteSpace(c) || c == '"'))
                return s;
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// The form in which element text is compared: every run of white space (line breaks and
        /// non-breaking spaces included) becomes one space, and the ends are trimmed.
        /// </summary>
        public static string EscapeTextContent(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            return Regex.Replace(s, @"[\s\u00A0]+", " ").Trim();
        }

        /// <summary>
        /// True when s matches one of the wildcard patterns (* and ?), ignoring case.
        /// </summary>
        public static bool MatchesOneOf(this string s, string[] patterns)
        {
            if (s == null || patterns == null)
                return false;
            return patterns.Any(p => new Wildcard(p, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant).IsMatch(s));
        }

        /// <summary>
        /// Splits "name{separator}value" at the first separator; without one, all is the name and
        /// the value is empty.
        /// </summary>
        public static void SplitNameValue(string s, out string name, out string value, char separator)
        {
            s = s ?? string.Empty;
            int index = s.IndexOf(separator);
            if (index < 0)
            {
                name = s;
                value = string.Empty;
                return;
            }
            name = s.Substring(0, index);
            value = s.Substring(index + 1);
        }

        /// <summary>
        /// Splits a list such as a:b or "a:b":c (or, with a prefix character such as $, a:$b) at
        /// each ':' followed by the prefix, leaving quoted parts whole. specialChars holds the
        /// quote character and the prefix; a part equal to nullToken stands for the empty text;
        /// keepQuotes false removes the quotes around a part.
        /// </summary>
        public static string[] Split(string s, string specialChars, string nullToken, bool keepQuotes)
        {
            var result = new List<string>();
            if (s == null)
                return result.ToArray();
            specialChars = specialChars ?? string.Empty;
            bool quotes = specialChars.IndexOf('"') >= 0;
            string separator = ":" + specialChars.Replace("\"", string.Empty);
            var part = new StringBuilder();
            bool inQuotes = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quotes && c == '"' && (i == 0 || s[i - 1] != '\\'))
                {
                    inQuotes = !inQuotes;
                    part.Append(c);
                }
                else if (!inQuotes && string.CompareOrdinal(s, i, separator, 0, separator.Length) == 0)
                {
                    result.Add(part.ToString());
                    part.Clear();
                    i += separator.Length - 1;
                }
                else
                {
                    part.Append(c);
                }
            }
            result.Add(part.ToString());
            return result.Select(p =>
            {
                if (!keepQuotes)
                    p = DequoteString(p);
                return p == nullToken ? string.Empty : p;
            }).ToArray();
        }

        /// <summary>
        /// Cuts s into pieces of at most length characters.
        /// </summary>
        public static List<string> SplitByLength(string s, int length)
        {
            var result = new List<string>();
            if (string.IsNullOrEmpty(s))
                return result;
            for (int i = 0; i < s.Length; i += length)
                result.Add(s.Substring(i, Math.Min(length, s.Length - i)));
            return result;
        }

        /// <summary>
        /// A selector written in a macro doubles its backslashes; this undoes that.
        /// </summary>
        public static string RemoveDoubleBackslashesInSelector(string selector)
        {
            return selector?.Replace(@"\\", @"\");
        }

        /// <summary>
        /// Cuts s to at most maxLength characters, ending a cut text with "...".
        /// </summary>
        public static string ShortenString(string s, int maxLength)
        {
            if (s == null || s.Length <= maxLength)
                return s;
            return maxLength <= 3 ? s.Substring(0, maxLength) : s.Substring(0, maxLength - 3) + "...";
        }

        /// <summary>
        /// A long path for a message: the root, "..." and the last folder with the file name.
        /// </summary>
        public static string ShortenPath(this string path, int maxLength = 60)
        {
            if (path == null || path.Length <= maxLength)
                return path;
            string root = Path.GetPathRoot(path) ?? string.Empty;
            string file = Path.GetFileName(path);
            string folder = Path.GetFileName(Path.GetDirectoryName(path) ?? string.Empty);
            return Path.Combine(root, "...", folder, file);
        }

        /// <summary>
        /// Replaces each character that a file name cannot hold with '_'.
        /// </summary>
        public static string GetValidFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            var invalid = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>
        /// True when both name the same file (full paths compared ignoring case).
        /// </summary>
        public static bool IsSameFileName(string a, string b)
        {
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
                return false;
            return string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Formats date with a macro date format: yyyy/yy year, mm month, dd day, hh hour,
        /// nn minute, ss second; other characters are kept. With universalTime the date is taken
        /// in UTC.
        /// </summary>
        public static string FormatDateString(string format, DateTime date, bool universalTime)
        {
            if (universalTime)
                date = date.ToUniversalTime();
            var sb = new StringBuilder();
            int i = 0;
            while (i < format.Length)
            {
                string rest = format.Substring(i);
                string token = new[] { "yyyy", "yy", "mm", "dd", "hh", "nn", "ss" }
                    .FirstOrDefault(t => rest.StartsWith(t, StringComparison.OrdinalIgnoreCase));
                switch (token?.ToLowerInvariant())
                {
                    case "yyyy": sb.Append(date.ToString("yyyy", CultureInfo.InvariantCulture)); break;
                    case "yy": sb.Append(date.ToString("yy", CultureInfo.InvariantCulture)); break;
                    case "mm": sb.Append(date.ToString("MM", CultureInfo.InvariantCulture)); break;
                    case "dd": sb.Append(date.ToString("dd", CultureInfo.InvariantCulture)); break;
                    case "hh": sb.Append(date.ToString("HH", CultureInfo.InvariantCulture)); break;
                    case "nn": sb.Append(date.ToString("mm", CultureInfo.InvariantCulture)); break;
                    case "ss": sb.Append(date.ToString("ss", CultureInfo.InvariantCulture)); break;
                    default:
                        sb.Append(format[i]);
                        i++;
                        continue;
                }
                i += token.Length;
            }
            return sb.ToString();
        }

        /// <summary>
        /// A new macro's name from the setting: a date format in braces, e.g.
        /// "#Current{_yyyymmdd_hhnnss}", is filled in with the present time; without braces the
        /// name stays as it is (so a new recording can replace the last one).
        /// </summary>
        public static string GetTimestampedFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            return Regex.Replace(name, @"\{([^{}]*)\}", m => FormatDateString(m.Groups[1].Value, DateTime.Now, false));
        }

        /// <summary>
        /// One CSV line: each value in double quotes (quotes inside doubled), separated by the
        /// culture's list separator when useRegionalSettings is true, else by a comma.
        /// </summary>
        public static string FormatListToCsv(IEnumerable<string> values, bool useRegionalSettings)
        {
            string separator = useRegionalSettings ? CultureInfo.CurrentCulture.TextInfo.ListSeparator : ",";
            return string.Join(separator, values.Select(v => "\"" + (v ?? string.Empty).Replace("\"", "\"\"") + "\""));
        }

        /// <summary>
        /// The full path a SAVEAS/ONDOWNLOAD target is written to. folder "*" or empty means
        /// defaultFolder; fileName "*" or empty means defaultName, and "+text" means defaultName
        /// followed by text; a name without extension gets extension. The folder is created.
        /// </summary>
        public static string GetSaveAsFileName(string folder, string fileName, string defaultFolder, string defaultName, string extension)
        {
            if (string.IsNullOrEmpty(folder) || folder == "*")
                folder = defaultFolder;
            if (string.IsNullOrEmpty(fileName) || fileName == "*")
                fileName = defaultName;
            else if (fileName.StartsWith("+"))
                fileName = defaultName + fileName.Substring(1);
            fileName = GetValidFileName(fileName);
            extension = (extension ?? string.Empty).TrimStart('.');
            if (!string.IsNullOrEmpty(extension) && string.IsNullOrEmpty(Path.GetExtension(fileName)))
                fileName = fileName + "." + extension;
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// As GetSaveAsFileName, but a failure is handed back in exception (with null as the
        /// result) instead of being thrown.
        /// </summary>
        public static string GetSaveAsFileName(string folder, string fileName, string defaultFolder, string defaultName, string extension, out Exception exception)
        {
            exception = null;
            try
            {
                return GetSaveAsFileName(folder, fileName, defaultFolder, defaultName, extension);
            }
            catch (Exception ex)
            {
                exception = ex;
                return null;
            }
        }
    }
}

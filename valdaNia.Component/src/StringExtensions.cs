/*
 * Collects string, path and formatting helpers used across the component: case-insensitive
 * comparison, substring replacement, file name and path cleanup, file identity checks, output path
 * building, splitting, and conversion between plain text and a regex-marked form. The two static
 * regexes are built from StringTable entries when the class is first used, and both ToRegexPattern
 * and DecodeRegexPattern rely on them. Several helpers work as pairs through shared table entries:
 * the replacements in ToRegexPattern's plain branch are mapped back by DecodeRegexPattern's plain
 * branch, and ReplaceAll carries out most multi-token substitutions. Most methods expect non-null
 * input unless they check for it explicitly.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32.SafeHandles;

#endregion Using

internal static class StringExtensions
{
    /// <summary>
    /// Recognises text already in the marked regex form. ToRegexPattern leaves such text untouched,
    /// and DecodeRegexPattern takes its first capture group as the pattern body.
    /// </summary>
    private static Regex regexMarkerPattern = new Regex(StringTable.Get(-1313117143));
    /// <summary>
    /// A match on this pattern makes ToRegexPattern take the escaped regex branch even when
    /// forceRegex is false.
    /// </summary>
    private static Regex escapeTriggerPattern = new Regex(StringTable.Get(-1313117134), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    /// <summary>
    /// Uses ordinal comparison, so the result does not depend on the current culture, and two nulls
    /// compare equal.
    /// </summary>
    public static bool EqualsIgnoreCase(this string value, string other)
    {
        return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Scans left to right and replaces non-overlapping matches. For example, aXbXc with X replaced
    /// by -- gives a--b--c. An empty oldValue returns the text unchanged; without that check
    /// IndexOf would match at the same start on every pass and the loop would never advance.
    /// </summary>
    public static string ReplaceAll(this string text, string oldValue, string newValue, StringComparison comparison)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(oldValue))
        {
            return text;
        }
        int index = -1;
        int start = 0;
        StringBuilder builder = new StringBuilder();
        while ((index = text.IndexOf(oldValue, start, comparison)) >= 0)
        {
            builder.Append(text, start, index - start);
            builder.Append(newValue);
            // Moving past the whole match means replacement text is never rescanned, so a newValue
            // that contains oldValue does not cause repeated expansion.
            start = index + oldValue.Length;
        }
        builder.Append(text, start, text.Length - start);
        return builder.ToString();
    }

    public static bool EqualsAnyIgnoreCase(this string value, string[] values)
    {
        return ContainsAnyMatch(value, values, StringComparison.OrdinalIgnoreCase, false);
    }

    /// <summary>
    /// With skipEmpty true, an empty or null entry never counts as a match, even when the value
    /// itself is empty. A null values array throws from ToList.
    /// </summary>
    public static bool ContainsAnyMatch(this string value, string[] values, StringComparison comparison, bool skipEmpty)
    {
        return values.ToList().Exists(item => string.Equals(item, value, comparison) && (!skipEmpty || !string.IsNullOrEmpty(item)));
    }

    /// <summary>
    /// Replaces each invalid file-name character with one underscore, so the length is unchanged
    /// before the cap. For example, a:b?.txt becomes a_b_.txt, and the result is then cut to at
    /// most 80 characters.
    /// </summary>
    public static string SanitizeFileName(string fileName)
    {
        StringBuilder builder = new StringBuilder();
        foreach (char c in fileName)
        {
            if (Path.GetInvalidFileNameChars().Contains(c))
            {
                builder.Append('_');
            }
            else
            {
                builder.Append(c);
            }
        }
        string result = builder.ToString();
        if (result.Length > 80)
        {
            result = result.Substring(0, 80);
        }
        return result;
    }

    /// <summary>
    /// Same one-for-one replacement using the path character set, with no length cap, so directory
    /// separators pass through.
    /// </summary>
    public static string SanitizePath(string path)
    {
        StringBuilder builder = new StringBuilder();
        foreach (char c in path)
        {
            if (Path.GetInvalidPathChars().Contains(c))
            {
                builder.Append('_');
            }
            else
            {
                builder.Append(c);
            }
        }
        return builder.ToString();
    }

    public static bool HasInvalidPathChars(string path)
    {
        return path.IndexOfAny(Path.GetInvalidPathChars()) != -1;
    }

    /// <summary>
    /// Each path is opened only to read identity data. A path that cannot be opened gives false
    /// rather than throwing, and both handles are disposed by the using blocks on every exit.
    /// </summary>
    public static bool IsSameFile(string firstPath, string secondPath)
    {
        uint desiredAccess = 0u;
        uint shareMode = 7u;
        uint creationDisposition = 3u;
        uint flags = 33554560u;
        using (SafeFileHandle firstHandle = FileHandleNative.CreateFile(firstPath, desiredAccess, shareMode, IntPtr.Zero, creationDisposition, flags, IntPtr.Zero))
        {
            using (SafeFileHandle secondHandle = FileHandleNative.CreateFile(secondPath, desiredAccess, shareMode, IntPtr.Zero, creationDisposition, flags, IntPtr.Zero))
            {
                if (firstHandle.IsInvalid || secondHandle.IsInvalid)
                {
                    return false;
                }
                FileIdentity firstInfo = default(FileIdentity);
                FileIdentity secondInfo = default(FileIdentity);
                int firstResult = FileHandleNative.GetFileInformationByHandle(firstHandle, ref firstInfo);
                int secondResult = FileHandleNative.GetFileInformationByHandle(secondHandle, ref secondInfo);
                if (firstResult == 0 || secondResult == 0)
                {
                    return false;
                }
                // Identity is the volume serial number plus the file index, so two different path
                // strings that reach the same file compare equal.
                return firstInfo.FileIndexLow == secondInfo.FileIndexLow
                    && firstInfo.FileIndexHigh == secondInfo.FileIndexHigh
                    && firstInfo.VolumeSerialNumber == secondInfo.VolumeSerialNumber;
            }
        }
    }

    /// <summary>
    /// Expects a non-null fileName. When it equals one table entry or starts with another, its
    /// first character is dropped and autoName is put in front of the rest. The extension is added
    /// only when the name has none, with the leading table entry added to it if missing.
    /// </summary>
    public static string BuildOutputPath(string folder, string fileName, string defaultFolder, string autoName, string extension)
    {
        if (fileName == StringTable.Get(-1313127842) || fileName.StartsWith(StringTable.Get(-1313120709)))
        {
            fileName = autoName + fileName.Remove(0, 1);
        }
        fileName = SanitizePath(fileName);
        if (!string.IsNullOrEmpty(extension))
        {
            if (!Path.HasExtension(fileName))
            {
                if (!extension.StartsWith(StringTable.Get(-1313118678)))
                {
                    extension = StringTable.Get(-1313118678) + extension;
                }
                fileName += extension;
            }
        }
        // An empty folder or the same marker entry falls back to defaultFolder, which is used as
        // given; only a caller-supplied folder has its %VAR% references expanded.
        if (string.IsNullOrEmpty(folder) || folder == StringTable.Get(-1313127842))
        {
            folder = defaultFolder;
        }
        else
        {
            folder = Environment.ExpandEnvironmentVariables(folder);
        }
        fileName = Path.Combine(folder, fileName);
        // The folder is created before the combined path is returned, so a caller can write to the
        // path at once; the call does nothing when the folder already exists.
        Directory.CreateDirectory(folder);
        return fileName;
    }

    /// <summary>
    /// Splits at the first separator only. For example, key=value with = gives key and value and
    /// returns true, while key= fills head but returns false because tail is empty. Without a
    /// separator, head is the whole text.
    /// </summary>
    public static bool TrySplitOnFirst(string text, out string head, out string tail, char separator)
    {
        int index = text.IndexOf(separator);
        bool found = index >= 0;
        if (found)
        {
            head = text.Remove(index);
            tail = text.Substring(index + 1, text.Length - index - 1);
        }
        else
        {
            head = text;
            tail = string.Empty;
        }
        return found && !string.IsNullOrEmpty(head) && !string.IsNullOrEmpty(tail);
    }

    public static string[] SplitByDelimiters(string text, string openDelimiter, string closeDelimiter, bool ignoreCase)
    {
        // Both delimiters are escaped, so they match as literal text inside the table-supplied
        // pattern.
        string pattern = string.Format(StringTable.Get(-1313117183), Regex.Escape(openDelimiter), Regex.Escape(closeDelimiter));
        RegexOptions options = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
        options |= RegexOptions.CultureInvariant;
        Regex regex = new Regex(pattern, options);
        return regex.Split(text);
    }

    /// <summary>
    /// Already-marked text and empty text come back unchanged. In the plain branch, four
    /// table-driven substitutions run in order, each on the previous output. The regex branch
    /// escapes the whole text, applies four more substitutions and wraps the result in the same
    /// table entry at both ends.
    /// </summary>
    public static string ToRegexPattern(string text, bool forceRegex)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        if (regexMarkerPattern.IsMatch(text))
        {
            return text;
        }
        forceRegex = forceRegex || escapeTriggerPattern.IsMatch(text);
        if (!forceRegex)
        {
            // The first and fourth substitutions map to the same replacement, so
            // DecodeRegexPattern's plain branch can only map that replacement back to the fourth
            // source.
            text = ReplaceAll(text, StringTable.Get(-1313116214), StringTable.Get(-1313116222), StringComparison.InvariantCulture);
            text = ReplaceAll(text, StringTable.Get(-1313116199), StringTable.Get(-1313116207), StringComparison.InvariantCulture);
            text = ReplaceAll(text, StringTable.Get(-1313124916), StringTable.Get(-1313116252), StringComparison.InvariantCulture);
            text = ReplaceAll(text, StringTable.Get(-1313120717), StringTable.Get(-1313116222), StringComparison.InvariantCulture);
            return text;
        }
        text = Regex.Escape(text);
        text = text.Replace(StringTable.Get(-1313116229), StringTable.Get(-1313116237));
        text = text.Replace(StringTable.Get(-1313116280), StringTable.Get(-1313116287));
        text = text.Replace(StringTable.Get(-1313116265), StringTable.Get(-1313116308));
        text = text.Replace(StringTable.Get(-1313116318), StringTable.Get(-1313116293));
        return StringTable.Get(-1313116229) + text + StringTable.Get(-1313116229);
    }

    /// <summary>
    /// Marked text has its body unescaped, and any unescape failure is rethrown as PayloadException
    /// carrying only the message. Otherwise, decodeTokens chooses one of two fixed substitution
    /// sets: the true branch also deletes one token entirely, and the false branch reverses the
    /// last three substitutions of ToRegexPattern's plain branch.
    /// </summary>
    public static string DecodeRegexPattern(string text, bool decodeTokens)
    {
        Match match = regexMarkerPattern.Match(text);
        if (match.Success)
        {
            text = match.Groups[1].Value;
            try
            {
                text = Regex.Unescape(text);
            }
            catch (Exception ex)
            {
                throw new PayloadException(ex.Message);
            }
            return text;
        }
        if (decodeTokens)
        {
            text = ReplaceAll(text, StringTable.Get(-1313116303), StringTable.Get(-1313116199), StringComparison.InvariantCultureIgnoreCase);
            text = ReplaceAll(text, StringTable.Get(-1313116348), StringTable.Get(-1313124916), StringComparison.InvariantCultureIgnoreCase);
            text = ReplaceAll(text, StringTable.Get(-1313116325), StringTable.Get(-1313120717), StringComparison.InvariantCultureIgnoreCase);
            text = ReplaceAll(text, StringTable.Get(-1313116370), string.Empty, StringComparison.InvariantCultureIgnoreCase);
        }
        else
        {
            text = ReplaceAll(text, StringTable.Get(-1313116207), StringTable.Get(-1313116199), StringComparison.InvariantCultureIgnoreCase);
            text = ReplaceAll(text, StringTable.Get(-1313116252), StringTable.Get(-1313124916), StringComparison.InvariantCultureIgnoreCase);
            text = ReplaceAll(text, StringTable.Get(-1313116222), StringTable.Get(-1313120717), StringComparison.InvariantCultureIgnoreCase);
        }
        return text;
    }

    /// <summary>
    /// Null or empty input gives an empty string. Trimming happens first, then one pattern is
    /// removed and another is replaced by a table entry, in that order.
    /// </summary>
    public static string NormalizeWhitespace(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        text = text.Trim();
        text = Regex.Replace(text, StringTable.Get(-1313116381), string.Empty);
        return Regex.Replace(text, StringTable.Get(-1313116363), StringTable.Get(-1313120717));
    }

    /// <summary>
    /// Expects non-null text. Text over 80 characters after trimming keeps its first 79 characters
    /// plus a table suffix.
    /// </summary>
    public static string TruncateTo80(string text)
    {
        text = text.Trim();
        if (text.Length > 80)
        {
            text = text.Substring(0, 79) + StringTable.Get(-1313127842);
        }
        return text;
    }

    /// <summary>
    /// Accepts null as empty. Over-long text keeps maxLength minus 3 characters plus a suffix, so
    /// maxLength 10 with 15 characters keeps 7. When maxLength is below 3 and the text is longer
    /// than it, Substring throws.
    /// </summary>
    public static string TruncateTo(string text, int maxLength)
    {
        text = (text ?? string.Empty).Trim();
        if (text.Length > maxLength)
        {
            text = text.Substring(0, maxLength - 3) + StringTable.Get(-1313116405);
        }
        return text;
    }

    /// <summary>
    /// Returns the same instance when nothing matches; otherwise every match is rewritten with the
    /// table replacement.
    /// </summary>
    public static string StripRegexMarkers(string text)
    {
        if (Regex.IsMatch(text, StringTable.Get(-1313116415)))
        {
            return Regex.Replace(text, StringTable.Get(-1313116415), StringTable.Get(-1313116473));
        }
        return text;
    }

    /// <summary>
    /// An empty format formats the whole time with a default table pattern. Otherwise each token is
    /// replaced in turn on the previous output, so the order matters when one token contains
    /// another.
    /// </summary>
    public static string ExpandDateTokens(string format, DateTime time)
    {
        if (string.IsNullOrEmpty(format))
        {
            return time.ToString(StringTable.Get(-1313123771));
        }
        format = format.Replace(StringTable.Get(-1313116457), time.Year.ToString(StringTable.Get(-1313116502)));
        format = format.Replace(StringTable.Get(-1313116509), time.ToString(StringTable.Get(-1313116509)));
        format = format.Replace(StringTable.Get(-1313116488), time.Month.ToString(StringTable.Get(-1313116495)));
        format = format.Replace(StringTable.Get(-1313116538), time.Day.ToString(StringTable.Get(-1313116495)));
        format = format.Replace(StringTable.Get(-1313116513), time.Hour.ToString(StringTable.Get(-1313116495)));
        format = format.Replace(StringTable.Get(-1313116524), time.Minute.ToString(StringTable.Get(-1313116495)));
        format = format.Replace(StringTable.Get(-1313116563), time.Second.ToString(StringTable.Get(-1313116495)));
        return format;
    }

    /// <summary>
    /// Uses the current culture's list separator when it is requested and non-empty, otherwise a
    /// fixed table separator. A null list throws, and a null entry joins as empty.
    /// </summary>
    public static string JoinCsvValues(IList<string> values, bool useListSeparator)
    {
        string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        string separator = useListSeparator && !string.IsNullOrEmpty(listSeparator) ? listSeparator : StringTable.Get(-1313116574);
        List<string> parts = new List<string>();
        foreach (string value in values)
        {
            bool needsQuotes = false;
            if (!string.IsNullOrEmpty(value))
            {
                // Quoting is needed when a value contains the chosen separator or one of three
                // table entries. For example, with a ; separator, a;b gets wrapped.
                needsQuotes = value.Contains(separator)
                    || value.Contains(StringTable.Get(-1313116199))
                    || value.Contains(StringTable.Get(-1313124916))
                    || value.Contains(StringTable.Get(-1313116229));
            }
            // Detection uses the double-quote character, and the doubling is done through table
            // entries before any wrapping, so an inner quote is escaped whether or not the value
            // ends up quoted.
            bool hasQuote = !string.IsNullOrEmpty(value) && value.Contains('"');
            string escaped = hasQuote ? value.Replace(StringTable.Get(-1313116229), StringTable.Get(-1313116550)) : value;
            if (needsQuotes)
            {
                parts.Add(StringTable.Get(-1313116229) + escaped + StringTable.Get(-1313116229));
            }
            else
            {
                parts.Add(escaped);
            }
        }
        return string.Join(separator, parts.ToArray());
    }
}

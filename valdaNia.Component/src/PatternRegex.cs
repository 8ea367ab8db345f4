/*
 * Subclass of Regex with a pattern text field and a builder that turns wildcard text into a regex
 * pattern.
 */
using System;
using System.Text.RegularExpressions;

public sealed class PatternRegex : Regex
{
    private string patternText;
    public string GetPattern() { return patternText; }
    public void SetPattern(string value) { patternText = value; }
    /// <summary>
    /// Example: "Hello *" escapes to Hello\ \*, becomes Hello\s*(.*?), and is returned as
    /// \s*Hello\s*(.*?) \s*. Empty text lazily matches anything.
    /// </summary>
    public static string BuildPattern(string text)
    {
        if ((string.IsNullOrEmpty(text)))
            return "(.*?)";
        return "\\s*" + StringExtensions.ReplaceAll(StringExtensions.ReplaceAll(Regex.Escape(text), "\\ ", "\\s*", StringComparison.InvariantCultureIgnoreCase), "\\*", "(.*?)", StringComparison.InvariantCultureIgnoreCase) + " \\s*";
    }
}

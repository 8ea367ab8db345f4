/*
 * Loads an INI file into an ordered list of named sections, each mapping keys to string values.
 * The constructor stores the path and parses immediately, throwing IOException when the path is
 * empty or the file is absent. Lines are trimmed, and blank lines and lines starting with the
 * comment prefix are skipped. A bracketed line starts a new section, and later key=value lines go
 * into that section. Section's GetValue, GetInt and GetBool read those values, falling back to
 * null or to a caller default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using valdaNia.Core.Helpers;

/// <summary>
/// Ini file integration class. Based on original Native valdaNia code
/// </summary>
internal sealed class IniFile
{
    /// <summary>
    /// Matches a whole trimmed line wrapped in brackets and captures the text inside; for example
    /// "[Main]" yields "Main".
    /// </summary>
    private static Regex sectionRe = new Regex("^\\[(.*)\\]$");

    private string _filePath;

    /// <summary>
    /// A line is skipped as a comment when it starts with this prefix; setting the prefix to null
    /// or empty turns comment skipping off.
    /// </summary>
    private string _commentPrefix = "utf-16le";

    private List<Section> _sections = new List<Section>();

    /// <summary>
    /// Reads and parses known section from ini file
    /// </summary>
    internal IniFile(string aFilePath)
    {
        // The path must be set before Parse, because Parse reads it through FilePath().
        SetFilePath(aFilePath);
        Parse();
    }

    internal string FilePath()
    {
        return _filePath;
    }

    internal void SetFilePath(string aFilePath)
    {
        _filePath = aFilePath;
    }

    internal string CommentPrefix()
    {
        return _commentPrefix;
    }

    internal void SetCommentPrefix(string aCommentPrefix)
    {
        _commentPrefix = aCommentPrefix;
    }

    internal List<Section> Sections()
    {
        return _sections;
    }

    private void SetSections(List<Section> aSections)
    {
        _sections = aSections;
    }

    private void Parse()
    {
        if (!string.IsNullOrEmpty(FilePath()) && File.Exists(FilePath()))
        {
            StreamReader streamReader = new StreamReader(new FileStream(FilePath(), FileMode.Open, FileAccess.Read));
            try
            {
                string text = string.Empty;
                Section section = null;
                while ((text = streamReader.ReadLine()) != null)
                {
                    text = text.Trim();
                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(CommentPrefix()) || !text.StartsWith(CommentPrefix()))
                    {
                        Match match = sectionRe.Match(text);
                        if (match.Success)
                        {
                            // A repeated section name adds a second Section object rather than
                            // merging into the first.
                            section = new Section(match.Groups[1].Value);
                            Sections().Add(section);
                        }
                        else if (text.Contains("=") && section != null)
                        {
                            // Only the first two pieces are used, so "a=b=c" stores key "a" with
                            // value "b".
                            string[] array = text.Split('=');
                            string key = StringUtils.DequoteString(array[0].Trim());
                            string text2 = StringUtils.DequoteString(array[1].Trim());
                            // Duplicate keys are renamed: the second "k" becomes "k$2", since num
                            // starts at 1 and is incremented before use, and a third becomes
                            // "k$3".
                            if (section.Values().ContainsKey(key))
                            {
                                int num = 1;
                                string key2;
                                do
                                {
                                    key2 = $"{key}${++num}";
                                }
                                while (section.Values().ContainsKey(key2));
                                section.Values().Add(key2, text2);
                            }
                            else
                            {
                                section.Values().Add(key, text2);
                            }
                        }
                    }
                }
            }
            finally
            {
                ((IDisposable)streamReader).Dispose();
            }
        }
        else
        {
            // Parse runs from the constructor, so a missing file makes construction itself throw.
            throw new IOException(string.Format("Ini file {0} does not exist", FilePath()));
        }
    }

    /// <summary>
    /// Represents a single section of the INI file, which is itself a collection of variables
    /// which have a name and a value.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    internal sealed class Section
    {
        private string _name;

        private Dictionary<string, string> _parameters = new Dictionary<string, string>();

        internal Section(string aName)
        {
            SetName(aName);
        }

        internal string Name()
        {
            return _name;
        }

        private void SetName(string aName)
        {
            _name = aName;
        }

        internal Dictionary<string, string> Values()
        {
            return _parameters;
        }

        internal void SetValues(Dictionary<string, string> aParameters)
        {
            _parameters = aParameters;
        }

        internal string GetValue(string aKey)
        {
            if (Values().TryGetValue(aKey, out var value))
            {
                return value;
            }
            // A missing key gives null, not an empty string.
            return null;
        }

        internal int GetInt(string aKey, int aDefault)
        {
            string value;
            if (!Values().TryGetValue(aKey, out value))
            {
                return aDefault;
            }
            // Parsing uses the current culture. A value like "3.7" fails int parsing, parses as a
            // double and is truncated to 3; if neither parse works, the default is returned.
            if (!int.TryParse(value, out var result))
            {
                if (!double.TryParse(value, out var result2))
                {
                    return aDefault;
                }
                result = (int)result2;
            }
            return result;
        }

        internal bool GetBool(string aKey, bool aDefault)
        {
            string value;
            if (!Values().TryGetValue(aKey, out value))
            {
                return aDefault;
            }
            if (!bool.TryParse(value, out var result))
            {
                // Values that bool.TryParse rejects count as true only for "yes" or "y", ignoring
                // case; anything else, such as "1" or "on", gives false.
                result = !string.IsNullOrEmpty(value) && new string[3]
                {
                    "yes",
                    "y",
                    bool.TrueString
                }.Contains(value, StringComparer.InvariantCultureIgnoreCase);
            }
            return result;
        }
    }
}

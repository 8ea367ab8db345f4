using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common.CommandLine
{
    /// <summary>
    /// Fills an arguments object (CommandLineArgs, ApiCommandArgs, ApiPlayArgs ...) from a command
    /// line. A switch is "-name" or "/name", named by a property's CommandLineSwitch or one of its
    /// CommandLineAlias names, compared without case. Its value follows as the next word, or after
    /// ':' or '=' in the same word; a bool switch given alone is true. Words that are no switch (the
    /// program path) and switches the object does not declare are passed over, so several argument
    /// objects can be filled from one command line.
    /// </summary>
    public class CommandLineParser
    {
        private readonly string commandLine;
        private readonly object target;

        public CommandLineParser(string commandLine, object target)
        {
            this.commandLine = commandLine ?? string.Empty;
            this.target = target;
        }

        /// <summary>
        /// Sets the target's switch properties found on the command line. A value that does not
        /// convert to the property's type, or a switch that needs a value and has none, throws
        /// ArgumentException naming the switch.
        /// </summary>
        public void Parse()
        {
            var switches = GetSwitches(target.GetType());
            var words = SplitWords(commandLine);

            for (int i = 0; i < words.Count; i++)
            {
                string word = words[i];
                if (word.Length < 2 || (word[0] != '-' && word[0] != '/'))
                    continue;

                string name = word.Substring(1);
                string value = null;
                int separator = name.IndexOfAny(new[] { ':', '=' });
                if (separator > 0)
                {
                    value = name.Substring(separator + 1);
                    name = name.Substring(0, separator);
                }

                PropertyInfo property;
                if (!switches.TryGetValue(name, out property))
                    continue;

                if (value == null)
                {
                    if (property.PropertyType == typeof(bool))
                        value = bool.TrueString;
                    else if (i + 1 < words.Count)
                        value = words[++i];
                    else
                        throw new ArgumentException(string.Format("The command line switch -{0} needs a value.", name));
                }

                property.SetValue(target, ConvertValue(name, value, property.PropertyType), null);
            }
        }

        /// <summary>
        /// Parses a list given on the command line in curly brackets, such as
        /// {"first.iim":2, "second.iim":1}, into its pairs in the order written. Each item is split at
        /// its last ':' or '=' outside double quotes; both halves are trimmed and keep their quotes.
        /// </summary>
        public static List<(string, string)> ParseOrderedListParameter(string parameter)
        {
            string text = (parameter ?? string.Empty).Trim();
            if (text.Length < 2 || text[0] != '{' || text[text.Length - 1] != '}')
                throw new ArgumentException("A list parameter must be enclosed in curly brackets {}: " + parameter);

            var result = new List<(string, string)>();
            foreach (string item in SplitOutsideQuotes(text.Substring(1, text.Length - 2), ','))
            {
                if (item.Trim().Length == 0)
                    continue;

                int separator = -1;
                bool quoted = false;
                for (int i = 0; i < item.Length; i++)
                {
                    if (item[i] == '"')
                        quoted = !quoted;
                    else if (!quoted && (item[i] == ':' || item[i] == '='))
                        separator = i;
                }
                if (separator <= 0)
                    throw new ArgumentException("A list item must be written as name:value: " + item.Trim());

                result.Add((item.Substring(0, separator).Trim(), item.Substring(separator + 1).Trim()));
            }
            return result;
        }

        private static Dictionary<string, PropertyInfo> GetSwitches(Type type)
        {
            var switches = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var switchAttribute = (CommandLineSwitchAttribute)Attribute.GetCustomAttribute(property, typeof(CommandLineSwitchAttribute));
                if (switchAttribute == null || !property.CanWrite)
                    continue;

                switches[switchAttribute.Name] = property;
                var aliasAttribute = (CommandLineAliasAttribute)Attribute.GetCustomAttribute(property, typeof(CommandLineAliasAttribute));
                if (aliasAttribute != null && aliasAttribute.Aliases != null)
                {
                    foreach (string alias in aliasAttribute.Aliases)
                        switches[alias] = property;
                }
            }
            return switches;
        }

        private static object ConvertValue(string name, string value, Type type)
        {
            try
            {
                if (type == typeof(string))
                    return value;
                return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(string.Format("Invalid value \"{0}\" for the command line switch -{1}.", value, name), ex);
            }
        }

        /// <summary>
        /// Splits a command line into words at white space outside double quotes. The quotes are
        /// dropped, except within a list in curly brackets, whose items ParseOrderedListParameter
        /// splits outside them ({"url":"http://a/b"}); \" stands for a quote inside a word.
        /// </summary>
        private static List<string> SplitWords(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, inWord = false;

            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '\\' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    word.Append('"');
                    inWord = true;
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                    inWord = true;
                    if (word.ToString().IndexOf('{') >= 0)
                        word.Append(c);
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (inWord)
                        words.Add(word.ToString());
                    word.Clear();
                    inWord = false;
                }
                else
                {
                    word.Append(c);
                    inWord = true;
                }
            }
            if (inWord)
                words.Add(word.ToString());
            return words;
        }

        private static List<string> SplitOutsideQuotes(string text, char separator)
        {
            var parts = new List<string>();
            bool quoted = false;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '"')
                    quoted = !quoted;
                else if (text[i] == separator && !quoted)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }
    }
}

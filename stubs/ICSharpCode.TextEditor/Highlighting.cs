// Stand-in for the ICSharpCode.TextEditor library (not served on NuGet): highlighting colours, the
// strategy contract, and the .xshd (v1) syntax-mode loading done by FileSyntaxModeProvider,
// HighlightingManager and HighlightingStrategyFactory. Built-in modes are the .xshd files in Modes/.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;

namespace ICSharpCode.TextEditor.Document
{
    public class HighlightColor
    {
        public HighlightColor(Color color, bool bold, bool italic) { Color = color; Bold = bold; Italic = italic; }

        public HighlightColor(Color color, Color backgroundColor, bool bold, bool italic) : this(color, bold, italic)
        {
            BackgroundColor = backgroundColor; HasBackground = true;
        }

        /// <summary>Reads color, bgcolor, bold and italic attributes of an .xshd element.</summary>
        public HighlightColor(XmlElement el, HighlightColor defaults)
        {
            Color = el.HasAttribute("color") ? ParseColor(el.GetAttribute("color")) : defaults?.Color ?? Color.Black;
            if (el.HasAttribute("bgcolor")) { BackgroundColor = ParseColor(el.GetAttribute("bgcolor")); HasBackground = true; }
            Bold = el.GetAttribute("bold") == "true";
            Italic = el.GetAttribute("italic") == "true";
        }

        public Color Color { get; private set; }
        public Color BackgroundColor { get; private set; }
        public bool HasBackground { get; private set; }
        public bool Bold { get; private set; }
        public bool Italic { get; private set; }

        public Font GetFont(Font baseFont)
        {
            var style = (Bold ? FontStyle.Bold : 0) | (Italic ? FontStyle.Italic : 0);
            return style == FontStyle.Regular ? baseFont : new Font(baseFont, style);
        }

        internal static Color ParseColor(string c)
        {
            if (c.StartsWith("SystemColors."))
                return (Color)typeof(SystemColors).GetProperty(c.Substring(13)).GetValue(null, null);
            if (c.StartsWith("#") && c.Length == 9)
                return Color.FromArgb(Convert.ToInt32(c.Substring(1), 16));
            return ColorTranslator.FromHtml(c);
        }
    }

    public class HighlightBackground : HighlightColor
    {
        public HighlightBackground(Color color, Color backgroundColor, bool bold, bool italic)
            : base(color, backgroundColor, bold, italic) { }

        public HighlightBackground(XmlElement el) : base(el, null) { }
    }

    public interface IHighlightingStrategy
    {
        string Name { get; }
        string[] Extensions { get; }
        Dictionary<string, string> Properties { get; }
        HighlightColor GetColorFor(string name);
        void MarkTokens(IDocument document, List<LineSegment> lines);
        void MarkTokens(IDocument document);
    }

    /// <summary>
    /// A strategy made of the environment colours, keywords, spans and digits of one .xshd
    /// definition; without a definition it colours everything with the default text colour.
    /// </summary>
    public class DefaultHighlightingStrategy : IHighlightingStrategy
    {
        private class Span
        {
            public string Begin, End; public char Escape; public bool StopEol; public HighlightColor Color;
        }

        private readonly Dictionary<string, HighlightColor> _environment = new Dictionary<string, HighlightColor>();
        private readonly Dictionary<string, HighlightColor> _keywords = new Dictionary<string, HighlightColor>(StringComparer.Ordinal);
        private readonly List<Span> _spans = new List<Span>();
        private HighlightColor _digits;
        private bool _ignoreCase;
        private string _delimiters = "&<>~!%^*()-+=|\\#/{}[]:;\"' ,\t.?";

        public DefaultHighlightingStrategy() : this("Default") { }

        public DefaultHighlightingStrategy(string name)
        {
            Name = name;
            Extensions = new string[0];
            DefaultTextColor = new HighlightBackground(SystemColors.WindowText, SystemColors.Window, false, false);
            _environment["Default"] = DefaultTextColor;
            _environment["Selection"] = new HighlightBackground(SystemColors.HighlightText, SystemColors.Highlight, false, false);
            _environment["VRuler"] = new HighlightColor(SystemColors.ControlLight, false, false);
            _environment["InvalidLines"] = new HighlightColor(Color.Red, false, false);
            _environment["CaretMarker"] = new HighlightColor(Color.FromArgb(0xF0, 0xF0, 0xF1), false, false);
            _environment["LineNumbers"] = new HighlightBackground(SystemColors.ControlDark, SystemColors.Window, false, false);
            _environment["FoldLine"] = new HighlightColor(SystemColors.ControlDark, false, false);
            _environment["FoldMarker"] = new HighlightColor(SystemColors.WindowText, false, false);
            _environment["SelectedFoldLine"] = new HighlightColor(SystemColors.WindowText, false, false);
            _environment["EOLMarkers"] = new HighlightColor(SystemColors.ControlLight, false, false);
            _environment["SpaceMarkers"] = new HighlightColor(SystemColors.ControlLight, false, false);
            _environment["TabMarkers"] = new HighlightColor(SystemColors.ControlLight, false, false);
        }

        public string Name { get; internal set; }
        public string[] Extensions { get; internal set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
        public HighlightColor DefaultTextColor { get; private set; }

        public HighlightColor GetColorFor(string name)
        {
            HighlightColor color;
            return _environment.TryGetValue(name, out color) ? color : DefaultTextColor;
        }

        public void ResolveReferences() { }

        internal void Load(XmlElement root)
        {
            Name = root.GetAttribute("name");
            Extensions = root.GetAttribute("extensions").Split(new[] { ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (XmlElement el in root.SelectNodes("Environment/*"))
            {
                var color = el.HasAttribute("bgcolor") ? new HighlightBackground(el) : new HighlightColor(el, DefaultTextColor);
                _environment[el.Name] = color;
                if (el.Name == "Default") DefaultTextColor = color;
            }
            foreach (XmlElement el in root.SelectNodes("Properties/Property"))
                Properties[el.GetAttribute("name")] = el.GetAttribute("value");
            var digits = root.SelectSingleNode("Digits") as XmlElement;
            if (digits != null) _digits = new HighlightColor(digits, DefaultTextColor);
            var ruleSet = root.SelectSingleNode("RuleSets/RuleSet") as XmlElement;
            if (ruleSet == null) return;
            _ignoreCase = ruleSet.GetAttribute("ignorecase") == "true";
            var delim = ruleSet.SelectSingleNode("Delimiters");
            if (delim != null) _delimiters = delim.InnerText + " \t";
            foreach (XmlElement el in ruleSet.SelectNodes("Span"))
            {
                string escape = el.GetAttribute("escapecharacter");
                _spans.Add(new Span
                {
                    Begin = el.SelectSingleNode("Begin")?.InnerText,
                    End = el.SelectSingleNode("End")?.InnerText,
                    Escape = escape.Length > 0 ? escape[0] : '\0',
                    StopEol = el.GetAttribute("stopateol") == "true",
                    Color = new HighlightColor(el, DefaultTextColor)
                });
            }
            foreach (XmlElement el in ruleSet.SelectNodes("KeyWords"))
            {
                var color = new HighlightColor(el, DefaultTextColor);
                foreach (XmlElement key in el.SelectNodes("Key"))
                    _keywords[_ignoreCase ? key.GetAttribute("word").ToUpperInvariant() : key.GetAttribute("word")] = color;
            }
        }

        public void MarkTokens(IDocument document)
        {
            MarkTokens(document, new List<LineSegment>(document.LineSegmentCollection));
        }

        /// <summary>Marks the given lines; spans that go past a line end are followed from the document start.</summary>
        public void MarkTokens(IDocument document, List<LineSegment> lines)
        {
            var wanted = new HashSet<LineSegment>(lines);
            Span open = null;
            foreach (LineSegment line in document.LineSegmentCollection)
            {
                var words = new List<TextWord>();
                open = MarkLine(document, line, words, open);
                if (wanted.Contains(line))
                {
                    line.Words = words;
                    document.RequestUpdate(new TextAreaUpdate(TextAreaUpdateType.SingleLine, line.LineNumber));
                }
            }
        }

        private Span MarkLine(IDocument document, LineSegment line, List<TextWord> words, Span open)
        {
            string text = document.GetText(line);
            int i = 0;
            Action<int, int, HighlightColor> add = (start, len, color) =>
            {
                if (len > 0) words.Add(new TextWord(document, line, start, len, color, color == DefaultTextColor));
            };
            while (i < text.Length)
            {
                if (open != null)
                {
                    int end = FindSpanEnd(text, i, open);
                    add(i, (end < 0 ? text.Length : end) - i, open.Color);
                    i = end < 0 ? text.Length : end;
                    if (end >= 0) open = null;
                    continue;
                }
                char c = text[i];
                if (c == ' ' || c == '\t') { words.Add(c == ' ' ? TextWord.Space : TextWord.Tab); i++; continue; }
                var span = _spans.FirstOrDefault(s => s.Begin != null && string.CompareOrdinal(text, i, s.Begin, 0, s.Begin.Length) == 0);
                if (span != null)
                {
                    int end = span.End == null ? -1 : FindSpanEnd(text, i + span.Begin.Length, span);
                    int stop = end < 0 ? text.Length : end;
                    add(i, stop - i, span.Color);
                    if (end < 0 && span.End != null && !span.StopEol) open = span;
                    i = stop;
                    continue;
                }
                int j = i;
                while (j < text.Length && _delimiters.IndexOf(text[j]) < 0) j++;
                if (j == i) j++;
                string word = text.Substring(i, j - i);
                HighlightColor color;
                if (!_keywords.TryGetValue(_ignoreCase ? word.ToUpperInvariant() : word, out color))
                    color = _digits != null && char.IsDigit(word[0]) ? _digits : DefaultTextColor;
                add(i, j - i, color);
                i = j;
            }
            return open;
        }

        private static int FindSpanEnd(string text, int from, Span span)
        {
            if (span.End == null) return -1;
            for (int k = from; k < text.Length; k++)
            {
                if (span.Escape != '\0' && text[k] == span.Escape) { k++; continue; }
                if (string.CompareOrdinal(text, k, span.End, 0, span.End.Length) == 0) return k + span.End.Length;
            }
            return -1;
        }
    }

    public class SyntaxMode
    {
        public SyntaxMode(string fileName, string name, string extensions)
        {
            FileName = fileName; Name = name;
            Extensions = extensions.Split(new[] { ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
        }
        public string FileName { get; set; }
        public string Name { get; set; }
        public string[] Extensions { get; set; }
    }

    public interface ISyntaxModeFileProvider
    {
        ICollection<SyntaxMode> SyntaxModes { get; }
        XmlTextReader GetSyntaxModeFile(SyntaxMode syntaxMode);
    }

    /// <summary>Offers every *.xshd file of a folder, named by its SyntaxDefinition's name attribute.</summary>
    public class FileSyntaxModeProvider : ISyntaxModeFileProvider
    {
        private readonly string _directory;
        private readonly List<SyntaxMode> _modes = new List<SyntaxMode>();

        public FileSyntaxModeProvider(string directory)
        {
            _directory = directory;
            foreach (string file in Directory.GetFiles(directory, "*.xshd"))
            {
                using (var reader = new XmlTextReader(file))
                {
                    reader.MoveToContent();
                    if (reader.Name == "SyntaxDefinition")
                        _modes.Add(new SyntaxMode(Path.GetFileName(file), reader.GetAttribute("name"), reader.GetAttribute("extensions") ?? ""));
                }
            }
        }

        public ICollection<SyntaxMode> SyntaxModes { get { return _modes; } }

        public XmlTextReader GetSyntaxModeFile(SyntaxMode syntaxMode)
        {
            return new XmlTextReader(Path.Combine(_directory, syntaxMode.FileName));
        }
    }

    /// <summary>The built-in modes, embedded in this assembly from Modes/*.xshd.</summary>
    internal class ResourceSyntaxModeProvider : ISyntaxModeFileProvider
    {
        private readonly List<SyntaxMode> _modes = new List<SyntaxMode>();

        public ResourceSyntaxModeProvider()
        {
            var asm = typeof(ResourceSyntaxModeProvider).Assembly;
            foreach (string res in asm.GetManifestResourceNames().Where(r => r.EndsWith(".xshd")))
                using (var reader = new XmlTextReader(asm.GetManifestResourceStream(res)))
                {
                    reader.MoveToContent();
                    _modes.Add(new SyntaxMode(res, reader.GetAttribute("name"), reader.GetAttribute("extensions") ?? ""));
                }
        }

        public ICollection<SyntaxMode> SyntaxModes { get { return _modes; } }

        public XmlTextReader GetSyntaxModeFile(SyntaxMode syntaxMode)
        {
            return new XmlTextReader(typeof(ResourceSyntaxModeProvider).Assembly.GetManifestResourceStream(syntaxMode.FileName));
        }
    }

    public static class HighlightingDefinitionParser
    {
        public static DefaultHighlightingStrategy Parse(SyntaxMode syntaxMode, XmlReader xmlReader)
        {
            var doc = new XmlDocument();
            doc.Load(xmlReader);
            var strategy = new DefaultHighlightingStrategy();
            strategy.Load(doc.DocumentElement);
            if (syntaxMode != null && string.IsNullOrEmpty(strategy.Name)) strategy.Name = syntaxMode.Name;
            return strategy;
        }
    }

    /// <summary>
    /// Knows the syntax modes of the registered providers; a strategy is parsed on first request and
    /// kept until a provider registers the same name again.
    /// </summary>
    public class HighlightingManager
    {
        private readonly Dictionary<string, object> _definitions = new Dictionary<string, object>();

        public static HighlightingManager Manager { get; } = new HighlightingManager();

        private HighlightingManager()
        {
            AddSyntaxModeFileProvider(new ResourceSyntaxModeProvider());
        }

        public void AddSyntaxModeFileProvider(ISyntaxModeFileProvider provider)
        {
            foreach (SyntaxMode mode in provider.SyntaxModes)
                _definitions[mode.Name] = Tuple.Create(mode, provider);
        }

        public void AddHighlightingStrategy(IHighlightingStrategy strategy)
        {
            _definitions[strategy.Name] = strategy;
        }

        public IHighlightingStrategy DefaultHighlighting { get { return FindHighlighter("Default") ?? new DefaultHighlightingStrategy(); } }

        public IHighlightingStrategy FindHighlighter(string name)
        {
            object entry;
            if (name == null || !_definitions.TryGetValue(name, out entry)) return null;
            var source = entry as Tuple<SyntaxMode, ISyntaxModeFileProvider>;
            if (source == null) return (IHighlightingStrategy)entry;
            using (var reader = source.Item2.GetSyntaxModeFile(source.Item1))
            {
                var strategy = HighlightingDefinitionParser.Parse(source.Item1, reader);
                _definitions[name] = strategy;
                return strategy;
            }
        }
    }

    public static class HighlightingStrategyFactory
    {
        public static IHighlightingStrategy CreateHighlightingStrategy()
        {
            return HighlightingManager.Manager.DefaultHighlighting;
        }

        /// <summary>An unknown name gives the default strategy.</summary>
        public static IHighlightingStrategy CreateHighlightingStrategy(string name)
        {
            return HighlightingManager.Manager.FindHighlighter(name) ?? CreateHighlightingStrategy();
        }
    }
}

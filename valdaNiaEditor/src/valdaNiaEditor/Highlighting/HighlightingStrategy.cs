/*
 * Implements the editor's highlighting interface for macro text, turning each document line into a
 * list of coloured words. For each line, ColorLine either paints the whole line in the comment
 * colour or runs an ordered list of regex rules through BreakSegments. Each rule claims the text
 * of its first capture group and passes only the unclaimed gaps to the next rule. The claimed
 * pieces, keyed by line-relative offset in the shared highlightParts list, are then emitted left
 * to right, and ParseLine swaps lone spaces and tabs for the library's whitespace words. The
 * second class runs the same pipeline with only a whitespace rule.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.TextEditor.Document;
using System.Text.RegularExpressions;
using ICSharpCode.TextEditor;
using System.Drawing;

namespace valdaNiaEditor.Highlighting
{
    /// <summary>
    /// Dark-theme strategy for ".iim" macro files: apostrophe comments, commands, strings,
    /// variables, parameters and operators each get their own colour on a dark background.
    /// </summary>
    public class HighlightingStrategyDark : IHighlightingStrategy
    {
        /// <summary>
        /// Foreground for lines matched by the comment regex; ColorLine gives them no other
        /// colouring.
        /// </summary>
        private Color CommentColor = Color.FromArgb(46, 140, 46);

        /// <summary>
        /// A run of line text not yet claimed by any rule; Offset is the run's start relative to
        /// the line start, so pieces cut from it can be placed back on the line.
        /// </summary>
        private class Segment
        {
            public Segment()
            {

            }
            public Segment(string text, int offset)
            {
                Text = text;
                Offset = offset;
            }
            public string Text { get; set; }
            public int Offset { get; set; }
            /// <summary>
            /// Reads Text directly, so a Segment must have Text set before Length is used.
            /// </summary>
            public int Length { get { return Text.Length; } }
        }

        /// <summary>
        /// A claimed or leftover piece of text with its colour; only Length is used when emitting,
        /// since AddWord reads the characters from the document by offset.
        /// </summary>
        private class HighlightPart
        {
            public HighlightPart() { }
            public HighlightPart(string part, HighlightColor highlight)
            {
                Part = part;
                Highlight = highlight;
            }
            public HighlightPart(TextWord word)
            {
                Part = word.Word;
                Highlight = word.SyntaxColor;
            }
            public string Part { get; set; }
            public int Length { get { return Part.Length; } }
            public HighlightColor Highlight { get; set; }
        }

        /// <summary>
        /// Per-line map from line-relative start offset to piece; ColorLine creates it and nulls it
        /// afterwards, and BreakSegments writes into it, so BreakSegments is only valid while
        /// ColorLine is running. SortedList throws on a duplicate key, so two pieces must never
        /// start at the same offset.
        /// </summary>
        private SortedList<int, HighlightPart> highlightParts;

        /// <summary>
        /// Pairs a regex with a colour; only capture group 1 is coloured, and the rest of the match
        /// only gives context.
        /// </summary>
        private class HighlightRule
        {
            public HighlightRule(string regex, bool ignoreCase, HighlightColor highlight)
            {
                RegexOptions options = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
                Regex = new System.Text.RegularExpressions.Regex(regex, options);
                Highlight = highlight;
            }
            public HighlightRule(){}

            public Regex Regex { get;set;}
            public HighlightColor Highlight { get; set; }
        }

        private Dictionary<string, string> properties = new Dictionary<string, string>();
        private List<HighlightRule> rules = new List<HighlightRule>();
        private DefaultHighlightingStrategy defaultStrategy = new DefaultHighlightingStrategy();
        /// <summary>
        /// Matches an apostrophe comment after optional whitespace, and also blank or
        /// whitespace-only lines, because the comment group is optional.
        /// </summary>
        private Regex comment = new Regex(@"^\s*(?:\'(.*))?$", RegexOptions.Compiled);

        public HighlightingStrategyDark()
        {
            // Records the apostrophe as the line-comment marker, the same character the comment
            // regex looks for.
            properties.Add("LineComment", "'");

            // Rules run in list order and each sees only text left unclaimed by earlier ones. This
            // first rule sees the whole line, so "^" here means the true line start: a command
            // word at the start of the line, followed by whitespace or the end.
            rules.Add(new HighlightRule(@"^\s*(add|back|clear|click|ds|event(?:s)?|filedelete|filter|forward|frame|imageclick|imagesearch|oncertificatedialog|ondialog|ondownload|onerrordialog|onlogin|onprint|onscripterror|onsecuritydialog|oninsecureconnection|onwebpagedialog|pause|print|prompt|proxy|refresh|saveas|saveitem|screenshot|search|set|size|stopwatch|tab|tag|tray|url|version|wait|display)(?:\s+|\z)", true, new HighlightColor(Color.FromArgb(33, 156, 165), false, false)));
            // An "=" followed by an optional quote and at least 44 characters of letters, digits,
            // "+", "/" or "=" (eleven or more groups of four), running to the end of the segment.
            // This is the only rule whose colour sets the italic flag.
            rules.Add(new HighlightRule(@"(?:=\s*)(""?(?:[A-Za-z0-9\+\/\=]{4}){11,}""?$)", false, new HighlightColor(Color.LightSeaGreen, false, true)));
            // A double-quoted string that allows backslash escapes. Because it runs before the
            // keyword, variable and operator rules, words inside quotes keep the string colour.
            rules.Add(new HighlightRule("(\"[^\"\\\\]*(?:\\\\.[^\"\\\\]*)*\")", false, new HighlightColor(Color.FromArgb(204, 102, 51), false, false)));
            // Value keywords preceded by whitespace. The "(?<!=)" lookbehind sees only the current
            // segment's text, not characters that earlier rules have already claimed.
            rules.Add(new HighlightRule(@"(?<!=)\s+(yes|no|ok|storedkey|tmpkey|slow|medium|fast|closeallothers|close|open|new|null|default|gdi|java|tabs(?:_connected|_disconnected)?|popups)(?:\s+|$)", true, new HighlightColor(Color.FromArgb(190, 88, 88), false, false)));
            rules.Add(new HighlightRule(@"\s*(eval)\(", true, new HighlightColor(Color.FromArgb(33, 156, 165), false, false)));
            // Placeholders in double braces, with an optional "!" inside, such as "{{!name}}".
            rules.Add(new HighlightRule(@"\s*({{!?(?:\w+)}})", false, new HighlightColor(Color.DarkOrange, false, false)));
            // Built-in "!" variables; the optional prefixes and suffixes in each group widen the
            // set of names matched, as in "!timeout_step" or "!col12".
            rules.Add(new HighlightRule(@"\s*(!(?:var\d|clipboard|encryption|useragent|loop|image(?:x|y)|extract(?:_test_popup|dialog)?|errorignore|filestopwatch|endofpage|markobject|now|datasource(?:_line|_columns|_delimiter)?|col\d+|replayspeed|singlestep|playbackdelay|boost|folder_(?:datasources?|downloads?|macros|logs?)|fail_on_all_navigateerrors|popup_allowed|linenumber_delta|http_errorcode|window_title|region_(?:top|bottom|left|right)|(?:folder|folder_|file|file_)?stopwatch(?:time|_header)?|tagsourceindex|file(?:_)?profiler|file(?:_)?log|markobject|tag(?:x|y)|timeout(?:_macro|_step|_page|_download)?|x_(?:ignore_(?:timeout|tagnotfound)|perflog_notargetpath|v7_(?:interactive_readystate_workaround|screenshot_method)|alt_attribute_value|continue_load_after_stop|perm_(?:new_window_behavior|show_dialogs_as_tabs|ds_auto_scroll))|urlcurrent|waitpagecomplete|downloaded_(?:file_name|size)|use_downloadManager))(?:\b)", true, new HighlightColor(Color.FromArgb(150, 150, 255), false, false)));
            // Parameter names between whitespace and "=", such as " goto=". Only the name is
            // claimed, and the "=" is left for the operator rule.
            rules.Add(new HighlightRule(@"\s+(cancel|x|y|macro|content|name|type|status|t|pos|button|folder|file|wait|continue|user|password|id|image|form|attr|extract|goto|build|recorder|seconds|xpath|selector|cmd|source|ignore_case|confidence|algorithm|fail|disallow|checksum|size|button|(?:point|char|key)(?:s)?)\s*=", true, new HighlightColor(Color.FromArgb(223, 161, 110), false, false)));
            // A word after "=" or "&&" that is followed by ":" plus a word character or by a
            // quote; the word alone is coloured.
            rules.Add(new HighlightRule(@"(?:(?:=\s*|&&)([-\w]+)(?::\w|"")+)", false, new HighlightColor(Color.WhiteSmoke, false, false)));
            rules.Add(new HighlightRule(@"(\<(?:br|lf|sp)\>)", true, new HighlightColor(Color.DarkGoldenrod, false, false)));
            // Single operator tokens: a lone "=" (not part of "=="), "&&", "%", "$", "#", "*" or
            // ":". Each match claims one token.
            rules.Add(new HighlightRule(@"((?<!=)=(?!=)|&&|%|\$|\#|\*|:){1}", false, new HighlightColor(Color.FromArgb(33, 156, 165), false, false)));
            // The last two rules claim every remaining whitespace character one at a time, so
            // ParseLine later sees words made of exactly one space or tab.
            rules.Add(new HighlightRule(@"(\t{1})", false, new HighlightColor(Color.White, false, false)));
            rules.Add(new HighlightRule(@"(\s{1})", false, new HighlightColor(Color.White, false, false)));
        }

        public Dictionary<string, string> Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Fixed colours for markers and for the editor background, gutter and fold line; any other
        /// name falls back to the library's default strategy.
        /// </summary>
        public HighlightColor GetColorFor(string name)
        {
            switch (name)
            {
                case "TabMarkers":
                case "SpaceMarkers":
                case "EOLMarkers":
                    return new HighlightColor(Color.Orange, false, false);
                case "Default":
                case "LineNumbers":
                case "FoldLine":
                    return new HighlightBackground(Color.FromArgb(33, 156, 165), Color.FromArgb(35, 35, 35), false, false);
            }

            return defaultStrategy.GetColorFor(name);
        }

        /// <summary>
        /// Re-tokenises the given lines from scratch and asks for each one to be repainted.
        /// </summary>
        public void MarkTokens(IDocument document, List<LineSegment> lines)
        {
            for (int index = 0; index < lines.Count; ++index)
            {
                LineSegment line = lines[index];
                // Clears the old words first, because AddWord only appends.
                line.Words = new List<TextWord>();
                ColorLine(document, line);
                document.RequestUpdate(new TextAreaUpdate(TextAreaUpdateType.SingleLine, line.LineNumber));
            }
        }

        /// <summary>
        /// Replaces one-character space and tab words with the library's shared TextWord.Space and
        /// TextWord.Tab objects. The list length stays the same, so the index loop is safe.
        /// </summary>
        private void ParseLine(IDocument document, LineSegment line)
        {
            for (int i = 0; i < line.Words.Count; i++)
            {
                switch (line.Words[i].Word)
                {
                    case " ":
                        line.Words.RemoveAt(i);
                        line.Words.Insert(i, TextWord.Space);
                        break;
                    case "\t":
                        line.Words.RemoveAt(i);
                        line.Words.Insert(i, TextWord.Tab);
                        break;
                }
            }
        }

        /// <summary>
        /// Applies one rule to every segment. Each group-1 match is recorded in highlightParts at
        /// its offset on the line, and the text before, between and after matches is returned as
        /// the new, smaller set of segments.
        /// </summary>
        private List<Segment> BreakSegments(List<Segment> segments, HighlightRule rule)
        {
            List<Segment> newSegments = new List<Segment>();

            foreach (Segment segment in segments)
            {
                // Anchors and lookarounds are evaluated against the segment's own text, so "^" and
                // "$" mean the segment's ends, not the line's.
                MatchCollection matches = rule.Regex.Matches(segment.Text);
                int previousMatch = 0;

                foreach (Match match in matches)
                {
                    Group group = match.Groups[1];
                    // previousMatch is the end of the last claimed group in this segment; a group
                    // starting before it is skipped, so claimed pieces never overlap.
                    if (group.Index >= previousMatch)
                    {
                        // Keys are line-relative. For example, a group at index 1 of a segment at
                        // offset 3 is stored at offset 4.
                        highlightParts.Add(group.Index + segment.Offset, new HighlightPart(group.Value, rule.Highlight));

                        if (group.Index > previousMatch)
                        {
                            // Keeps the unclaimed gap before this match, shifted to line-relative
                            // offsets, so later rules can still colour it.
                            newSegments.Add(new Segment(segment.Text.Substring(previousMatch, group.Index - previousMatch), previousMatch + segment.Offset));
                        }

                        previousMatch = group.Index + group.Length;
                    }
                }

                // The tail after the last match, or the whole segment when nothing matched, also
                // stays available.
                if (segment.Length > previousMatch)
                {
                    newSegments.Add(new Segment(segment.Text.Substring(previousMatch, segment.Length - previousMatch), previousMatch + segment.Offset));
                }
            }

            return newSegments;
        }

        /// <summary>
        /// Worked example for "url goto=x". The command rule claims "url" at 0, the parameter rule
        /// claims "goto" at 4, the operator rule claims "=" at 8, and the whitespace rule claims "
        /// " at 3. The leftover "x" at 9 becomes a default word.
        /// </summary>
        private void ColorLine(IDocument document, LineSegment line)
        {
            int offset = line.Offset;
            int lastSyntaxStart = 0;

            string lineText = document.GetText(offset, line.Length);

            // Blank lines match here as well. An empty line adds nothing, because AddWord drops
            // zero-length words.
            if (comment.IsMatch(lineText))
            {
                AddWord(document, line, lastSyntaxStart, line.Length, new HighlightColor(CommentColor, false, false));
            }
            else
            {
                highlightParts = new SortedList<int, HighlightPart>();

                List<Segment> segments = new List<Segment>();

                // The first segment is the whole line at offset 0, so every later offset is
                // relative to the line start.
                segments.Add(new Segment(lineText, 0));

                foreach (HighlightRule rule in rules)
                {
                    segments = BreakSegments(segments, rule);
                }

                // Text no rule claimed gets the default WhiteSmoke colour. With the claimed
                // pieces, the words then cover the whole line with no gaps.
                foreach (Segment segment in segments)
                {
                    highlightParts.Add(segment.Offset, new HighlightPart(segment.Text, new HighlightColor(Color.WhiteSmoke, false, false)));
                }

                // SortedList enumerates in ascending key order, so the words are appended left to
                // right as the line's word list requires.
                foreach (KeyValuePair<int, HighlightPart> part in highlightParts)
                {
                    AddWord(document, line, part.Key, part.Value.Length, part.Value.Highlight);
                }

                ParseLine(document, line);

                highlightParts.Clear();
                // Dropping the map ends the window in which BreakSegments may write to it.
                highlightParts = null;
            }
        }

        /// <summary>
        /// Appends one word covering the given line-relative range; zero-length ranges are skipped.
        /// </summary>
        private void AddWord(IDocument document, LineSegment line, int startOffset, int length, HighlightColor color)
        {
            if (length == 0)
                return;

            line.Words.Add(new TextWord(document, line, startOffset, length, color, false));
        }

        public string Name
        {
            get { return "valdaNia"; }
        }

        public string[] Extensions
        {
            // The single file extension this strategy is registered for.
            get { return new string[] { ".iim" }; }
        }

        /// <summary>
        /// Convenience overload that re-tokenises every line of the document.
        /// </summary>
        public void MarkTokens(ICSharpCode.TextEditor.Document.IDocument document)
        {
            MarkTokens(document, new List<ICSharpCode.TextEditor.Document.LineSegment>(document.LineSegmentCollection));
        }
    }

    /// <summary>
    /// Plain variant of the dark theme: same colours and pipeline, but no comment handling and a
    /// single rule. Each whitespace character becomes its own word, and every other run stays
    /// default WhiteSmoke text.
    /// </summary>
    public class HighlightingStrategyDarkNovaldaNia : IHighlightingStrategy
    {
        private class Segment
        {
            public Segment()
            {

            }
            public Segment(string text, int offset)
            {
                Text = text;
                Offset = offset;
            }
            public string Text { get; set; }
            public int Offset { get; set; }
            public int Length { get { return Text.Length; } }
        }

        private class HighlightPart
        {
            public HighlightPart() { }
            public HighlightPart(string part, HighlightColor highlight)
            {
                Part = part;
                Highlight = highlight;
            }
            public HighlightPart(TextWord word)
            {
                Part = word.Word;
                Highlight = word.SyntaxColor;
            }
            public string Part { get; set; }
            public int Length { get { return Part.Length; } }
            public HighlightColor Highlight { get; set; }
        }

        private SortedList<int, HighlightPart> highlightParts;

        private class HighlightRule
        {
            public HighlightRule(string regex, bool ignoreCase, HighlightColor highlight)
            {
                RegexOptions options = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
                Regex = new System.Text.RegularExpressions.Regex(regex, options);
                Highlight = highlight;
            }
            public HighlightRule() { }

            public Regex Regex { get; set; }
            public HighlightColor Highlight { get; set; }
        }

        private Dictionary<string, string> properties = new Dictionary<string, string>();
        private List<HighlightRule> rules = new List<HighlightingStrategyDarkNovaldaNia.HighlightRule>();
        private DefaultHighlightingStrategy defaultStrategy = new DefaultHighlightingStrategy();

        public HighlightingStrategyDarkNovaldaNia()
        {
            // The only rule. It splits lines at each whitespace character, so for example "a b"
            // becomes "a", " " and "b".
            rules.Add(new HighlightingStrategyDarkNovaldaNia.HighlightRule(@"(\s{1})", false, new HighlightColor(Color.White, false, false)));
        }

        public Dictionary<string, string> Properties
        {
            get { return properties; }
        }

        public HighlightColor GetColorFor(string name)
        {
            switch (name)
            {
                case "TabMarkers":
                case "SpaceMarkers":
                case "EOLMarkers":
                    return new HighlightColor(Color.Orange, false, false);
                case "Default":
                case "LineNumbers":
                case "FoldLine":
                    return new HighlightBackground(Color.FromArgb(33, 156, 165), Color.FromArgb(35, 35, 35), false, false);
            }

            return defaultStrategy.GetColorFor(name);
        }

        public void MarkTokens(IDocument document, List<LineSegment> lines)
        {
            for (int index = 0; index < lines.Count; ++index)
            {
                LineSegment line = lines[index];
                line.Words = new List<TextWord>();
                ColorLine(document, line);
                document.RequestUpdate(new TextAreaUpdate(TextAreaUpdateType.SingleLine, line.LineNumber));
            }
        }

        private void ParseLine(IDocument document, LineSegment line)
        {
            for (int i = 0; i < line.Words.Count; i++)
            {
                switch (line.Words[i].Word)
                {
                    case " ":
                        line.Words.RemoveAt(i);
                        line.Words.Insert(i, TextWord.Space);
                        break;
                    case "\t":
                        line.Words.RemoveAt(i);
                        line.Words.Insert(i, TextWord.Tab);
                        break;
                }
            }
        }

        private List<Segment> BreakSegments(List<Segment> segments, HighlightRule rule)
        {
            List<Segment> newSegments = new List<Segment>();

            foreach (Segment segment in segments)
            {
                MatchCollection matches = rule.Regex.Matches(segment.Text);
                int previousMatch = 0;

                foreach (Match match in matches)
                {
                    Group group = match.Groups[1];
                    if (group.Index >= previousMatch)
                    {
                        highlightParts.Add(group.Index + segment.Offset, new HighlightingStrategyDarkNovaldaNia.HighlightPart(group.Value, rule.Highlight));

                        if (group.Index > previousMatch)
                        {
                            newSegments.Add(new Segment(segment.Text.Substring(previousMatch, group.Index - previousMatch), previousMatch + segment.Offset));
                        }

                        previousMatch = group.Index + group.Length;
                    }
                }

                if (segment.Length > previousMatch)
                {
                    newSegments.Add(new Segment(segment.Text.Substring(previousMatch, segment.Length - previousMatch), previousMatch + segment.Offset));
                }
            }

            return newSegments;
        }

        private void ColorLine(IDocument document, LineSegment line)
        {
            int offset = line.Offset;

            string lineText = document.GetText(offset, line.Length);

            // Unlike the dark strategy, there is no comment check, so every line goes through the
            // rule pipeline.
            highlightParts = new SortedList<int, HighlightPart>();

            List<Segment> segments = new List<Segment>();

            segments.Add(new Segment(lineText, 0));

            foreach (HighlightRule rule in rules)
            {
                segments = BreakSegments(segments, rule);
            }

            foreach (Segment segment in segments)
            {
                highlightParts.Add(segment.Offset, new HighlightingStrategyDarkNovaldaNia.HighlightPart(segment.Text, new HighlightColor(Color.WhiteSmoke, false, false)));
            }

            foreach (KeyValuePair<int, HighlightPart> part in highlightParts)
            {
                AddWord(document, line, part.Key, part.Value.Length, part.Value.Highlight);
            }

            ParseLine(document, line);

            highlightParts.Clear();
            highlightParts = null;
        }

        private void AddWord(IDocument document, LineSegment line, int startOffset, int length, HighlightColor color)
        {
            if (length == 0)
                return;

            line.Words.Add(new TextWord(document, line, startOffset, length, color, false));
        }

        public string Name
        {
            get { return "NoMacros"; }
        }

        public string[] Extensions
        {
            // An array holding one empty string rather than a real extension.
            get { return new string[] { "" }; }
        }

        public void MarkTokens(ICSharpCode.TextEditor.Document.IDocument document)
        {
            MarkTokens(document, new List<ICSharpCode.TextEditor.Document.LineSegment>(document.LineSegmentCollection));
        }
    }
}

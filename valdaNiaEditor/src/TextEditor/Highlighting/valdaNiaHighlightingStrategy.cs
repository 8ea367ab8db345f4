/*
 * Colors the lines of ".iim" macro text for the ICSharpCode text editor. A blank line, or one
 * starting with an apostrophe, becomes one dark green word. Otherwise ColorLine runs an ordered
 * list of regex rules, and BreakSegments gives each rule only the text that earlier rules left
 * over. Each rule's first capture group is recorded with its color in highlightParts, keyed by
 * line offset. Leftover text is added in black, and all parts become TextWords in offset order.
 * MarkTokens resets each line's words, colors the line and requests a repaint of it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;
using System.Text.RegularExpressions;

namespace TextEditor.Highlighting
{
    public class valdaNiaHighlightingStrategy : IHighlightingStrategy
    {
        /// <summary>
        /// Parts found for the line being colored, keyed by offset within the line; it lives only
        /// during ColorLine and is shared with BreakSegments.
        /// </summary>
        private SortedList<int, HighlightPart> highlightParts;

        public string Name
        {
            get { return "valdaNia"; }
        }

        public string[] Extensions
        {
            get { return new[] { ".iim" }; }
        }

        private Dictionary<string, string> properties = new Dictionary<string, string>();
        private DefaultHighlightingStrategy defaultHighlightingStrategy = new DefaultHighlightingStrategy();
        private List<HighlightRule> rules = new List<HighlightRule>();

        public valdaNiaHighlightingStrategy()
        {
            this.Properties.Add("LineComment", "'");

            // Rule order matters: each rule sees only text that earlier rules left unclaimed, so
            // quoted strings are taken before the value keywords and a keyword inside quotes stays
            // violet.
            rules.Add(new HighlightRule(@"^\s*(add|back|clear|click|ds|filedelete|filter|frame|imageclick|imagesearch|oncertificatedialog|ondialog|ondownload|onerrordialog|onlogin|onprint|onscripterror|onsecuritydialog|onwebpagedialog|pause|print|prompt|proxy|refresh|saveas|saveitem|screenshot|search|set|size|stopwatch|tab|tag|tray|url|version|wait)(?:\s+|\z)", true, new HighlightColor(Color.Blue, false, false)));
            rules.Add(new HighlightRule("(\"[^\"\\\\]*(?:\\\\.[^\"\\\\]*)*\")", false, new HighlightColor(Color.DarkViolet, false, false)));
            rules.Add(new HighlightRule(@"(?:[^=])\s+(yes|no|ok|storedkey|tmpkey|slow|medium|fast|closeallothers|close|open|new)(\s+|$)", true, new HighlightColor(Color.DarkRed, false, false)));
            rules.Add(new HighlightRule(@"\s*({{!?(?:\w+)}})", false, new HighlightColor(Color.DarkOrange, false, false)));
            rules.Add(new HighlightRule(@"\s*(!(?:var\d|clipboard|encryption|useragent|loop|imagex|imagey|extract(?:_test_popup|dialog)?|errorignore|filestopwatch|endofpage|markobject|now|(?:folder_)?datasource(?:_line|_columns)?|col\d+|replayspeed|singlestep|fail_on_all_navigateerrors|region_(?:top|bottom|left|right)|(?:folder|folder_|file|file_)?stopwatch(?:timer|_header)?|tagsourceindex|file(?:_)?profiler|file(?:_)?log|markobject|tag(?:x|y)|timeout(?:_macro|_step|_page)?|urlcurrent|waitpagecomplete))(?:\b)", true, new HighlightColor(Color.DarkViolet, false, false)));
            rules.Add(new HighlightRule(@"\s+(cancel|x|y|keys|macro|content|name|type|status|t|pos|button|folder|file|wait|continue|user|password|id|image|form|attr|extract|goto|build|recorder|seconds|xpath|cmd|source|ignore_case)\s*=", true, new HighlightColor(Color.DarkRed, false, false)));
            rules.Add(new HighlightRule(@"(?:(?:=\s*|&&)([-\w]+)(?::\w|"")+)", false, new HighlightColor(Color.Black, false, false)));
            rules.Add(new HighlightRule(@"(\<(?:br|lf|sp)\>)", true, new HighlightColor(Color.DarkGoldenrod, false, false)));
            // Italicizes a long Base64 value after '='; the 88-character floor matches
            // Encryptor.IsEncrypted.
            rules.Add(new HighlightRule(@"(?:=\s*)([A-Za-z0-9\+\/\=]{88,}$)", false, new HighlightColor(Color.Black, false, true)));
            rules.Add(new HighlightRule(@"((?<!=)=(?!=)|&&|%|\$|\#|\*|:){1}", false, new HighlightColor(Color.DarkBlue, false, false)));
        }

        public Dictionary<string, string> Properties
        {
            get { return properties; }
        }

        public HighlightColor GetColorFor(string name)
        {
            return defaultHighlightingStrategy.GetColorFor(name);
        }

        public void MarkTokens(IDocument document, List<LineSegment> lines)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                LineSegment currentSegment = lines[i];
                // Words is replaced rather than appended to, so recoloring a line does not stack
                // old words.
                currentSegment.Words = new List<TextWord>();

                ColorLine(document, currentSegment);
                document.RequestUpdate(new TextAreaUpdate(TextAreaUpdateType.SingleLine, currentSegment.LineNumber));
            }
        }

        /// <summary>
        /// A piece of the line that no rule has claimed yet, with Offset counted from the start of
        /// the line.
        /// </summary>
        private class Segment
        {
            public Segment() { }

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

            public string Part { get; set; }
            public int Length { get { return Part.Length; } }
            public HighlightColor Highlight { get; set; }
        }

        /// <summary>
        /// Only capture group 1 is colored; the rest of a match, such as leading space or a
        /// trailing '=', stays unclaimed, so every pattern needs a first group.
        /// </summary>
        private class HighlightRule
        {
            public HighlightRule(string regex, bool ignoreCase, HighlightColor highlight)
            {
                RegexOptions regexOptions = ignoreCase ? RegexOptions.Compiled | RegexOptions.IgnoreCase : RegexOptions.Compiled;

                Regex = new Regex(regex, regexOptions);
                Highlight = highlight;
            }

            public HighlightRule() { }

            public Regex Regex { get; set; }
            public HighlightColor Highlight { get; set; }
        }

        /// <summary>
        /// Matches a blank line or one whose first non-space character is an apostrophe.
        /// </summary>
        private Regex comment = new Regex(@"^\s*(?:'(.*))?$", RegexOptions.Compiled);

        /// <summary>
        /// Splits each segment around the rule's group-1 matches: the matches become colored parts
        /// and the gaps become the new segment list.
        /// </summary>
        private List<Segment> BreakSegments(List<Segment> segments, HighlightRule rule)
        {
            List<Segment> result = new List<Segment>();

            foreach (var segment in segments)
            {
                MatchCollection regexMatches = rule.Regex.Matches(segment.Text);
                int currentPosition = 0;

                foreach (Match match in regexMatches)
                {
                    var group = match.Groups[1];
                    // A capture starting before the end of the last one taken is skipped, so
                    // claimed parts never overlap.
                    if (group.Index >= currentPosition)
                    {
                        // The key is the segment's offset plus the index inside it; SortedList.Add
                        // throws if that key is already present.
                        highlightParts.Add(group.Index + segment.Offset, new HighlightPart(group.Value, rule.Highlight));

                        if (group.Index > currentPosition)
                            result.Add(new Segment(segment.Text.Substring(currentPosition, group.Index - currentPosition), currentPosition + segment.Offset));

                        currentPosition = group.Index + group.Length;
                    }
                }

                // The tail after the last match, or the whole segment when nothing matched, stays
                // for later rules.
                if (segment.Length > currentPosition)
                    result.Add(new Segment(segment.Text.Substring(currentPosition, segment.Length - currentPosition), currentPosition + segment.Offset));
            }

            return result;
        }

        private void ColorLine(IDocument document, LineSegment line)
        {
            int start = line.Offset;
            int startOffset = 0;
            string lineText = document.GetText(start, line.Length);

            if (comment.IsMatch(lineText))
            {
                AddWord(document, line, startOffset, line.Length, new HighlightColor(Color.DarkGreen, false, false));
                return;
            }

            highlightParts = new SortedList<int, HighlightPart>();

            List<Segment> segments = new List<Segment>();
            segments.Add(new Segment(lineText, 0));

            // For "WAIT SECONDS=3", the command rule takes "WAIT" at 0 and leaves " SECONDS=3" at
            // 4. The parameter rule takes "SECONDS" at 5, leaving " " at 4 and "=3" at 12. The
            // operator rule then takes "=" at 12, leaving "3" at 13.
            foreach (var rule in rules)
            {
                segments = BreakSegments(segments, rule);
            }

            // Unclaimed text is added in black, so the parts cover the whole line.
            foreach (var segment in segments)
            {
                highlightParts.Add(segment.Offset, new HighlightPart(segment.Text, new HighlightColor(Color.Black, false, false)));
            }

            // SortedList enumerates by key, so words are added left to right.
            foreach (KeyValuePair<int, HighlightPart> highlightPart in highlightParts)
            {
                AddWord(document, line, highlightPart.Key, highlightPart.Value.Length, highlightPart.Value.Highlight);
            }
            highlightParts.Clear();
            // highlightParts is null again after each line, so BreakSegments works only inside
            // ColorLine.
            highlightParts = null;
        }

        private void AddWord(IDocument document, LineSegment line, int startOffset, int length, HighlightColor color)
        {
            // Zero-length parts, such as an empty line, add no word.
            if (length == 0)
                return;

            line.Words.Add(new TextWord(document, line, startOffset, length, color, false));
        }

        public void MarkTokens(IDocument document)
        {
            // Copies the document's line collection into a list and colors every line.
            MarkTokens(document, new List<LineSegment>(document.LineSegmentCollection));
        }
    }
}

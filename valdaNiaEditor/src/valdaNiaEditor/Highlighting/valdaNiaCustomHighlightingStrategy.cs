using ICSharpCode.TextEditor.Document;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using TextEditor = ICSharpCode.TextEditor;

namespace valdaNiaEditor.Highlighting
{
    public class valdaNiaCustomHighlightingStrategy: IHighlightingStrategy
    {
        // Modified from three approaches: SyntaxColor, HighlightingStrategy, and SimpleHighlightingStrategy 
        // This is modeled after SimpleHighlightingStrategy, more or less.


        // From HighlightingStrategy:
        public string Name { get { return "valdaNia"; } }

        // END: From HighlightingStrategy

       // From SyntaxColor:
        public string[] Extensions { get { return new string[] { ".iim" }; } }
        
        private System.Collections.Generic.SortedList<int, HighlightPart> highlightParts;
        private class Segment
        {
            public Segment(): this(string.Empty, 0) { }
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

        private class HighlightRule
        {
            public HighlightRule(string regex, bool ignoreCase, HighlightColor highlight)
            {
                var options = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
                   Regex = new Regex(regex, options);
                Highlight = highlight;
            }

            public HighlightRule() { }
            public Regex Regex { get; set; }
            public HighlightColor Highlight { get; set; }
        }

        // Orienting columns to keep things neat and tidy.
        // Instead of a source of truth file (the xml), the complete valdaNia syntax is written out here as rules.

        Color CommentColor = valdaNiaColorStyler.CommentsColor_; // taken when the strategy is created; the styler may change it at runtime.

        Dictionary<string, string> properties = new Dictionary<string, string>();
        public Dictionary<string, string> Properties
        {
            get { return properties; }
        }

        private List<HighlightRule> rules = new List<HighlightRule>();

        private DefaultHighlightingStrategy defaultStrategy = new DefaultHighlightingStrategy();
        public valdaNiaCustomHighlightingStrategy()
        {
            properties.Add("LineComment", "'");
            rules.Add(new HighlightRule(@"^" + // beginning of line
              @"\s*" + // optional preceding blanks/vertical tabs/spaces
              @"(add|back|clear|click|ds|event(?:s)?|filedelete|filter|frame|forward|imageclick|imagesearch|oncertificatedialog|ondialog|ondownload|onerrordialog|onlogin|onprint|onscripterror|onsecuritydialog|oninsecureconnection|onwebpagedialog|pause|print|prompt|proxy|refresh|saveas|saveitem|screenshot|search|set|size|stopwatch|tab|tag|tray|url|version|wait|display)" +
              @"(?:\s+|\z)" // one or more space characters OR the end of the tag (ie, no text)
              ,
              true, // ignore case
              new HighlightColor(valdaNiaColorStyler.CommandsColor_, //foreColor
              false, //bold
              false) //italic
            ));
            // This needs at least 44 base64 characters after "=" that run to the end of the line.
            rules.Add(new HighlightRule(@"(?:=\s*)(" +
              @"""?" + // optional quote character
              @"(?:[A-Za-z0-9\+\/\=]{4}){11,}" + // 11+ pairs of optional base64 string segments.  PLUS a final segment.  Not exactly pinpoint accurate, but close enough for visual affect.
              @"""?" + // optional quote character
              @"$)" // end of line
              ,
              false, // don't ignore case
              new HighlightColor(Color.LightSeaGreen, //foreColor
              false, //bold
              true) //italic
            ));
            rules.Add(new HighlightRule(@"(""[^""\\]*(?:\\.[^""\\]*)*"")",
              false, // don't ignore case
              new HighlightColor(valdaNiaColorStyler.QuotedStringColor_, //foreColor
              false, //bold
              false) //italic
            ));
            // A constant must be preceded by whitespace that does not come right after "=".
            rules.Add(new HighlightRule(@"(?<!=)\s+" + // not preceded by the equals sign, including one or more blanks/tabs/spaces immediately preceeding the constant
              @"(yes|no|ok|storedkey|tmpkey|slow|medium|fast|closeallothers|close|open|new|null|default|gdi|java|tabs(?:_connected|_disconnected)?|popups)" +
              @"(?:\s+|$)" // one or more blanks/etc OR the end of the line
              ,
              true, //ignore case
              new HighlightColor(valdaNiaColorStyler.ConstantsColor_, //foreColor
              false, //bold
              false) //italic
            ));
            rules.Add(new HighlightRule(@"\s*" + // any white space immediately preceding the function (in otherwords, no space in front of the function.)
              @"(eval)\(", // includes the open paren character, even thought it isn't shouldn't be counted in as part of function token.
              true, // ignore case
              new HighlightColor(valdaNiaColorStyler.FunctionsColor_, //foreColor
              false, //bold
              false) //italic
            ));
            rules.Add(new HighlightRule(@"\s*" + // any white space immediately preceding the variable (in otherwords, no space in front of the variable.)
              @"({{!?(?:\w+)}})" // the variable delimiters AND contents as one "color entity"
              ,
              false, // don't ignore case
              new HighlightColor(valdaNiaColorStyler.VariablesColor_, //foreColor
              false, //bold
              false) //italic
            ));
            rules.Add(new HighlightRule(@"\s*" + // any white space immediately preceding the builtin item (in otherwords, no space in front of the builtin item.)
              @"(!(?:var\d|clipboard|encryption|useragent|loop|image(?:x|y)|extract(?:_test_popup|dialog)?|errorignore|filestopwatch|endofpage|markobject|now|datasource(?:_line|_columns|_delimiter)?|col\d+|replayspeed|singlestep|playbackdelay|boost|folder_(?:datasources?|downloads?|macros|logs?)|fail_on_all_navigateerrors|popup_allowed|linenumber_delta|http_errorcode|window_title|region_(?:top|bottom|left|right)|(?:folder|folder_|file|file_)?stopwatch(?:time|_header)?|tagsourceindex|file(?:_)?profiler|file(?:_)?log|markobject|tag(?:x|y)|timeout(?:_macro|_step|_page|_download)?|x_(?:ignore_(?:timeout|tagnotfound)|perflog_notargetpath|v7_(?:interactive_readystate_workaround|screenshot_method)|alt_attribute_value|continue_load_after_stop|perm_(?:new_window_behavior|show_dialogs_as_tabs|ds_auto_scroll))|urlcurrent|waitpagecomplete|downloaded_(?:file_name|size)|use_downloadManager))" +
              @"(?:\b)" // word boundary
              ,
              true, // ignore case
              new HighlightColor(valdaNiaColorStyler.BuiltInVariablesColor_, //foreColor
              false, //bold
              false) //italic
            ));
            // A parameter name must be preceded by whitespace and followed by "=". That "=" stays
            // outside group 1, so the operator rule can still colour it.
            rules.Add(new HighlightRule(@"" +
              @"\s+" + // one or more spaces proceeding a parameter
              @"(cancel|x|y|macro|content|name|type|status|t|pos|button|folder|file|wait|continue|user|password|id|image|form|attr|extract|goto|build|recorder|seconds|xpath|selector|cmd|source|ignore_case|confidence|algorithm|fail|disallow|checksum|size|button|(?:point|char|key)(?:s)?)" + // it is a colored item, and followed by the equal sign
              @"\s*=" // followed by optional white space and the equal sign.
              ,
              true, // ignore case
              new HighlightColor(valdaNiaColorStyler.ParametersColor_, //foreColor
              false, //bold
              false) //italic
            ));
            // The value after "=" or "&&" is coloured as an attribute only when it is followed by
            // ":word" or a quote.
            rules.Add(new HighlightRule(@"(?:" + // non-captured grouping containing a catpure group, to express our syntax rule: invalidate Parameters and Constants when preceded by = or attribute:value syntax
              @"(?:=\s*" + // match equals sign followed by optional whitespace
              @"|" + // or
              @"&&" + // match &, which can work like multipart &attribute:value search!
              @")" + // end of alternate matching
              @"([-\w]+)" + // [capture group 1]: one or more of dashes or word characters: \w == [0-9A-Za-z_] ...just an equivalent expression, but smaller.
              @"(?::\w|""" + // followed by a colon and a word character, or a quote character
              @")+" + // multiple ...end group with + for 1 or more matches.
              @")" // end of the proceeding capture group
              ,
              false, // don't ignore case
              new HighlightColor(valdaNiaColorStyler.AttributesColor_, //foreColor
              false, //bold
              false) //italic
            ));
            rules.Add(new HighlightRule(@"(<(?:br|lf|sp)>)",
              true, // ignore case
              new HighlightColor(valdaNiaColorStyler.BlanksColor_, //foreColor
              false, //bold
              false) //italic
            ));
            // This matches a single "=" that is not part of "==", or "&&", "%", "$", "#", "*" or
            // ":".
            rules.Add(new HighlightRule(@"((?<!=)=(?!=)|&&|%|\$|\#|\*|:){1}",
              false, // // don't ignore case
              new HighlightColor(valdaNiaColorStyler.OperatorsColor_, //foreColor
              false, //bold
              false) //italic
            ));
            rules.Add(new HighlightRule(@"(\t{1})",
              false, // don't ignore case
              new HighlightColor(valdaNiaColorStyler.TabulatorsColor_, //foreColor
              false, //bold
              false) //italic
            ));
            rules.Add(new HighlightRule(@"(\s{1})",
              false, // don't ignore case
              new HighlightColor(valdaNiaColorStyler.SpacesColor_, //foreColor
              false, //bold
              false) //italic
            ));
        }

        /// <summary>
        /// An optional leading whitespace run and then either nothing or a quote to the end of the
        /// line.
        /// </summary>
        Regex comment = new Regex(@"^\s*(?:'(.*))?$", RegexOptions.Compiled);
          /// <returns>
        /// The requested color
        ///</returns>
        public HighlightColor GetColorFor(string name)
        {
            switch (name)
            {
              case "TabMarkers":
              case "SpaceMarkers":
              case "EOLMarkers":
                   // Space, tab and end-of-line markers are always drawn in orange, whatever the
                   // scheme says.
                   return new HighlightColor(Color.Orange, false, false);
              case "Default":
                case "LineNumbers":
                case "FoldLine":
                // "Default" also sets the editor background from the styler.
                return new HighlightBackground(valdaNiaColorStyler.LineNumbersColor_, valdaNiaColorStyler.BackgroundColor_, false, false);
              default:
                 return defaultStrategy.GetColorFor(name);
            }
         }

        public void MarkTokens(IDocument document, List<LineSegment> lines)
        {
             // Each line's word list is rebuilt from scratch and the line is repainted on its own.
             for (int i = 0; i < lines.Count; ++i)
            {
                LineSegment currentLine = lines[i];
                currentLine.Words = new List<TextWord>();
               ColorLine(document, currentLine);
                document.RequestUpdate(new TextEditor.TextAreaUpdate(TextEditor.TextAreaUpdateType.SingleLine, currentLine.LineNumber));
            }
        }

       private void ParseLine(IDocument document, LineSegment line)
        {
            for (int i = 0; i < line.Words.Count; ++i)
            {
                TextWord word = line.Words[i];

                switch (word.Word)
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
            List<Segment> result = new List<Segment>();
            foreach (Segment segment in segments)
            {
                var mc = rule.Regex.Matches(segment.Text);
                int index = 0;
                foreach (Match m in mc)
                {
                    // Every rule must put the coloured text in capture group 1. Text a rule
                    // matches outside that group, such as leading blanks or "=", is neither
                    // coloured nor handed on to later rules.
                    var group = m.Groups[1];
                    // A match whose group starts before the end of the last claimed piece is
                    // skipped, so overlapping captures never colour the same text twice.
                    if (group.Index >= index)
                    {
                        // The key is the start column within the line. Claimed pieces never
                        // overlap, so keys stay unique, but a zero-length capture at an already
                        // used column would make SortedList.Add throw.
                        highlightParts.Add(group.Index + segment.Offset, new HighlightPart(group.Value, rule.Highlight));
                        if (group.Index > index)
                        {
                            // The unclaimed text before the match goes on to later rules with its
                            // absolute column. For example, with "  tag" at offset 0 and group
                            // "tag" at 2, the segment "  " is kept at offset 2 less 2, so 0.
                            result.Add(new Segment(segment.Text.Substring(index, group.Index - index), index + segment.Offset));
                        }
                        index = group.Index + group.Length;
                    }
                }
                // Whatever follows the last claimed piece stays open for later rules. If nothing
                // was matched, that is the whole segment.
                if (segment.Length > index)
                {
                    result.Add(new Segment(segment.Text.Substring(index, segment.Length - index), index + segment.Offset));
                }
            }
            return result;
        }

       private void ColorLine(IDocument document, LineSegment line)
        {
            int lineOffset = line.Offset;
            int offset = 0;
            string lineText = document.GetText(lineOffset, line.Length);

            // This also matches blank or whitespace-only lines, since the quote group is optional.
            // Those lines get one comment-coloured word and skip rule processing.
            if (comment.IsMatch(lineText))
            {
                AddWord(document, line, offset, line.Length, new HighlightColor(CommentColor, false, false));
                return;
            }
            
            highlightParts = new SortedList<int, HighlightPart>();
            List<Segment> segments = new List<Segment>();
            segments.Add(new Segment(lineText, 0));

            // Rules run in list order and each one only sees text no earlier rule claimed, so
            // moving a rule changes colours. The quoted-string rule runs before constants, and the
            // whitespace rules run last so they only pick up leftover blanks.
            foreach (var rule in rules)
            {
                segments = BreakSegments(segments, rule);
            }

            // Text that no rule claimed is coloured as plain text. After this loop every column of
            // the line is covered by exactly one part.
            foreach (Segment segment in segments)
            {
                highlightParts.Add(segment.Offset, new HighlightPart(segment.Text, new HighlightColor(valdaNiaColorStyler.TextColor_, false, false)));
            }
            // SortedList enumerates in key order, so words are added left to right as TextWord
            // expects.
            foreach (KeyValuePair<int, HighlightPart> kv in highlightParts)
            {
                AddWord(document, line, kv.Key, kv.Value.Length, kv.Value.Highlight);
            }

            // Single-space and tab words are swapped for the shared Space and Tab words so the
            // editor can draw its space and tab markers.
            ParseLine(document, line);
            highlightParts.Clear();
            // The field only holds a value during a single ColorLine call.
            highlightParts = null;

        }
        private void AddWord(IDocument document, LineSegment line, int startOffset, int length, HighlightColor color)
        {
             // Zero-length parts come from empty leftover segments or empty captures and would add
             // empty words.
             if (length == 0) { return; }        // do not add empty words
            line.Words.Add(new TextWord(document, line, startOffset, length, color, false));
        }

        public void MarkTokens(IDocument document)
        {
            MarkTokens(document, new List<LineSegment>(document.LineSegmentCollection));
         }
    }
}

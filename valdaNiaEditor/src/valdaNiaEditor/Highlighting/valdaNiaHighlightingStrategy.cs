/*
 * Colors each line of a script in an ICSharpCode text editor by splitting it into colored words.
 * MarkTokens walks the lines, and ColorLine either paints a comment or blank line as one green
 * word or passes the line through the rule list in order. For each rule, BreakSegments claims that
 * rule's capture group from text no earlier rule has claimed, and hands only the leftover text on.
 * Claimed pieces and final leftovers collect in the shared highlightParts list, keyed by offset.
 * They become TextWords in line order, and ParseLine then swaps one-character space and tab words
 * for the editor's marker words.
 */
using ICSharpCode.TextEditor.Document;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace valdaNiaEditor.Highlighting {
	public class valdaNiaHighlightingStrategy : IHighlightingStrategy {
		public string Name {
			get {
				return "valdaNia";
			}
		}

		public string[] Extensions {
			get {
				return new[] { ".iim" };
			}
		}

		/// <summary>
		/// A stretch of line text that no rule has claimed yet; Offset counts from the start of the
		/// line, not the document.
		/// </summary>
		private class Segment {
			public Segment() { }
			public Segment(string text, int offset) {
				this.Text = text;
				this.Offset = offset;
			}
			public string Text { get; set; }
			public int Offset { get; set; }
			public int Length { get { return this.Text.Length; } }
		}
		
		/// <summary>
		/// A piece of text waiting to become a TextWord, with the color it will get.
		/// </summary>
		private class HighlightPart {
			public HighlightPart() { }
			public HighlightPart(string part, HighlightColor highlight) {
				this.Part = part;
				this.Highlight = highlight;
			}
			public HighlightPart(TextWord word) {
				this.Part = word.Word;
				this.Highlight = word.SyntaxColor;
			}
			public string Part { get; set; }
			public int Length { get { return this.Part.Length; } }
			public HighlightColor Highlight { get; set; }
		}

		/// <summary>
		/// Only group 1 of Regex is colored; anything the match covers outside that group stays
		/// unclaimed for later rules.
		/// </summary>
		private class HighlightRule {
			public HighlightRule(string regex, bool ignoreCase, HighlightColor highlight) {
				var regexOptions = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
				this.Regex = new Regex(regex, regexOptions);
				this.Highlight = highlight;
			}
			public HighlightRule() { }
			public Regex Regex { get; set; }
			public HighlightColor Highlight { get; set; }
		}

		/// <summary>
		/// Exists only while ColorLine handles a non-comment line; BreakSegments writes into it.
		/// Keeping it sorted by offset makes words come out in line order whichever rule claimed
		/// them.
		/// </summary>
		private SortedList<int, HighlightPart> highlightParts;
		private Color CommentColor = Color.Green;
		private Dictionary<string, string> properties = new Dictionary<string, string>();
		private List<HighlightRule> rules = new List<HighlightRule>();
		private DefaultHighlightingStrategy defaultStrategy = new DefaultHighlightingStrategy();
		/// <summary>
		/// Matches empty lines, whitespace-only lines, and lines whose first non-space character is
		/// an apostrophe.
		/// </summary>
		private Regex comment = new Regex(@"^\s*(?:'(.*))?$", RegexOptions.Compiled);
		
		public valdaNiaHighlightingStrategy() {
			// Exposed through Properties under the LineComment key.
			this.properties.Add("LineComment", "'");
			// Order matters: each rule only sees what earlier rules left. Later rules run on
			// leftover segments, so ^, $ and \z anchor to each segment's ends, not the line's.
			this.rules.Add(new HighlightRule(@"^\s*(add|back|clear|click|ds|event(?:s)?|filedelete|filter|forward|frame|imageclick|imagesearch|oncertificatedialog|ondialog|ondownload|onerrordialog|onlogin|onprint|onscripterror|onsecuritydialog|oninsecureconnection|onwebpagedialog|pause|print|prompt|proxy|refresh|saveas|saveitem|screenshot|search|set|size|stopwatch|tab|tag|tray|url|version|wait|display)(?:\s+|\z)", true, new HighlightColor(Color.FromArgb(0, 153, 204), false, false))); //command(params)
			// The group leaves out the "=" and the space, so the operator rule colors the "="
			// afterwards.
			this.rules.Add(new HighlightRule(@"(?:=\s*)(""?(?:[A-Za-z0-9\+\/\=]{4}){11,}""?$)", false, new HighlightColor(Color.LightSeaGreen, false, true))); //=ENCRYPTED KEY DATA
			// Runs before the keyword, option and operator rules, so words and symbols inside
			// quotes stay one string color.
			this.rules.Add(new HighlightRule(@"(""[^""\\]*(?:\\.[^""\\]*)*"")", false, new HighlightColor(Color.OrangeRed, false, false))); //"anything"
			this.rules.Add(new HighlightRule(@"(?<!=)\s+(yes|no|ok|storedkey|tmpkey|slow|medium|fast|closeallothers|close|open|new|null|default|gdi|java|tabs(?:_connected|_disconnected)?|popups)(?:\s+|$)", true, new HighlightColor(Color.Red, false, false))); //ok, yes | no[whitespace] ...(not after "=")
			this.rules.Add(new HighlightRule(@"\s*(eval)\(", true, new HighlightColor(Color.FromArgb(0, 153, 204), false, false))); //eval(
			this.rules.Add(new HighlightRule(@"\s*({{!?(?:\w+)}})", false, new HighlightColor(Color.DarkOrange, false, false))); // {{pwd}} or no-encryption: {{!col1}}
			this.rules.Add(new HighlightRule(@"\s*(!(?:var\d|clipboard|encryption|useragent|loop|image(?:x|y)|extract(?:_test_popup|dialog)?|errorignore|filestopwatch|endofpage|markobject|now|datasource(?:_line|_columns|_delimiter)?|col\d+|replayspeed|singlestep|playbackdelay|boost|folder_(?:datasources?|downloads?|macros|logs?)|fail_on_all_navigateerrors|popup_allowed|linenumber_delta|http_errorcode|window_title|region_(?:top|bottom|left|right)|(?:folder|folder_|file|file_)?stopwatch(?:time|_header)?|tagsourceindex|file(?:_)?profiler|file(?:_)?log|markobject|tag(?:x|y)|timeout(?:_macro|_step|_page|_download)?|x_(?:ignore_(?:timeout|tagnotfound)|perflog_notargetpath|v7_(?:interactive_readystate_workaround|screenshot_method)|alt_attribute_value|continue_load_after_stop|perm_(?:new_window_behavior|show_dialogs_as_tabs|ds_auto_scroll))|urlcurrent|waitpagecomplete|downloaded_(?:file_name|size)|use_downloadManager))(?:\b)", true, new HighlightColor(Color.DarkViolet, false, false))); //reserved variables
			this.rules.Add(new HighlightRule(@"\s+(cancel|x|y|macro|content|name|type|status|t|pos|button|folder|file|wait|continue|user|password|id|image|form|attr|extract|goto|build|recorder|seconds|xpath|selector|cmd|source|ignore_case|confidence|algorithm|fail|disallow|checksum|size|button|(?:point|char|key)(?:s)?)\s*=", true, new HighlightColor(Color.Firebrick, false, false))); //options
			this.rules.Add(new HighlightRule(@"(?:(?:=\s*|&&)([-\w]+)(?::\w|"")+)", false, new HighlightColor(Color.Black, false, false))); //value
			this.rules.Add(new HighlightRule(@"(\<(?:br|lf|sp)\>)", true, new HighlightColor(Color.DarkGoldenrod, false, false))); //<br>, <sp>, <lf>
			this.rules.Add(new HighlightRule(@"((?<!=)=(?!=)|&&|%|\$|\#|\*|:){1}", false, new HighlightColor(Color.DarkBlue, false, false))); //= && % $ # *
			// These last two rules split remaining whitespace one character at a time, so
			// ParseLine can recognize single spaces and tabs.
			this.rules.Add(new HighlightRule(@"(\t{1})", false, new HighlightColor(Color.Black, false, false)));
			this.rules.Add(new HighlightRule(@"(\s{1})", false, new HighlightColor(Color.Black, false, false)));
		}

		public Dictionary<string, string> Properties {
			get {
				return this.properties;
			}
		}

		/// <summary>
		/// Marker colors are fixed here; all other names fall back to the default strategy's
		/// colors.
		/// </summary>
		public HighlightColor GetColorFor(string name) {
			switch(name) {
				case "TabMarkers":
				case "SpaceMarkers":
				case "EOLMarkers":
					return new HighlightColor(Color.Orange, false, false);
				default:
					return this.defaultStrategy.GetColorFor(name);
			}
		}

		/// <summary>
		/// Words is rebuilt from scratch for each line, then a single-line repaint is requested so
		/// the new colors show.
		/// </summary>
		public void MarkTokens(IDocument document, List<LineSegment> lines) {
			for(int i = 0; i < lines.Count; ++i) {
				LineSegment currentLine = lines[i];
				currentLine.Words = new List<TextWord>();
				this.ColorLine(document, currentLine);
				document.RequestUpdate(new ICSharpCode.TextEditor.TextAreaUpdate(ICSharpCode.TextEditor.TextAreaUpdateType.SingleLine, currentLine.LineNumber));
			}
		}

		/// <summary>
		/// Only words that are exactly one space or one tab are replaced. The replacement goes into
		/// the same index, so the count and the loop index stay valid.
		/// </summary>
		private void ParseLine(IDocument document, LineSegment line) {
			for(int i = 0; i < line.Words.Count; i++) {
				TextWord word = line.Words[i];
				switch(word.Word) {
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
		/// Example: a segment "a = b" at offset 10 and the operator rule. The "=" at index 2 goes
		/// into highlightParts at key 12, "a " becomes a segment at 10, u moves to 3, and " b"
		/// becomes a segment at 13.
		/// </summary>
		private List<Segment> BreakSegments(List<Segment> segments, HighlightRule rule) {
			var list = new List<Segment>();
			foreach(Segment segment in segments) {
				var matches = rule.Regex.Matches(segment.Text);
				int u = 0;
				foreach(Match mm in matches) {
					var mg = mm.Groups[1];
					// Keeps a claim from starting inside text already claimed on this segment.
					if(mg.Index < u) continue;
					this.highlightParts.Add(mg.Index + segment.Offset, new HighlightPart(mg.Value, rule.Highlight));
					if(mg.Index > u) {
						list.Add(new Segment(segment.Text.Substring(u, mg.Index - u), u + segment.Offset));
					}
					u = mg.Index + mg.Length;
				}
				if(segment.Length > u) {
					list.Add(new Segment(segment.Text.Substring(u, segment.Length - u), u + segment.Offset));
				}
			}
			return list;
		}

		/// <summary>
		/// startOffset stays 0, so a comment line becomes one word covering the whole line.
		/// </summary>
		private void ColorLine(IDocument document, LineSegment line) {
			int lineOffset = line.Offset;
			int startOffset = 0;
			var text = document.GetText(lineOffset, line.Length);
			if(this.comment.IsMatch(text)) {
				this.AddWord(document, line, startOffset, line.Length, new HighlightColor(CommentColor, false, false));
			} else {
				highlightParts = new SortedList<int, HighlightPart>();
				var segments = new List<Segment>();
				segments.Add(new Segment(text, 0));
				foreach(var rule in rules) {
					segments = this.BreakSegments(segments, rule);
				}
				// Text no rule claimed gets the default text color.
				foreach(var segment in segments) {
					this.highlightParts.Add(segment.Offset, new HighlightPart(segment.Text, this.defaultStrategy.DefaultTextColor));
				}
				foreach(var part in this.highlightParts) {
					this.AddWord(document, line, part.Key, part.Value.Length, part.Value.Highlight);
				}
				// Runs after every part is added, so the swap sees the single-character whitespace
				// words.
				this.ParseLine(document, line);
				this.highlightParts.Clear();
				this.highlightParts = null;
			}
		}

		/// <summary>
		/// Zero-length parts add no word.
		/// </summary>
		private void AddWord(IDocument document, LineSegment line, int startOffset, int length, HighlightColor color) {
			if(length == 0) return;
			line.Words.Add(new TextWord(document, line, startOffset, length, color, false));
		}

		/// <summary>
		/// Recolors every line of the document.
		/// </summary>
		public void MarkTokens(IDocument document) {
			MarkTokens(document, new List<LineSegment>(document.LineSegmentCollection));
		}
	}
}

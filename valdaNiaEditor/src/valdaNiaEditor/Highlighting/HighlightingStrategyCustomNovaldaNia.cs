/*
 * Colors each line of a text editor document by splitting its text with an ordered list of regex
 * rules. The only rule here marks single whitespace characters. ColorLine starts from the whole
 * line as one segment, and BreakSegments records each rule's matches in the shared highlightParts
 * list while passing the unmatched gaps on to the next rule. Whatever text is left over gets the
 * plain text color. The parts are then turned into TextWords in offset order, and spaces and tabs
 * are swapped for the editor's space and tab words.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;

namespace valdaNiaEditor.Highlighting
{
  public class HighlightingStrategyCustomNovaldaNia : IHighlightingStrategy
  {
    public string Name
    {
      get
      {
        return "NoMacros";
      }
    }

    public string[] Extensions
    {
      get
      {
        return new [] { "" };
      }
    }

    Dictionary<string, string> properties = new Dictionary<string, string>();

    public Dictionary<string, string> Properties
    {
      get
      {
        return properties;
      }
    }

    /// <summary>
    /// Applied in list order by ColorLine, so each rule only sees text that earlier rules left
    /// unmatched.
    /// </summary>
    private List<HighlightRule> rules = new List<HighlightRule>();
    /// <summary>
    /// Keyed by offset within the line so iteration runs left to right; ColorLine creates it and
    /// sets it to null afterwards, so BreakSegments only works while ColorLine is running.
    /// </summary>
    SortedList<int, HighlightPart> highlightParts;
    DefaultHighlightingStrategy defaultStrategy = new DefaultHighlightingStrategy();
    /// <summary>
    /// Line text not yet matched by any rule; Offset is relative to the start of the line.
    /// </summary>
    class Segment
    {
      public Segment() { }
      public Segment(string text, int offset) { Text = text; Offset = offset; }
      public string Text { get; set; }
      public int Offset { get; set; }

      public int Length { get { return Text.Length; } }
    }

    class HighlightPart
    {
      public HighlightPart() { }
      public HighlightPart(string part, HighlightColor highlight) { Part = part; Highlight = highlight; }
      public HighlightPart(TextWord word) { Part = word.Word; Highlight = word.SyntaxColor; }

      public string Part { get; set; }

      public int Length { get { return Part.Length; } }

      public HighlightColor Highlight { get; set; }
    }

    /// <summary>
    /// Only capture group 1 of Regex is recorded and colored.
    /// </summary>
    class HighlightRule
    {
      public HighlightRule(string regex, bool ignoreCase, HighlightColor highlight)
      {
        var options = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
        this.Regex = new System.Text.RegularExpressions.Regex(regex, options);
        Highlight = highlight;
      }
      public HighlightRule() { }

      public System.Text.RegularExpressions.Regex Regex { get; set; }

      public HighlightColor Highlight { get; set; }
    }

    public HighlightingStrategyCustomNovaldaNia()
    {
      rules.Add(new HighlightRule(@"(\s{1})", false, new HighlightColor(valdaNiaColorStyler.SpacesColor_, false, false)));
    }

    /// <summary>
    /// Marker names get orange; Default, LineNumbers and FoldLine share one color pair with a
    /// background; any other name falls through to the default strategy.
    /// </summary>
    public HighlightColor GetColorFor(string name)
    {

      if (name == "TabMarkers"
          || name == "SpaceMarkers"
          || name == "EOLMarkers")
      {
        return new HighlightColor(System.Drawing.Color.Orange, false, false);
      }

      if (name == "Default"
        || name == "LineNumbers"
        || name == "FoldLine")
      {
        return new HighlightBackground(valdaNiaColorStyler.LineNumbersColor_, valdaNiaColorStyler.BackgroundColor_, false, false);
      }

      return defaultStrategy.GetColorFor(name);
    }

    /// <summary>
    /// Each line's word list is rebuilt from scratch, then a single-line repaint is requested for
    /// it.
    /// </summary>
    public void MarkTokens(IDocument document, List<LineSegment> lines)
    {
      for (int i = 0; i < lines.Count; ++i)
      {
        LineSegment line = lines[i];

        line.Words = new List<TextWord>();

        ColorLine(document, line);

        document.RequestUpdate(new TextAreaUpdate(TextAreaUpdateType.SingleLine, line.LineNumber));
      }
    }

    /// <summary>
    /// Replaces by index, so the list length stays the same while the loop walks it.
    /// </summary>
    private void ParseLine(IDocument document, LineSegment line)
    {
      for (int i = 0; i < line.Words.Count; i++)
      {
        TextWord w = line.Words[i];

        switch (w.Word)
        {
          case " ":
            line.Words.RemoveAt(i);
            line.Words.Insert(i, TextWord.Space);
            break;
          case "\t":
            line.Words.RemoveAt(i);
            line.Words.Insert(i, TextWord.Tab);
            break;
          default:
            continue;
        }
      }
    }

    private List<Segment> BreakSegments(List<Segment> segments, HighlightRule rule)
    {
      var result = new List<Segment>();

      foreach (var segment in segments)
      {
        var matches = rule.Regex.Matches(segment.Text);

        int lastIndex = 0;

        foreach (System.Text.RegularExpressions.Match m in matches)
        {
          var group = m.Groups[1];

          // Skips any match that starts before the end of the previous one.
          if (group.Index >= lastIndex)
          {
            highlightParts.Add(group.Index + segment.Offset, new HighlightPart(group.Value, rule.Highlight));

            if (group.Index > lastIndex)
            {
              result.Add(new Segment(segment.Text.Substring(lastIndex, group.Index - lastIndex), lastIndex + segment.Offset));
            }

            lastIndex = group.Index + group.Length;
          }
        }

        // Keeps the tail after the last match; an empty segment adds nothing.
        if (segment.Length > lastIndex)
        {
          result.Add(new Segment(segment.Text.Substring(lastIndex, segment.Length - lastIndex), lastIndex + segment.Offset));
        }
      }

      return result;
    }

    /// <summary>
    /// Sorted list keys must be unique, which holds because segments and matches never overlap.
    /// </summary>
    private void ColorLine(IDocument document, LineSegment line)
    {
      var offset = line.Offset;
      string text = document.GetText(offset, line.Length);

      highlightParts = new SortedList<int, HighlightPart>();

      List<Segment> currentSegments = new List<Segment>();
      currentSegments.Add(new Segment(text, 0));

      foreach (var rule in rules)
      {
        currentSegments = BreakSegments(currentSegments, rule);
      }

      // Text left after all rules gets the plain text color.
      foreach (var segment in currentSegments)
      {
        highlightParts.Add(segment.Offset, new HighlightPart(segment.Text, new HighlightColor(valdaNiaColorStyler.TextColor_, false, false)));
      }

      foreach (KeyValuePair<int, HighlightPart> highlightPart in highlightParts)
      {
        AddWord(document, line, highlightPart.Key, highlightPart.Value.Length, highlightPart.Value.Highlight);
      }

      // Runs after all the words exist, so the space and tab replacement sees the finished list.
      ParseLine(document, line);

      highlightParts.Clear();
      highlightParts = null;
    }

    private void AddWord(IDocument document, LineSegment line, int startOffset, int length, HighlightColor color)
    {
      // Zero-length parts make no word.
      if (length == 0)
      {
        return;
      }

      line.Words.Add(new TextWord(document, line, startOffset, length, color, false));
    }

    /// <summary>
    /// Recolors every line, using a copy of the document's line collection.
    /// </summary>
    public void MarkTokens(IDocument document)
    {
      MarkTokens(document, new List<LineSegment>(document.LineSegmentCollection));
    }
  }
}

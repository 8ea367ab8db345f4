// Stand-in for the ICSharpCode.TextEditor library (not served on NuGet): the document model the
// macro editor calls - text, lines, words, undo, bookmarks, selection - written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace ICSharpCode.TextEditor
{
    public struct TextLocation
    {
        public TextLocation(int column, int line) { X = column; Y = line; }
        public int X, Y;
        public int Column { get { return X; } set { X = value; } }
        public int Line { get { return Y; } set { Y = value; } }
        public static readonly TextLocation Empty = new TextLocation(-1, -1);
        public static bool operator <(TextLocation a, TextLocation b) { return a.Y < b.Y || a.Y == b.Y && a.X < b.X; }
        public static bool operator >(TextLocation a, TextLocation b) { return b < a; }
        public override string ToString() { return "(Line " + Y + ", Col " + X + ")"; }
    }

    public enum TextAreaUpdateType { WholeTextArea, SingleLine, SinglePosition, PositionToLineEnd, PositionToEnd, LinesBetween }

    public class TextAreaUpdate
    {
        public TextAreaUpdate(TextAreaUpdateType type) { TextAreaUpdateType = type; }
        public TextAreaUpdate(TextAreaUpdateType type, int singleLine) { TextAreaUpdateType = type; Position = new TextLocation(0, singleLine); }
        public TextAreaUpdateType TextAreaUpdateType { get; private set; }
        public TextLocation Position { get; private set; }
    }
}

namespace ICSharpCode.TextEditor.Util
{
    /// <summary>Column arithmetic shared by the painter and the caret (tabs expand to the tab width).</summary>
    public static class TextUtilities
    {
        public static int VisualColumn(string line, int column, int tabIndent)
        {
            int v = 0;
            for (int i = 0; i < column && i < line.Length; i++)
                v = line[i] == '\t' ? (v / tabIndent + 1) * tabIndent : v + 1;
            return v + Math.Max(0, column - line.Length);
        }

        public static int LogicalColumn(string line, int visual, int tabIndent)
        {
            int v = 0;
            for (int i = 0; i < line.Length; i++)
            {
                int next = line[i] == '\t' ? (v / tabIndent + 1) * tabIndent : v + 1;
                if (visual < (v + next + 1) / 2) return i;
                v = next;
            }
            return line.Length;
        }
    }
}

namespace ICSharpCode.TextEditor.Document
{
    public enum LineViewerStyle { None, FullRow }
    public enum BracketMatchingStyle { Before, After }
    public enum DocumentSelectionMode { Normal, Additive }

    public interface ISegment
    {
        int Offset { get; }
        int Length { get; }
    }

    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(IDocument document, int offset, int length, string text)
        {
            Document = document; Offset = offset; Length = length; Text = text;
        }
        public IDocument Document { get; private set; }
        public int Offset { get; private set; }
        public int Length { get; private set; }
        public string Text { get; private set; }
    }

    public interface ITextEditorProperties
    {
        bool ShowSpaces { get; set; }
        bool ShowTabs { get; set; }
        bool ShowEOLMarker { get; set; }
        bool ShowVerticalRuler { get; set; }
        int VerticalRulerRow { get; set; }
        bool ShowLineNumbers { get; set; }
        bool IsIconBarVisible { get; set; }
        bool AllowCaretBeyondEOL { get; set; }
        int TabIndent { get; set; }
        Font Font { get; set; }
        LineViewerStyle LineViewerStyle { get; set; }
        BracketMatchingStyle BracketMatchingStyle { get; set; }
        DocumentSelectionMode DocumentSelectionMode { get; set; }
    }

    public class DefaultTextEditorProperties : ITextEditorProperties
    {
        public bool ShowSpaces { get; set; }
        public bool ShowTabs { get; set; }
        public bool ShowEOLMarker { get; set; }
        public bool ShowVerticalRuler { get; set; }
        public int VerticalRulerRow { get; set; } = 80;
        public bool ShowLineNumbers { get; set; } = true;
        public bool IsIconBarVisible { get; set; }
        public bool AllowCaretBeyondEOL { get; set; }
        public int TabIndent { get; set; } = 4;
        public Font Font { get; set; } = new Font(FontFamily.GenericMonospace, 10f);
        public LineViewerStyle LineViewerStyle { get; set; }
        public BracketMatchingStyle BracketMatchingStyle { get; set; } = BracketMatchingStyle.After;
        public DocumentSelectionMode DocumentSelectionMode { get; set; }
    }

    public class LineSegment : ISegment
    {
        public int Offset { get; internal set; }
        public int Length { get; internal set; }
        public int DelimiterLength { get; internal set; }
        public int TotalLength { get { return Length + DelimiterLength; } }
        public int LineNumber { get; internal set; }
        public List<TextWord> Words { get; set; }

        /// <summary>The word that covers the column, found by walking the words by their lengths.</summary>
        public TextWord GetWord(int column)
        {
            if (Words == null) return null;
            int pos = 0;
            foreach (TextWord w in Words)
            {
                if (column < pos + w.Length) return w;
                pos += w.Length;
            }
            return null;
        }
    }

    public enum TextWordType { Word, Space, Tab }

    public class TextWord
    {
        private readonly IDocument _document;
        private readonly LineSegment _line;

        public TextWord(IDocument document, LineSegment line, int offset, int length, HighlightColor color, bool hasDefaultColor)
        {
            _document = document; _line = line; Offset = offset; Length = length;
            SyntaxColor = color; HasDefaultColor = hasDefaultColor; Type = TextWordType.Word;
        }

        private TextWord(TextWordType type) { Type = type; Length = 1; }

        public static TextWord Space { get; } = new TextWord(TextWordType.Space);
        public static TextWord Tab { get; } = new TextWord(TextWordType.Tab);

        public TextWordType Type { get; private set; }
        public int Offset { get; private set; }
        public int Length { get; private set; }
        public bool HasDefaultColor { get; private set; }
        public HighlightColor SyntaxColor { get; set; }
        public Color Color { get { return SyntaxColor == null ? Color.Black : SyntaxColor.Color; } }
        public bool IsWhiteSpace { get { return Type != TextWordType.Word; } }

        public string Word
        {
            get
            {
                if (Type == TextWordType.Space) return " ";
                if (Type == TextWordType.Tab) return "\t";
                return _document.GetText(_line.Offset + Offset, Length);
            }
        }
    }

    public class Bookmark
    {
        public Bookmark(IDocument document, int lineNumber) { Document = document; LineNumber = lineNumber; }
        public IDocument Document { get; private set; }
        public int LineNumber { get; set; }
    }

    public class BookmarkManager
    {
        public List<Bookmark> Marks { get; } = new List<Bookmark>();

        public void ToggleMarkAt(IDocument document, int line)
        {
            var mark = Marks.FirstOrDefault(m => m.LineNumber == line);
            if (mark != null) Marks.Remove(mark);
            else Marks.Add(new Bookmark(document, line));
        }

        public Bookmark GetNextMark(int line, Predicate<Bookmark> predicate)
        {
            var marks = Marks.Where(m => predicate(m)).OrderBy(m => m.LineNumber).ToList();
            return marks.FirstOrDefault(m => m.LineNumber > line) ?? marks.FirstOrDefault();
        }

        public Bookmark GetPrevMark(int line, Predicate<Bookmark> predicate)
        {
            var marks = Marks.Where(m => predicate(m)).OrderByDescending(m => m.LineNumber).ToList();
            return marks.FirstOrDefault(m => m.LineNumber < line) ?? marks.FirstOrDefault();
        }
    }

    /// <summary>Undo and redo of text operations; operations made inside a group undo together.</summary>
    public class UndoStack
    {
        private class Operation { public int Offset; public string Removed, Inserted; public int Group; }

        private readonly List<Operation> _undo = new List<Operation>();
        private readonly List<Operation> _redo = new List<Operation>();
        private readonly DefaultDocument _document;
        private int _groupDepth, _groupId, _nextId;

        internal UndoStack(DefaultDocument document) { _document = document; }

        internal bool Applying { get; private set; }
        public bool CanUndo { get { return _undo.Count > 0; } }
        public bool CanRedo { get { return _redo.Count > 0; } }

        public void StartUndoGroup() { if (_groupDepth++ == 0) _groupId = ++_nextId; }
        public void EndUndoGroup() { if (_groupDepth > 0) _groupDepth--; }

        internal void Push(int offset, string removed, string inserted)
        {
            if (Applying) return;
            _undo.Add(new Operation { Offset = offset, Removed = removed, Inserted = inserted, Group = _groupDepth > 0 ? _groupId : ++_nextId });
            _redo.Clear();
        }

        public void ClearAll() { _undo.Clear(); _redo.Clear(); }

        public void Undo() { Move(_undo, _redo, true); }
        public void Redo() { Move(_redo, _undo, false); }

        private void Move(List<Operation> from, List<Operation> to, bool undo)
        {
            if (from.Count == 0) return;
            int group = from[from.Count - 1].Group;
            Applying = true;
            try
            {
                while (from.Count > 0 && from[from.Count - 1].Group == group)
                {
                    var op = from[from.Count - 1];
                    from.RemoveAt(from.Count - 1);
                    if (undo) _document.Replace(op.Offset, op.Inserted.Length, op.Removed);
                    else _document.Replace(op.Offset, op.Removed.Length, op.Inserted);
                    to.Add(op);
                }
            }
            finally { Applying = false; }
        }
    }

    public interface IDocument
    {
        int TextLength { get; }
        int TotalNumberOfLines { get; }
        string TextContent { get; set; }
        bool ReadOnly { get; set; }
        IHighlightingStrategy HighlightingStrategy { get; set; }
        ITextEditorProperties TextEditorProperties { get; set; }
        UndoStack UndoStack { get; }
        BookmarkManager BookmarkManager { get; }
        IList<LineSegment> LineSegmentCollection { get; }
        LineSegment GetLineSegment(int line);
        LineSegment GetLineSegmentForOffset(int offset);
        int GetLineNumberForOffset(int offset);
        string GetText(ISegment segment);
        string GetText(int offset, int length);
        char GetCharAt(int offset);
        int PositionToOffset(TextLocation position);
        TextLocation OffsetToPosition(int offset);
        void Insert(int offset, string text);
        void Remove(int offset, int length);
        void Replace(int offset, int length, string text);
        void RequestUpdate(TextAreaUpdate update);
        void CommitUpdate();
        event EventHandler UpdateCommited;
        event DocumentEventHandler DocumentChanged;
    }

    /// <summary>The text with its line table; every change re-splits the lines and re-marks the words.</summary>
    public class DefaultDocument : IDocument
    {
        private string _text = string.Empty;
        private readonly List<LineSegment> _lines = new List<LineSegment>();
        private IHighlightingStrategy _strategy;

        public DefaultDocument()
        {
            UndoStack = new UndoStack(this);
            TextEditorProperties = new DefaultTextEditorProperties();
            _strategy = HighlightingStrategyFactory.CreateHighlightingStrategy();
            SplitLines();
        }

        public UndoStack UndoStack { get; private set; }
        public BookmarkManager BookmarkManager { get; } = new BookmarkManager();
        public ITextEditorProperties TextEditorProperties { get; set; }
        public bool ReadOnly { get; set; }
        public int TextLength { get { return _text.Length; } }
        public int TotalNumberOfLines { get { return _lines.Count; } }
        public IList<LineSegment> LineSegmentCollection { get { return _lines; } }
        internal List<TextAreaUpdate> UpdateQueue { get; } = new List<TextAreaUpdate>();

        public event EventHandler UpdateCommited;
        public event DocumentEventHandler DocumentChanged;

        public IHighlightingStrategy HighlightingStrategy
        {
            get { return _strategy; }
            set { _strategy = value; MarkAll(); }
        }

        public string TextContent
        {
            get { return _text; }
            set { Replace(0, _text.Length, value ?? string.Empty); }
        }

        public LineSegment GetLineSegment(int line) { return _lines[line]; }
        public int GetLineNumberForOffset(int offset)
        {
            int i = _lines.Count - 1;
            while (i > 0 && _lines[i].Offset > offset) i--;
            return i;
        }
        public LineSegment GetLineSegmentForOffset(int offset) { return _lines[GetLineNumberForOffset(offset)]; }
        public string GetText(ISegment segment) { return GetText(segment.Offset, segment.Length); }
        public string GetText(int offset, int length) { return _text.Substring(offset, length); }
        public char GetCharAt(int offset) { return _text[offset]; }

        public int PositionToOffset(TextLocation p)
        {
            if (p.Line >= _lines.Count) return _text.Length;
            if (p.Line < 0) return 0;
            var line = _lines[p.Line];
            return line.Offset + Math.Max(0, Math.Min(p.Column, line.Length));
        }

        public TextLocation OffsetToPosition(int offset)
        {
            int n = GetLineNumberForOffset(offset);
            return new TextLocation(offset - _lines[n].Offset, n);
        }

        public void Insert(int offset, string text) { Replace(offset, 0, text); }
        public void Remove(int offset, int length) { Replace(offset, length, string.Empty); }

        public void Replace(int offset, int length, string text)
        {
            text = text ?? string.Empty;
            string removed = _text.Substring(offset, length);
            if (removed.Length == 0 && text.Length == 0) return;
            UndoStack.Push(offset, removed, text);
            int linesBefore = _lines.Count;
            int line = GetLineNumberForOffset(offset);
            _text = _text.Substring(0, offset) + text + _text.Substring(offset + length);
            SplitLines();
            int delta = _lines.Count - linesBefore;
            if (delta != 0)
                foreach (var mark in BookmarkManager.Marks.Where(m => m.LineNumber > line))
                    mark.LineNumber = Math.Max(line, mark.LineNumber + delta);
            BookmarkManager.Marks.RemoveAll(m => m.LineNumber >= _lines.Count);
            MarkAll();
            DocumentChanged?.Invoke(this, new DocumentEventArgs(this, offset, length, text));
        }

        public void RequestUpdate(TextAreaUpdate update) { UpdateQueue.Add(update); }

        public void CommitUpdate()
        {
            UpdateQueue.Clear();
            UpdateCommited?.Invoke(this, EventArgs.Empty);
        }

        private void MarkAll()
        {
            _strategy?.MarkTokens(this);
        }

        private void SplitLines()
        {
            _lines.Clear();
            int start = 0;
            for (int i = 0; i < _text.Length; i++)
            {
                char c = _text[i];
                if (c != '\n' && c != '\r') continue;
                int delim = c == '\r' && i + 1 < _text.Length && _text[i + 1] == '\n' ? 2 : 1;
                _lines.Add(new LineSegment { Offset = start, Length = i - start, DelimiterLength = delim, LineNumber = _lines.Count });
                i += delim - 1;
                start = i + 1;
            }
            _lines.Add(new LineSegment { Offset = start, Length = _text.Length - start, LineNumber = _lines.Count });
        }
    }

    public interface ISelection
    {
        TextLocation StartPosition { get; set; }
        TextLocation EndPosition { get; set; }
        int Offset { get; }
        int EndOffset { get; }
        int Length { get; }
        string SelectedText { get; }
        bool IsEmpty { get; }
    }

    public class DefaultSelection : ISelection
    {
        private readonly IDocument _document;
        public DefaultSelection(IDocument document, TextLocation start, TextLocation end)
        {
            _document = document; StartPosition = start; EndPosition = end;
        }
        public TextLocation StartPosition { get; set; }
        public TextLocation EndPosition { get; set; }
        public int Offset { get { return _document.PositionToOffset(StartPosition); } }
        public int EndOffset { get { return _document.PositionToOffset(EndPosition); } }
        public int Length { get { return EndOffset - Offset; } }
        public string SelectedText { get { return _document.GetText(Offset, Length); } }
        public bool IsEmpty { get { return Length <= 0; } }
    }

    public class SelectionManager
    {
        private readonly IDocument _document;
        public SelectionManager(IDocument document) { _document = document; }

        public List<ISelection> SelectionCollection { get; } = new List<ISelection>();
        public event EventHandler SelectionChanged;

        public bool HasSomethingSelected { get { return SelectionCollection.Any(s => !s.IsEmpty); } }
        public string SelectedText { get { return string.Concat(SelectionCollection.Select(s => s.SelectedText)); } }

        public void SetSelection(TextLocation start, TextLocation end)
        {
            if (end < start) { var t = start; start = end; end = t; }
            SelectionCollection.Clear();
            var sel = new DefaultSelection(_document, start, end);
            if (!sel.IsEmpty) SelectionCollection.Add(sel);
            FireSelectionChanged();
        }

        public void ClearSelection()
        {
            if (SelectionCollection.Count == 0) return;
            SelectionCollection.Clear();
            FireSelectionChanged();
        }

        public void RemoveSelectedText()
        {
            foreach (var sel in SelectionCollection.OrderByDescending(s => s.Offset).ToList())
                _document.Remove(sel.Offset, sel.Length);
            ClearSelection();
        }

        public bool IsSelected(int offset)
        {
            return SelectionCollection.Any(s => offset >= s.Offset && offset < s.EndOffset);
        }

        public void FireSelectionChanged() { SelectionChanged?.Invoke(this, EventArgs.Empty); }
    }
}

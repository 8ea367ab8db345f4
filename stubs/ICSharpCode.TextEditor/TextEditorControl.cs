// Stand-in for the ICSharpCode.TextEditor library (not served on NuGet): the WinForms editing
// control - file load/save with encoding, caret, selection, keyboard and mouse editing, and painting
// of each line's words in the colours its highlighting strategy assigned.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Actions;
using ICSharpCode.TextEditor.Document;
using ICSharpCode.TextEditor.Util;

namespace ICSharpCode.TextEditor
{
    public class TextEditorControl : UserControl
    {
        private readonly SplitContainer _split;
        private TextAreaControl _second;
        private int _updateLevel;
        private bool _readWithoutBom;

        public TextEditorControl()
        {
            Document = new DefaultDocument();
            Encoding = Encoding.UTF8;
            ActiveTextAreaControl = new TextAreaControl(this) { Dock = DockStyle.Fill };
            _split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, Panel2Collapsed = true };
            _split.Panel1.Controls.Add(ActiveTextAreaControl);
            Controls.Add(_split);
            Document.UpdateCommited += (s, e) => RefreshAreas();
            Document.DocumentChanged += (s, e) => { if (_updateLevel == 0) RefreshAreas(); };
        }

        public IDocument Document { get; private set; }
        public TextAreaControl ActiveTextAreaControl { get; private set; }
        public string FileName { get; set; }
        public Encoding Encoding { get; set; }
        public bool IsReadOnly { get { return Document.ReadOnly; } set { Document.ReadOnly = value; } }
        public bool EnableUndo { get { return Document.UndoStack.CanUndo; } }
        public bool EnableRedo { get { return Document.UndoStack.CanRedo; } }

        public ITextEditorProperties TextEditorProperties
        {
            get { return Document.TextEditorProperties; }
            set { Document.TextEditorProperties = value; RefreshAreas(); }
        }

        public bool ShowSpaces { get { return Props.ShowSpaces; } set { Props.ShowSpaces = value; RefreshAreas(); } }
        public bool ShowTabs { get { return Props.ShowTabs; } set { Props.ShowTabs = value; RefreshAreas(); } }
        public bool ShowEOLMarkers { get { return Props.ShowEOLMarker; } set { Props.ShowEOLMarker = value; RefreshAreas(); } }
        public bool ShowVRuler { get { return Props.ShowVerticalRuler; } set { Props.ShowVerticalRuler = value; RefreshAreas(); } }
        public bool ShowLineNumbers { get { return Props.ShowLineNumbers; } set { Props.ShowLineNumbers = value; RefreshAreas(); } }
        public bool IsIconBarVisible { get { return Props.IsIconBarVisible; } set { Props.IsIconBarVisible = value; RefreshAreas(); } }
        public bool AllowCaretBeyondEOL { get { return Props.AllowCaretBeyondEOL; } set { Props.AllowCaretBeyondEOL = value; } }
        public int TabIndent { get { return Props.TabIndent; } set { Props.TabIndent = value; RefreshAreas(); } }
        public LineViewerStyle LineViewerStyle { get { return Props.LineViewerStyle; } set { Props.LineViewerStyle = value; RefreshAreas(); } }
        public BracketMatchingStyle BracketMatchingStyle { get { return Props.BracketMatchingStyle; } set { Props.BracketMatchingStyle = value; RefreshAreas(); } }
        private ITextEditorProperties Props { get { return Document.TextEditorProperties; } }

        public override Font Font
        {
            get { return Props.Font; }
            set { Props.Font = value; RefreshAreas(); }
        }

        public override string Text
        {
            get { return Document.TextContent; }
            set { Document.TextContent = value; Document.UndoStack.ClearAll(); }
        }

        public void SetHighlighting(string name)
        {
            Document.HighlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategy(name);
            RefreshAreas();
        }

        /// <summary>Reads the file; a byte order mark names the encoding, else valid UTF-8 is UTF-8 (saved again without
        /// a byte order mark while it stays UTF-8) and anything else ANSI.</summary>
        public void LoadFile(string fileName)
        {
            byte[] bytes = File.ReadAllBytes(fileName);
            Encoding enc = null;
            foreach (var e in new[] { Encoding.UTF8, Encoding.Unicode, Encoding.BigEndianUnicode })
            {
                byte[] bom = e.GetPreamble();
                if (bytes.Length >= bom.Length && bom.SequenceEqual(bytes.Take(bom.Length))) { enc = e; break; }
            }
            if (enc == null)
            {
                try { new UTF8Encoding(false, true).GetString(bytes); enc = Encoding.UTF8; }
                catch (DecoderFallbackException) { enc = Encoding.Default; }
            }
            int skip = enc.GetPreamble().Length;
            if (bytes.Length < skip || !enc.GetPreamble().SequenceEqual(bytes.Take(skip))) skip = 0;
            _readWithoutBom = skip == 0 && enc == Encoding.UTF8;
            FileName = fileName;
            Encoding = enc;
            Text = enc.GetString(bytes, skip, bytes.Length - skip);
            ActiveTextAreaControl.Caret.Position = new TextLocation(0, 0);
        }

        public void SaveFile(string fileName)
        {
            File.WriteAllText(fileName, Document.TextContent, _readWithoutBom && Encoding == Encoding.UTF8 ? new UTF8Encoding(false) : Encoding);
            FileName = fileName;
        }

        public void BeginUpdate() { _updateLevel++; }

        public void EndUpdate()
        {
            if (_updateLevel > 0 && --_updateLevel == 0) RefreshAreas();
        }

        public void Undo() { Document.UndoStack.Undo(); RefreshAreas(); }
        public void Redo() { Document.UndoStack.Redo(); RefreshAreas(); }

        /// <summary>Shows or hides a second view of the same document below the first.</summary>
        public void Split()
        {
            if (_second == null)
            {
                _second = new TextAreaControl(this) { Dock = DockStyle.Fill, BackColor = ActiveTextAreaControl.BackColor };
                _split.Panel2.Controls.Add(_second);
            }
            _split.Panel2Collapsed = !_split.Panel2Collapsed;
        }

        internal void RefreshAreas()
        {
            ActiveTextAreaControl?.UpdateView();
            _second?.UpdateView();
        }
    }

    public class TextAreaControl : Panel
    {
        private readonly TextEditorControl _editor;

        internal TextAreaControl(TextEditorControl editor)
        {
            _editor = editor;
            TextArea = new TextArea(editor, this) { Dock = DockStyle.Fill };
            VScrollBar = new VScrollBar { Dock = DockStyle.Right };
            VScrollBar.ValueChanged += (s, e) => TextArea.Invalidate();
            Controls.Add(TextArea);
            Controls.Add(VScrollBar);
            Resize += (s, e) => UpdateView();
        }

        public TextArea TextArea { get; private set; }
        public VScrollBar VScrollBar { get; private set; }
        public IDocument Document { get { return _editor.Document; } }
        public Caret Caret { get { return TextArea.Caret; } }
        public SelectionManager SelectionManager { get { return TextArea.SelectionManager; } }

        public void JumpTo(int line, int column)
        {
            Caret.Position = new TextLocation(column, line);
            ScrollToCaret();
        }

        public void ScrollToCaret()
        {
            int visible = Math.Max(1, TextArea.VisibleLines);
            int first = VScrollBar.Value;
            if (Caret.Line < first) first = Caret.Line;
            else if (Caret.Line >= first + visible) first = Caret.Line - visible + 1;
            VScrollBar.Value = Math.Max(0, Math.Min(first, VScrollBar.Maximum));
        }

        internal void UpdateView()
        {
            VScrollBar.Maximum = Math.Max(0, Document.TotalNumberOfLines - 1);
            VScrollBar.LargeChange = Math.Max(1, TextArea.VisibleLines);
            TextArea.Invalidate();
        }
    }

    public class Caret
    {
        private readonly TextArea _area;
        private TextLocation _position;

        internal Caret(TextArea area) { _area = area; }

        public event EventHandler PositionChanged;
        public event EventHandler CaretModeChanged;

        public int Line { get { return Position.Line; } }
        public int Column { get { return Position.Column; } }
        public int Offset { get { return _area.Document.PositionToOffset(Position); } }
        public CaretMode CaretMode { get; private set; }

        public TextLocation Position
        {
            get { return _position; }
            set
            {
                var doc = _area.Document;
                int line = Math.Max(0, Math.Min(value.Line, doc.TotalNumberOfLines - 1));
                int column = Math.Max(0, Math.Min(value.Column, doc.GetLineSegment(line).Length));
                _position = new TextLocation(column, line);
                _area.Invalidate();
                PositionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void ToggleMode()
        {
            CaretMode = CaretMode == CaretMode.InsertMode ? CaretMode.OverwriteMode : CaretMode.InsertMode;
            CaretModeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Puts the caret back inside the document after the text under it changed.</summary>
        public void UpdateCaretPosition() { Position = _position; }
    }

    public enum CaretMode { InsertMode, OverwriteMode }

    public delegate void ToolTipRequestEventHandler(object sender, ToolTipRequestEventArgs e);

    public class ToolTipRequestEventArgs : EventArgs
    {
        public ToolTipRequestEventArgs(Point mousePosition, TextLocation logicalPosition, bool inDocument)
        {
            MousePosition = mousePosition; LogicalPosition = logicalPosition; InDocument = inDocument;
        }
        public Point MousePosition { get; private set; }
        public TextLocation LogicalPosition { get; private set; }
        public bool InDocument { get; private set; }
    }

    public class TextArea : Control
    {
        private readonly TextEditorControl _editor;
        private readonly TextAreaControl _owner;
        private bool _mouseSelecting;
        private TextLocation _anchor, _lastTip = TextLocation.Empty;

        internal TextArea(TextEditorControl editor, TextAreaControl owner)
        {
            _editor = editor; _owner = owner;
            Caret = new Caret(this);
            SelectionManager = new SelectionManager(editor.Document);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            Cursor = Cursors.IBeam;
            AutoClearSelection = true;
        }

        public IDocument Document { get { return _editor.Document; } }
        public Caret Caret { get; private set; }
        public SelectionManager SelectionManager { get; private set; }
        public TextEditorControl MotherTextEditorControl { get { return _editor; } }
        public TextAreaControl MotherTextAreaControl { get { return _owner; } }
        public bool AutoClearSelection { get; set; }
        public event ToolTipRequestEventHandler ToolTipRequest;

        private ITextEditorProperties Props { get { return Document.TextEditorProperties; } }
        private Font TextFont { get { return Props.Font ?? Font; } }
        private int LineHeight { get { return TextFont.Height; } }
        private float CharWidth { get { return TextRenderer.MeasureText("MMMMMMMMMM", TextFont, Size.Empty, TextFormatFlags.NoPadding).Width / 10f; } }
        private int FirstLine { get { return _owner.VScrollBar.Value; } }
        internal int VisibleLines { get { return Height / Math.Max(1, LineHeight); } }

        private int GutterWidth
        {
            get
            {
                int w = Props.IsIconBarVisible ? 18 : 0;
                if (Props.ShowLineNumbers) w += (int)(CharWidth * Math.Max(3, Document.TotalNumberOfLines.ToString().Length)) + 8;
                return w;
            }
        }

        public void InsertString(string text)
        {
            if (Document.ReadOnly) return;
            int offset = Caret.Offset;
            Document.Insert(offset, text);
            Caret.Position = Document.OffsetToPosition(offset + text.Length);
            _owner.ScrollToCaret();
        }

        public void InsertChar(char ch)
        {
            Document.UndoStack.StartUndoGroup();
            try
            {
                if (SelectionManager.HasSomethingSelected) DeleteSelection();
                else if (Caret.CaretMode == CaretMode.OverwriteMode && Caret.Column < Document.GetLineSegment(Caret.Line).Length)
                    Document.Remove(Caret.Offset, 1);
                InsertString(ch.ToString());
            }
            finally { Document.UndoStack.EndUndoGroup(); }
        }

        internal void DeleteSelection()
        {
            var start = SelectionManager.SelectionCollection[0].StartPosition;
            SelectionManager.RemoveSelectedText();
            Caret.Position = start;
        }

        public TextLocation PositionAt(Point p)
        {
            int line = Math.Max(0, Math.Min(FirstLine + p.Y / LineHeight, Document.TotalNumberOfLines - 1));
            string text = Document.GetText(Document.GetLineSegment(line));
            int visual = (int)Math.Round((p.X - GutterWidth - 2) / CharWidth);
            return new TextLocation(TextUtilities.LogicalColumn(text, Math.Max(0, visual * 2) / 2, Props.TabIndent), line);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        protected override bool IsInputChar(char charCode)
        {
            return true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || Document.ReadOnly || char.IsControl(e.KeyChar) && e.KeyChar != '\t') return;
            InsertChar(e.KeyChar);
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            var pos = Caret.Position;
            var line = Document.GetLineSegment(pos.Line);
            TextLocation? to = null;
            switch (e.KeyCode)
            {
                case Keys.Left: to = pos.Column > 0 ? new TextLocation(pos.Column - 1, pos.Line) : pos.Line > 0 ? new TextLocation(int.MaxValue, pos.Line - 1) : pos; break;
                case Keys.Right: to = pos.Column < line.Length ? new TextLocation(pos.Column + 1, pos.Line) : new TextLocation(0, pos.Line + 1); break;
                case Keys.Up: to = new TextLocation(pos.Column, pos.Line - 1); break;
                case Keys.Down: to = new TextLocation(pos.Column, pos.Line + 1); break;
                case Keys.PageUp: to = new TextLocation(pos.Column, pos.Line - VisibleLines); break;
                case Keys.PageDown: to = new TextLocation(pos.Column, pos.Line + VisibleLines); break;
                case Keys.Home: to = e.Control ? new TextLocation(0, 0) : new TextLocation(0, pos.Line); break;
                case Keys.End: to = e.Control ? new TextLocation(int.MaxValue, int.MaxValue) : new TextLocation(line.Length, pos.Line); break;
                case Keys.Insert: Caret.ToggleMode(); break;
                case Keys.Back:
                case Keys.Delete:
                    if (Document.ReadOnly) break;
                    if (SelectionManager.HasSomethingSelected) DeleteSelection();
                    else if (e.KeyCode == Keys.Delete) { if (Caret.Offset < Document.TextLength) Document.Remove(Caret.Offset, Caret.Column == line.Length ? Math.Max(1, line.DelimiterLength) : 1); }
                    else if (Caret.Offset > 0)
                    {
                        int off = Caret.Offset, len = pos.Column == 0 ? Document.GetLineSegment(pos.Line - 1).DelimiterLength : 1;
                        Document.Remove(off - len, len);
                        Caret.Position = Document.OffsetToPosition(off - len);
                    }
                    Caret.UpdateCaretPosition();
                    break;
                case Keys.Enter:
                    if (!Document.ReadOnly) { if (SelectionManager.HasSomethingSelected) DeleteSelection(); InsertString(Environment.NewLine); }
                    break;
                case Keys.A: if (e.Control) { SelectionManager.SetSelection(new TextLocation(0, 0), Document.OffsetToPosition(Document.TextLength)); } break;
                case Keys.C: if (e.Control) new Copy().Execute(this); break;
                case Keys.X: if (e.Control) new Cut().Execute(this); break;
                case Keys.V: if (e.Control) new Paste().Execute(this); break;
                case Keys.Z: if (e.Control) _editor.Undo(); break;
                case Keys.Y: if (e.Control) _editor.Redo(); break;
                default: return;
            }
            if (to.HasValue)
            {
                var anchor = SelectionManager.HasSomethingSelected ? _anchor : pos;
                Caret.Position = to.Value;
                if (e.Shift) { _anchor = anchor; SelectionManager.SetSelection(anchor, Caret.Position); }
                else SelectionManager.ClearSelection();
            }
            _owner.ScrollToCaret();
            e.Handled = true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button != MouseButtons.Left) return;
            var pos = PositionAt(e.Location);
            if ((ModifierKeys & Keys.Shift) != 0) SelectionManager.SetSelection(Caret.Position, pos);
            else { SelectionManager.ClearSelection(); _anchor = pos; _mouseSelecting = true; }
            Caret.Position = pos;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var pos = PositionAt(e.Location);
            if (_mouseSelecting)
            {
                Caret.Position = pos;
                SelectionManager.SetSelection(_anchor, Caret.Position);
            }
            else if (ToolTipRequest != null && !pos.Equals(_lastTip))
            {
                _lastTip = pos;
                bool inDoc = e.X > GutterWidth && pos.Column < Document.GetLineSegment(pos.Line).Length;
                ToolTipRequest(this, new ToolTipRequestEventArgs(e.Location, pos, inDoc));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); _mouseSelecting = false; }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            var sb = _owner.VScrollBar;
            sb.Value = Math.Max(0, Math.Min(sb.Maximum, sb.Value - Math.Sign(e.Delta) * 3));
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var strategy = Document.HighlightingStrategy;
            var def = strategy.GetColorFor("Default");
            Color back = def.HasBackground ? def.BackgroundColor : _owner.BackColor;
            g.Clear(back);
            var font = TextFont;
            float cw = CharWidth;
            int lh = LineHeight, gutter = GutterWidth, tab = Math.Max(1, Props.TabIndent);
            var numbers = strategy.GetColorFor("LineNumbers");
            var selection = strategy.GetColorFor("Selection");
            const TextFormatFlags flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix;
            for (int n = FirstLine, y = 0; n < Document.TotalNumberOfLines && y < Height; n++, y += lh)
            {
                var line = Document.GetLineSegment(n);
                string text = Document.GetText(line);
                float x0 = gutter + 2;
                if (n == Caret.Line && Props.LineViewerStyle == LineViewerStyle.FullRow)
                    using (var b = new SolidBrush(strategy.GetColorFor("CaretMarker").Color)) g.FillRectangle(b, gutter, y, Width, lh);
                foreach (var sel in SelectionManager.SelectionCollection)
                {
                    if (n < sel.StartPosition.Line || n > sel.EndPosition.Line) continue;
                    int c1 = n == sel.StartPosition.Line ? sel.StartPosition.Column : 0;
                    int c2 = n == sel.EndPosition.Line ? sel.EndPosition.Column : line.Length + 1;
                    float sx = x0 + TextUtilities.VisualColumn(text, c1, tab) * cw, ex = x0 + TextUtilities.VisualColumn(text, c2, tab) * cw;
                    using (var b = new SolidBrush(selection.HasBackground ? selection.BackgroundColor : SystemColors.Highlight)) g.FillRectangle(b, sx, y, ex - sx, lh);
                }
                int col = 0;
                var words = line.Words ?? new System.Collections.Generic.List<TextWord>();
                foreach (var w in words)
                {
                    if (col >= text.Length) break;
                    float x = x0 + TextUtilities.VisualColumn(text, col, tab) * cw;
                    if (w.Type == TextWordType.Space)
                    {
                        if (Props.ShowSpaces) TextRenderer.DrawText(g, "\u00B7", font, new Point((int)x, y), strategy.GetColorFor("SpaceMarkers").Color, flags);
                    }
                    else if (w.Type == TextWordType.Tab)
                    {
                        if (Props.ShowTabs) TextRenderer.DrawText(g, "\u00BB", font, new Point((int)x, y), strategy.GetColorFor("TabMarkers").Color, flags);
                    }
                    else
                    {
                        var color = w.SyntaxColor ?? def;
                        if (color.HasBackground && color != def)
                            using (var b = new SolidBrush(color.BackgroundColor)) g.FillRectangle(b, x, y, w.Length * cw, lh);
                        DrawRun(g, text.Substring(col, Math.Min(w.Length, text.Length - col)), color.GetFont(font), x, y, cw, color.Color, tab, TextUtilities.VisualColumn(text, col, tab));
                    }
                    col += w.Length;
                }
                if (col < text.Length)
                    DrawRun(g, text.Substring(col), font, x0 + TextUtilities.VisualColumn(text, col, tab) * cw, y, cw, def.Color, tab, TextUtilities.VisualColumn(text, col, tab));
                if (Props.ShowEOLMarker && line.DelimiterLength > 0)
                    TextRenderer.DrawText(g, "\u00B6", font, new Point((int)(x0 + TextUtilities.VisualColumn(text, text.Length, tab) * cw), y), strategy.GetColorFor("EOLMarkers").Color, flags);
                if (Props.ShowLineNumbers || Props.IsIconBarVisible)
                {
                    using (var b = new SolidBrush(numbers.HasBackground ? numbers.BackgroundColor : back)) g.FillRectangle(b, 0, y, gutter, lh);
                    if (Props.ShowLineNumbers)
                        TextRenderer.DrawText(g, (n + 1).ToString(), font, new Rectangle(0, y, gutter - 4, lh), numbers.Color, flags | TextFormatFlags.Right);
                    if (Document.BookmarkManager.Marks.Any(m => m.LineNumber == n))
                        g.FillEllipse(Brushes.SteelBlue, 3, y + 2, 12, Math.Min(12, lh - 4));
                }
                if (n == Caret.Line && Focused)
                {
                    float cx = x0 + TextUtilities.VisualColumn(text, Caret.Column, tab) * cw;
                    using (var p = new Pen(def.Color, Caret.CaretMode == CaretMode.InsertMode ? 2 : cw)) g.DrawLine(p, cx, y, cx, y + lh);
                }
            }
            if (Props.ShowVerticalRuler)
                using (var p = new Pen(strategy.GetColorFor("VRuler").Color))
                    g.DrawLine(p, gutter + 2 + Props.VerticalRulerRow * cw, 0, gutter + 2 + Props.VerticalRulerRow * cw, Height);
        }

        private static void DrawRun(Graphics g, string run, Font font, float x, int y, float cw, Color color, int tab, int visual)
        {
            // Characters are placed one by one on the fixed-width grid, tabs jumping to the next stop.
            foreach (char c in run)
            {
                int next = c == '\t' ? (visual / tab + 1) * tab : visual + 1;
                if (c != '\t')
                    TextRenderer.DrawText(g, c.ToString(), font, new Point((int)(x), y), color, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
                x += (next - visual) * cw;
                visual = next;
            }
        }
    }
}

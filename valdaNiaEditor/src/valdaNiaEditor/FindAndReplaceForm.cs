using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;

namespace valdaNiaEditor
{
    /// <summary>
    /// The Find and Replace window. It searches the editor it was last shown for, from the caret,
    /// wrapping around the document, and selects what it finds.
    /// </summary>
    public class FindAndReplaceForm : Form
    {
        private readonly TextBox _lookFor = new TextBox();
        private readonly TextBox _replaceWith = new TextBox();
        private readonly CheckBox _matchCase = new CheckBox { Text = "Match case", AutoSize = true };
        private readonly CheckBox _wholeWord = new CheckBox { Text = "Match whole word", AutoSize = true };
        private readonly Label _replaceLabel = new Label { Text = "Replace with:", AutoSize = true };
        private readonly Button _findNext = new Button { Text = "Find next" };
        private readonly Button _findPrev = new Button { Text = "Find previous" };
        private readonly Button _replace = new Button { Text = "Replace" };
        private readonly Button _replaceAll = new Button { Text = "Replace all" };
        private TextEditorControl _editor;

        public FindAndReplaceForm()
        {
            Text = "Find and Replace";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 130);
            Controls.Add(new Label { Text = "Find what:", Location = new Point(8, 12), AutoSize = true });
            _lookFor.SetBounds(95, 8, 210, 20);
            _replaceLabel.Location = new Point(8, 40);
            _replaceWith.SetBounds(95, 36, 210, 20);
            _matchCase.Location = new Point(95, 66);
            _wholeWord.Location = new Point(95, 90);
            _findNext.SetBounds(315, 6, 98, 23);
            _findPrev.SetBounds(315, 33, 98, 23);
            _replace.SetBounds(315, 60, 98, 23);
            _replaceAll.SetBounds(315, 87, 98, 23);
            Controls.AddRange(new Control[] { _lookFor, _replaceLabel, _replaceWith, _matchCase, _wholeWord, _findNext, _findPrev, _replace, _replaceAll });
            AcceptButton = _findNext;
            _findNext.Click += (s, e) => FindNext(false, false, NotFoundMessage);
            _findPrev.Click += (s, e) => FindNext(false, true, NotFoundMessage);
            _replace.Click += (s, e) => ReplaceCurrent();
            _replaceAll.Click += (s, e) => ReplaceAll();
            FormClosing += (s, e) =>
            {
                // Closed by the user: kept for the next Find, so F3 still knows the search text.
                if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); }
            };
        }

        public string LookFor { get { return _lookFor.Text; } }

        private string NotFoundMessage { get { return string.Format("Search text «{0}» not found.", LookFor); } }

        private bool ReplaceMode
        {
            set
            {
                _replaceLabel.Visible = _replaceWith.Visible = _replace.Visible = _replaceAll.Visible = value;
                Text = value ? "Find and Replace" : "Find";
            }
        }

        public void ShowFor(TextEditorControl editor, bool replaceMode)
        {
            _editor = editor;
            ReplaceMode = replaceMode;
            var selection = editor.ActiveTextAreaControl.SelectionManager;
            if (selection.HasSomethingSelected && !selection.SelectedText.Contains("\n"))
                _lookFor.Text = selection.SelectedText;
            if (!Visible)
                Show(editor.FindForm());
            Activate();
            _lookFor.Focus();
            _lookFor.SelectAll();
        }

        /// <summary>Selects the next (or previous) match; shows the message and returns null when there is none.</summary>
        public bool FindNext(bool viaF3, bool searchBackward, string messageIfNotFound)
        {
            if (_editor == null || _editor.IsDisposed || string.IsNullOrEmpty(LookFor))
            {
                if (viaF3 && _editor != null && !_editor.IsDisposed) ShowFor(_editor, false);
                return false;
            }
            var area = _editor.ActiveTextAreaControl;
            IDocument doc = _editor.Document;
            var sel = area.SelectionManager.SelectionCollection.Count > 0 ? area.SelectionManager.SelectionCollection[0] : null;
            int start = searchBackward ? (sel != null ? sel.Offset : area.Caret.Offset) - 1 : (sel != null ? sel.EndOffset : area.Caret.Offset);
            int found = Find(doc.TextContent, start, searchBackward, true);
            if (found < 0)
            {
                DialogBox.Show(this, messageIfNotFound, "valdaNia Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            TextLocation from = doc.OffsetToPosition(found), to = doc.OffsetToPosition(found + LookFor.Length);
            area.JumpTo(to.Line, to.Column);
            area.SelectionManager.SetSelection(from, to);
            return true;
        }

        private int Find(string text, int start, bool backward, bool wrap)
        {
            var comparison = _matchCase.Checked ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            for (int pass = 0; pass < (wrap ? 2 : 1); pass++)
            {
                int pos = start;
                while (true)
                {
                    pos = backward
                        ? (pos < 0 ? -1 : text.LastIndexOf(LookFor, Math.Min(pos + LookFor.Length - 1, text.Length - 1), comparison))
                        : (pos > text.Length ? -1 : text.IndexOf(LookFor, pos, comparison));
                    if (pos < 0) break;
                    if (!_wholeWord.Checked || IsWholeWord(text, pos)) return pos;
                    pos += backward ? -1 : 1;
                }
                // Wrap around once.
                start = backward ? text.Length - 1 : 0;
            }
            return -1;
        }

        private bool IsWholeWord(string text, int pos)
        {
            int end = pos + LookFor.Length;
            return (pos == 0 || !char.IsLetterOrDigit(text[pos - 1])) && (end >= text.Length || !char.IsLetterOrDigit(text[end]));
        }

        private void ReplaceCurrent()
        {
            if (_editor == null) return;
            var manager = _editor.ActiveTextAreaControl.SelectionManager;
            if (manager.HasSomethingSelected && string.Equals(manager.SelectedText, LookFor,
                    _matchCase.Checked ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
                Utils.InsertText(_editor.ActiveTextAreaControl.TextArea, _replaceWith.Text);
            FindNext(false, false, NotFoundMessage);
        }

        private void ReplaceAll()
        {
            if (_editor == null || string.IsNullOrEmpty(LookFor)) return;
            IDocument doc = _editor.Document;
            int count = 0, pos = 0;
            doc.UndoStack.StartUndoGroup();
            try
            {
                while ((pos = Find(doc.TextContent, pos, false, false)) >= 0)
                {
                    doc.Replace(pos, LookFor.Length, _replaceWith.Text);
                    pos += _replaceWith.Text.Length;
                    count++;
                }
            }
            finally { doc.UndoStack.EndUndoGroup(); }
            _editor.ActiveTextAreaControl.SelectionManager.ClearSelection();
            _editor.ActiveTextAreaControl.Caret.UpdateCaretPosition();
            DialogBox.Show(this, string.Format("{0} occurrence(s) replaced.", count), "valdaNia Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}

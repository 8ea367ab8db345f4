// Stand-in for the ICSharpCode.TextEditor library (not served on NuGet): the edit actions the macro
// editor runs on a text area (clipboard, delete, line comment, bookmarks).
using System;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor.Actions
{
    public interface IEditAction
    {
        Keys[] Keys { get; set; }
        void Execute(TextArea textArea);
    }

    public abstract class AbstractEditAction : IEditAction
    {
        public Keys[] Keys { get; set; }
        public abstract void Execute(TextArea textArea);
    }

    public class Copy : AbstractEditAction
    {
        public override void Execute(TextArea textArea)
        {
            string text = textArea.SelectionManager.SelectedText;
            if (text.Length > 0) Clipboard.SetText(text);
        }
    }

    public class Cut : AbstractEditAction
    {
        public override void Execute(TextArea textArea)
        {
            if (textArea.Document.ReadOnly || !textArea.SelectionManager.HasSomethingSelected) return;
            new Copy().Execute(textArea);
            textArea.DeleteSelection();
        }
    }

    public class Paste : AbstractEditAction
    {
        public override void Execute(TextArea textArea)
        {
            if (textArea.Document.ReadOnly || !Clipboard.ContainsText()) return;
            InsertText(textArea, Clipboard.GetText());
        }

        internal static void InsertText(TextArea textArea, string text)
        {
            textArea.Document.UndoStack.StartUndoGroup();
            try
            {
                if (textArea.SelectionManager.HasSomethingSelected) textArea.DeleteSelection();
                textArea.InsertString(text);
            }
            finally { textArea.Document.UndoStack.EndUndoGroup(); }
        }
    }

    public class Delete : AbstractEditAction
    {
        public override void Execute(TextArea textArea)
        {
            if (textArea.Document.ReadOnly) return;
            if (textArea.SelectionManager.HasSomethingSelected) { textArea.DeleteSelection(); return; }
            var doc = textArea.Document;
            var line = doc.GetLineSegment(textArea.Caret.Line);
            if (textArea.Caret.Offset < doc.TextLength)
                doc.Remove(textArea.Caret.Offset, textArea.Caret.Column == line.Length ? Math.Max(1, line.DelimiterLength) : 1);
        }
    }

    /// <summary>Adds the strategy's LineComment prefix to the caret or selected lines, or removes it when all have it.</summary>
    public class ToggleLineComment : AbstractEditAction
    {
        public override void Execute(TextArea textArea)
        {
            var doc = textArea.Document;
            string comment;
            if (doc.ReadOnly || !doc.HighlightingStrategy.Properties.TryGetValue("LineComment", out comment) || comment.Length == 0) return;
            var sel = textArea.SelectionManager.SelectionCollection.FirstOrDefault();
            int first = sel != null ? sel.StartPosition.Line : textArea.Caret.Line;
            int last = sel != null ? sel.EndPosition.Line : textArea.Caret.Line;
            bool remove = Enumerable.Range(first, last - first + 1).All(n => doc.GetText(doc.GetLineSegment(n)).TrimStart().StartsWith(comment));
            doc.UndoStack.StartUndoGroup();
            try
            {
                for (int n = first; n <= last; n++)
                {
                    var line = doc.GetLineSegment(n);
                    string text = doc.GetText(line);
                    if (remove) doc.Remove(line.Offset + text.IndexOf(comment), comment.Length);
                    else doc.Insert(line.Offset, comment);
                }
            }
            finally { doc.UndoStack.EndUndoGroup(); }
            textArea.Caret.UpdateCaretPosition();
        }
    }

    public class ToggleBookmark : AbstractEditAction
    {
        public override void Execute(TextArea textArea)
        {
            textArea.Document.BookmarkManager.ToggleMarkAt(textArea.Document, textArea.Caret.Line);
            textArea.Invalidate();
        }
    }

    public class GotoNextBookmark : AbstractEditAction
    {
        private readonly Predicate<Bookmark> _predicate;
        public GotoNextBookmark(Predicate<Bookmark> predicate) { _predicate = predicate; }

        public override void Execute(TextArea textArea)
        {
            var mark = textArea.Document.BookmarkManager.GetNextMark(textArea.Caret.Line, _predicate);
            if (mark != null) textArea.MotherTextAreaControl.JumpTo(mark.LineNumber, 0);
        }
    }

    public class GotoPrevBookmark : AbstractEditAction
    {
        private readonly Predicate<Bookmark> _predicate;
        public GotoPrevBookmark(Predicate<Bookmark> predicate) { _predicate = predicate; }

        public override void Execute(TextArea textArea)
        {
            var mark = textArea.Document.BookmarkManager.GetPrevMark(textArea.Caret.Line, _predicate);
            if (mark != null) textArea.MotherTextAreaControl.JumpTo(mark.LineNumber, 0);
        }
    }
}

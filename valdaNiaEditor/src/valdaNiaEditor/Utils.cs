/*
 * Inserts text into an editor text area at the caret, replacing any current selection, as one undo
 * step; null text changes nothing.
 */
using ICSharpCode.TextEditor;

namespace valdaNiaEditor
{
    public static class Utils
    {
        public static void InsertText(TextArea textArea, string text)
        {
            if (text == null)
            {
                return;
            }

            // Grouping lets a single undo restore both the removed selection and the insertion,
            // and finally closes the group even when an edit throws.
            textArea.Document.UndoStack.StartUndoGroup();
            try
            {
                if (textArea.SelectionManager.HasSomethingSelected)
                {
                    // The caret moves to the selection start first, so the new text lands where
                    // the selection was.
                    textArea.Caret.Position = textArea.SelectionManager.SelectionCollection[0].StartPosition;
                    textArea.SelectionManager.RemoveSelectedText();
                }
                textArea.InsertString(text);
            }
            finally
            {
                textArea.Document.UndoStack.EndUndoGroup();
            }
        }
    }
}

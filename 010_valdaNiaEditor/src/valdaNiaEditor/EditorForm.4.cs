using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ICSharpCode.TextEditor;

namespace valdaNiaEditor
{
    public partial class EditorForm : Form
    {
    private static readonly Regex _pictureRegex = new Regex(".*\\.(?:png|jpg|bmp)\\b", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    private static Dictionary<string, EditorFileWatcher> _allGuards = new Dictionary<string, EditorFileWatcher>();

    private void ConvertToString(object sender, EventArgs e)
    {
            if (ActiveEditor == null || ActiveEditor.ActiveTextAreaControl == null) return;

            var menuClicked = sender as ToolStripMenuItem;
            string type = menuClicked.Tag as string;

            // Tag holds "js", "vbs" or "cs". The result goes into a new unnamed tab titled Export.
            string exportText = CodeExporter.Export(ActiveEditor.ActiveTextAreaControl, type);

      // The new format will be created in a new file
            ActiveEditor = AddNewTextEditor("Export", false);
            string syntax = string.Empty;
            switch (type.ToLowerInvariant())
            {
                case "js":
                    syntax = "JavaScript";
                    break;
                case "vbs":
                    syntax = "VBNET";
                    // VBScript output is saved in the system ANSI code page.
                    ActiveEditor.Encoding = Encoding.Default;
                    break;
                case "cs":
                    syntax = "C#";
                    break;
            }

            ActiveEditor.SetHighlighting(syntax);
            ActiveEditor.Text = exportText;
            UpdateSettings();
        }

        private static bool NavigateToUrl(string url)
        {
            // Process.Start with a URL opens it with the system's default handler. Empty strings
            // are refused.
            if (String.IsNullOrEmpty(url)) return false;

            try
            {
                // Open a end user link within a browser window
                Process.Start(url);
                return true;
            }
            catch (Exception)
            {
                DialogBox.Show("Error occurred upon opening URL", MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            return false;
        }    

        private void Hyperlink_Click(object sender, EventArgs e)
        {
            var keyClicked = sender as ToolStripItem;
            if (keyClicked == null) return;

            var url = keyClicked.Tag as string;

            NavigateToUrl(url);
        }

        private void MiInsertWiki_Click(object sender, EventArgs e)
        {
            var menuClicked = sender as ToolStripItem;
            if (menuClicked == null) return;

            string linkTemplate = "http://www.vendor.example/valdania/home/v7/redir.asp?ib=102&kw={0}";
            string keyValue = string.Empty;
            string keyClicked = menuClicked.Tag as string;

            // Tags other than these two do nothing.
            switch (keyClicked)
            {
                case "commands":
                    keyValue = "Command_Reference#valdaNia_Commands_Reference";
                    break;

                case "variables":
                    keyValue = "Command_Reference#Built-In_Variables";
                    break;

                default:
                    return;
            }

            string linkUrl = string.Format(linkTemplate, keyValue);
            NavigateToUrl(linkUrl);
        }

        private void MiHelpSensitive_Click(object sender, EventArgs e)
        {
            // Lookup the context help for this item
            var editorDoc = ActiveEditor.ActiveTextAreaControl.Document;

            if (editorDoc == null || string.IsNullOrEmpty(editorDoc.TextContent)) return;

            // First see if we have something selected
            var selection = ActiveEditor.ActiveTextAreaControl.SelectionManager.SelectionCollection.FirstOrDefault();

            int currentLine = 0;
            int currentColumn = 0;

            if (selection == null)
            {
                currentLine = ActiveEditor.ActiveTextAreaControl.Caret.Position.Line;
                currentColumn = ActiveEditor.ActiveTextAreaControl.Caret.Position.Column;
            }
            else
            {
                currentLine = selection.StartPosition.Line;
                currentColumn = selection.StartPosition.Column;
            }

            // Find the word at the caret position 
            var line = editorDoc.GetLineSegment(currentLine);
            var word = line.GetWord(currentColumn).Word;

            string linkTemplate = "http://www.vendor.example/valdania/home/v7/redir.asp?ib=103&kw={0}";
            string linkUrl = string.Format(linkTemplate, word);

            NavigateToUrl(linkUrl);
        }

        private void MiHelpAbout_Click(object sender, EventArgs e)
        {
            var aboutForm = new AboutBox();

            aboutForm.ShowDialog();
        }

        private bool HaveSelection()
        {
            var editor = ActiveEditor;
            return editor != null && editor.ActiveTextAreaControl.TextArea.SelectionManager.HasSomethingSelected;
        }
    
    private bool IsModified(TextEditorControl editor)
    {
      // The trailing "*" on the tab title is the only record of unsaved changes, so a title that
      // itself ends in "*" reads as modified.
      return editor.Parent.Text.EndsWith("*");
    }

    private void SetModifiedFlag(TextEditorControl editor, bool flag)
    {
      // Acts only when the state differs, so repeated calls never stack a second "*" or strip a
      // character that is not the mark.
      if (IsModified(editor) != flag)
      {
        Control page = editor.Parent;
        if (IsModified(editor))
          page.Text = page.Text.Substring(0, page.Text.Length - 1);
        else
          page.Text = page.Text + '*';
      }
    }

    private void EditorForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Each modified editor gets its own prompt. A failed save counts like Cancel and keeps the
      // form open.
      foreach (TextEditorControl editor in AllEditors)
      {
        if (IsModified(editor))
        {
          DialogResult result = DialogBox.Show(String.Format("Save changes to {0}?", editor.FileName ?? "new file" ), MsgBoxCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
          if (result == DialogResult.Cancel)
          {
            e.Cancel = true;
          }
          else if (result == DialogResult.Yes && !DoSave(editor))
          {
            e.Cancel = true;
          }
        }
      }
    }

    private void EditorForm_DragEnter(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        // Only file drops are accepted; other data leaves the effect at None.
        e.Effect = DragDropEffects.Copy;
      }
    }

    private void EditorForm_DragDrop(object sender, DragEventArgs e)
    {
      object data = e.Data.GetData(DataFormats.FileDrop);
      var fns = data as string[];

      if (fns != null)
        OpenFiles(fns);
    }

        private void FileTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ActiveEditor != null)
            {
                // Ok, change the styling menu items to be checked
                // or unchecked depends on whether we're in this editor or not
                UpdateSettings();
            }
        }

        private void UpdatePlayInItems(ToolStripMenuItem thisBrowser)
        {
            // The clicked item is toggled, and its siblings are unchecked only when it ends up
            // checked. So at most one browser is checked, and possibly none.
            thisBrowser.Checked = ! thisBrowser.Checked;

            // If we're checked, then
            if (thisBrowser.Checked == true)
            {
                var otherBrowsers = thisBrowser.Owner.Items.Cast<object>()
                                                    .Select(item => new
                                                    {
                                                        item,
                                                        otherBrowser = item as ToolStripMenuItem 
                                                    })
                                                    .Where(c => c.otherBrowser != null);

                foreach (var child in otherBrowsers.Where(c => !c.item.Equals(thisBrowser))
                                                   .Select(c => c.otherBrowser))
                {
                    child.Checked = false;
                }
            }
        }

    #region valdaNiaBrowser (helper class)

    private class valdaNiaBrowser : IDisposable
    {
        /// <summary>
        /// Creating this object fails if the valdaNia COM server is not registered; miPlay_Click
        /// catches that.
        /// </summary>
        private IvaldaNiaScripting _instance = new valdaNiaApp();

        internal IvaldaNiaScripting Instance
        {
            get
            {
                return _instance;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // FinalReleaseComObject drops the wrapper's reference count to zero at once, so the
            // COM server is released without waiting for garbage collection.
            Marshal.FinalReleaseComObject(_instance);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    #endregion

    #region EditorFileWatcher (helper class)

    private class EditorFileWatcher
    {
      internal EditorFileWatcher(string filename, TextEditorControl editor)
      {
        watcherLock = new object();
        LastRead = DateTime.MinValue;
        IsWaitingOnChanged = false;
        IsWaitingOnRenamed = false;

        // SynchronizingObject makes the watcher raise its events on the thread that owns the tab
        // page, so the handlers may touch controls directly. editor.Parent must already be set
        // when this runs, which is why SetFileWatcher is only called after the editor sits in its
        // tab. FileName covers renames and deletes; LastWrite covers content changes.
        FSWatcher = new FileSystemWatcher
        {
            NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite,
            IncludeSubdirectories = false,
            InternalBufferSize = 4096,
            SynchronizingObject = editor.Parent
        };
        Filename = filename;
        Editor = editor;
      }

      internal DateTime LastRead { get; set; }
      internal FileSystemWatcher FSWatcher { get; set; }
      internal object watcherLock { get; set; }
      internal bool IsWaitingOnChanged { get; set; }
      internal bool IsWaitingOnRenamed { get; set; }
      internal TextEditorControl Editor { get; set; }
      internal string Filename
      {
        get
        {
            // The full name is rebuilt from the watcher's directory and filter, so it always
            // matches what is being watched.
            return Path.Combine(FSWatcher.Path, FSWatcher.Filter);
        }
        set
        {
            // The watcher watches one directory and filters for a single file name.
            // FileSystemWatcher.Path throws ArgumentException when the directory does not exist or
            // the name has no directory part.
            FSWatcher.Path = Path.GetDirectoryName(value);
            FSWatcher.Filter = Path.GetFileName(value);
        }
      }
    }

    #endregion
    }
}

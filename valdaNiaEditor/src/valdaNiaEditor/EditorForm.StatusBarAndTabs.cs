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
using ICSharpCode.TextEditor.Document;
using valdaNiaEditor.Playlist;
using System.Drawing;

namespace valdaNiaEditor
{
    public partial class EditorForm : Form
    {
    private static readonly Regex _pictureRegex = new Regex(".*\\.(?:png|jpg|bmp)\\b", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    private static Dictionary<string, EditorFileWatcher> _allGuards = new Dictionary<string, EditorFileWatcher>();

    private void ConvertToString(object sender, EventArgs e)
    {
            if (ActiveEditor == null || ActiveEditor.ActiveTextAreaControl == null) return;

            string type = GetTag(sender) as string;
            // Java exists only as a WebDriver export; C# is a WebDriver export from its own item.
            bool webDriver = type == "java" || sender == miExportWDCs;

            // Tag holds "js", "vbs", "cs" or "java". The result goes into a new unnamed tab titled Export.
            string exportText = webDriver
                ? CodeExporter.ExportToWD(ActiveEditor.ActiveTextAreaControl, type)
                : CodeExporter.ExportToSI(ActiveEditor.ActiveTextAreaControl, type);

      // The new format will be created in a new file
            string title = "Export" + (_tabFileCodeProperties.Count + 1);
            ActiveEditor = AddNewTextEditor(title, false);
            switch (type.ToLowerInvariant())
            {
                case "vbs":
                    // VBScript output is saved in the system ANSI code page.
                    ActiveEditor.Encoding = Encoding.Default;
                    break;
            }

            ActiveEditor.Tag = title;
            _tabFileCodeProperties[title] = new ExportFileCodeProperties(type, _editorTheme);
            SetHighlightingStrategy(ActiveEditor, type);
            ActiveEditor.Text = exportText;
            UpdateSettings();
            ShowStatusBarFileType();
            ShowFileLines();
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
                SetWindowTitle();
                ShowStatusBarFileType();
                ShowFileLines();
                Caret_PositionChanged(sender, e);
                SelectionManager_SelectionChanged(sender, e);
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

        #region Start, settings, status bar and tabs

        /// <summary>Export tabs without a file: their code language and theme, keyed by tab title.</summary>
        private readonly Dictionary<string, ExportFileCodeProperties> _tabFileCodeProperties = new Dictionary<string, ExportFileCodeProperties>();

        /// <summary>
        /// Loads the stored settings into the editor properties every tab shares, sets up the
        /// recent-files list and the file types, and checks the theme files.
        /// </summary>
        private void CustomInitializeComponent()
        {
            var settings = Properties.Settings.Default;
            _editorSettings = new DefaultTextEditorProperties
            {
                Font = settings.Font,
                TabIndent = settings.TabWidth,
                ShowSpaces = settings.ShowSpaces,
                ShowTabs = settings.ShowSpaces,
                ShowLineNumbers = settings.LineNumbers,
                ShowEOLMarker = settings.ShowNewLine,
                BracketMatchingStyle = settings.HighlightMatchingBrackets ? BracketMatchingStyle.After : BracketMatchingStyle.Before,
                LineViewerStyle = settings.HighlightCurrentRow ? LineViewerStyle.FullRow : LineViewerStyle.None,
                ShowVerticalRuler = settings.ShowVerticalRuler
            };
            _editorTheme = settings.EditorTheme;
            _mruStripMenu = new MruStripMenu(miRecentFileList, OnMruFile, RegistryTasks.EditorKey + "\\MRU", 10);
            FileTypes.Instance.CreateFileTypesDictionary();
            CheckHighlightingFilesExist();
            FormClosed += (sender, e) => SaveSettings();
        }

        private void EditorForm_Load(object sender, EventArgs e)
        {
            var settings = Properties.Settings.Default;
            Rectangle bounds = settings.EditorFormBounds;
            if (bounds.Width > 0 && bounds.Height > 0 && Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(bounds)))
                Bounds = bounds;
            if (settings.EditorFormState != FormWindowState.Minimized)
                WindowState = settings.EditorFormState;
            _formBoundsLoaded = true;
            UpdateSettings();
            UpdateEnabledButtons();
            ShowStatusBarFileType();
            ShowFileLines();
        }

        private void SaveSettings()
        {
            var settings = Properties.Settings.Default;
            if (_formBoundsLoaded)
            {
                settings.EditorFormState = WindowState;
                settings.EditorFormBounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
            }
            settings.Font = _editorSettings.Font;
            settings.TabWidth = _editorSettings.TabIndent;
            settings.ShowSpaces = _editorSettings.ShowSpaces;
            settings.LineNumbers = _editorSettings.ShowLineNumbers;
            settings.ShowNewLine = _editorSettings.ShowEOLMarker;
            settings.HighlightMatchingBrackets = _editorSettings.BracketMatchingStyle == BracketMatchingStyle.After;
            settings.HighlightCurrentRow = _editorSettings.LineViewerStyle == LineViewerStyle.FullRow;
            settings.ShowVerticalRuler = _editorSettings.ShowVerticalRuler;
            settings.EditorTheme = _editorTheme;
            settings.Save();
        }

        /// <summary>The Tag of a menu item or of a sidebar button.</summary>
        private static object GetTag(object sender)
        {
            return (sender as ToolStripItem)?.Tag ?? (sender as Control)?.Tag;
        }

        /// <summary>Cuts a title to maxLength characters, ending it with "..." when it was longer.</summary>
        private static string ShortenString(string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text) || text.Length <= maxLength)
                return text;
            return text.Substring(0, maxLength - 3) + "...";
        }

        private void UpdateEnabledButtons()
        {
            bool haveEditor = ActiveEditor != null;
            foreach (ToolStripItem item in new ToolStripItem[] { miFileSave, miFileSaveAs, miFileClose, miExport, miEdit, miInsert, miPlay })
                item.Enabled = haveEditor;
            foreach (Control button in new Control[] { sidebarBtnSave, sidebarBtnPlay, sidebarBtnJava, sidebarBtnVbs, sidebarBtnCs, sidebarBtnJs })
                button.Enabled = haveEditor;
            btnClose.Visible = haveEditor;
        }

        private void ShowStatusBarFileType()
        {
            if (ActiveEditor == null)
                return;
            string ext = ActiveEditor.FileName != null
                ? Path.GetExtension(ActiveEditor.FileName)
                : ActiveEditor.Document.HighlightingStrategy.Extensions.FirstOrDefault();
            string fileType = FileTypes.GetFileTypeDescription(ext ?? string.Empty);
            statusStripLabelFileType.Text = "   " + (fileType.Length > 0 ? fileType : "Normal Text File") + "   ";
        }

        private void ShowFileLines()
        {
            if (ActiveEditor == null)
                return;
            statusStripLabelFileLines.Text = string.Format("   length: {0}   lines: {1}   ", ActiveEditor.Document.TextLength, ActiveEditor.Document.TotalNumberOfLines);
        }

        private void Caret_PositionChanged(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;
            var caret = ActiveEditor.ActiveTextAreaControl.Caret;
            statusStripLabelLnCol.Text = string.Format("   Ln: {0}   Col: {1}   ", caret.Line + 1, caret.Column + 1);
            ShowFileLines();
        }

        private void Caret_CaretModeChanged(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;
            statusStripLabelOvrIns.Text = ActiveEditor.ActiveTextAreaControl.Caret.CaretMode == CaretMode.InsertMode ? "   INS   " : "   OVR   ";
        }

        private void SelectionManager_SelectionChanged(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;
            var selection = ActiveEditor.ActiveTextAreaControl.SelectionManager;
            statusStripLabelSel.Text = string.Format("   Sel: {0}   ", selection.HasSomethingSelected ? selection.SelectedText.Length : 0);
        }

        /// <summary>Makes each tab wide enough for its title and the close glyph drawn at its right.</summary>
        private void ResizeTabs()
        {
            fileTabs.Padding = new Point(XOffset / 2 + _padding, _padding);
            fileTabs.Invalidate();
        }

        private Rectangle CloseGlyphRect(int index)
        {
            Rectangle tab = fileTabs.GetTabRect(index);
            return new Rectangle(tab.Right - XOffset, tab.Top, XOffset, tab.Height);
        }

        private void FileTabs_DrawItem(object sender, DrawItemEventArgs e)
        {
            TabPage page = fileTabs.TabPages[e.Index];
            Rectangle tab = fileTabs.GetTabRect(e.Index);
            bool selected = e.Index == fileTabs.SelectedIndex;
            using (var back = new SolidBrush(selected ? SystemColors.Window : SystemColors.Control))
                e.Graphics.FillRectangle(back, tab);
            TextRenderer.DrawText(e.Graphics, page.Text, fileTabs.Font, new Rectangle(tab.X + _padding, tab.Y, tab.Width - XOffset - _padding, tab.Height),
                SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
            TextRenderer.DrawText(e.Graphics, _close, fileTabs.Font, CloseGlyphRect(e.Index), Color.Gray, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
        }

        private void FileTabs_MouseDown(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < fileTabs.TabCount; i++)
            {
                if (CloseGlyphRect(i).Contains(e.Location) && e.Button == MouseButtons.Left)
                {
                    fileTabs.SelectedIndex = i;
                    CloseActiveEditor(sender, e);
                    return;
                }
            }
        }

        private void MiPlaylist_Click(object sender, EventArgs e)
        {
            MacrosPlaylistGenerator.Show(this);
        }

        #endregion
    }
}

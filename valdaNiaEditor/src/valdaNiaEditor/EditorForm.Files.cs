/*
 * Manages the editor's file tabs: opening files from the menu, the recent-file list or another
 * caller through OpenSync, then loading, saving and closing them. Each tab also gets tooltips for
 * password and image words when it uses iim highlighting. Every loaded or saved file gets a
 * file-system watcher stored in _allGuards under its path. The watcher is removed before a load
 * and paused during a save, so the editor's own writes don't raise reload prompts. Watcher events
 * ask the user whether to reload, keep or close a file that changed, was deleted or was renamed.
 * Edit, bookmark and export menu items act on ActiveEditor through DoEditAction or CodeExporter.
 */
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Actions;
using ICSharpCode.TextEditor.Document;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace valdaNiaEditor
{
    public partial class EditorForm : Form
    {
        #region Drawing

        /// <summary>
        /// Parses the first four comma-separated integers and passes them, in that order, to
        /// Color.FromArgb. Fewer than four parts throws an index exception, extra parts are
        /// ignored, and a non-numeric part throws FormatException. Int32.Parse accepts surrounding
        /// spaces, so "10, 20, 30, 40" parses. A value outside 0–255 makes FromArgb throw.
        /// </summary>
        private System.Drawing.Color ConvertXMLColorToInt(string xmlColor)
        {
            var numbers = xmlColor.Split(',').ToList();

            int r = Int32.Parse(numbers[0]);
            int g = Int32.Parse(numbers[1]);
            int b = Int32.Parse(numbers[2]);
            int a = Int32.Parse(numbers[3]);

            return Color.FromArgb(r, g, b, a);
        }

        #endregion Drawing

        #region EVENTS

        /// <summary>
        /// Tooltips
        /// </summary>
        private void TextArea_TooltipRequested(object sender, ToolTipRequestEventArgs e)
        {
            // The tooltip object is found through TextArea.Tag, where AddNewTextEditor stores it
            // for iim editors. Areas without one get no tooltip.
            if (!(sender is TextArea area && area.Tag is CustomizedToolTip tooltip))
                return;
            if (!e.InDocument)
                return;
            // The previous tooltip text and image are cleared before any early return below, so
            // hovering over an empty spot hides the old tooltip.
            tooltip.Image = null;
            tooltip.RemoveAll();

            if (e.LogicalPosition.Line < 0 || e.LogicalPosition.Line >= area.Document.TotalNumberOfLines)
                return;

            LineSegment line = area.Document.GetLineSegment(e.LogicalPosition.Line);
            if (line.Words == null)
                return;
            TextWord word = line.GetWord(e.LogicalPosition.Column);
            if (word == null)
                return;

            // The password tooltip is shown in any of three cases. First, the word is CONTENT on a
            // line whose joined words match the password input pattern. Second, the word is
            // PASSWORD and the line holds all three of these words; Except leaves nothing only
            // when ONLOGIN, USER and PASSWORD all appear. Third, the word is !ENCRYPTION or a
            // value Encryptor.IsEncrypted accepts.
            var uniqueArgs = new string[] { "ONLOGIN", "USER", "PASSWORD" };

            // A deferred query of the line's words in upper case; it is enumerated again for the
            // join and for the Except test.
            var allWords = line.Words.Select(piece => new { piece, sub = piece.Word.ToUpperInvariant() }).Select(c => c.sub);
            var t = new Regex(@"TYPE\s=\sINPUT\s:\sPASSWORD", RegexOptions.IgnoreCase);
            // The words are joined with single spaces. The pattern allows exactly one whitespace
            // character between TYPE, =, INPUT, : and PASSWORD, so it matches when those tokens
            // join in that order.
            var line1 = string.Join(" ", allWords.ToArray()).ToUpperInvariant();
            if (
                t.IsMatch(line1) &&
                word.Word.ToUpperInvariant() == "CONTENT"
                ||
                !uniqueArgs.Except(allWords).Any() && word.Word.ToUpperInvariant() == "PASSWORD"
                ||
                word.Word.ToUpperInvariant() == "!ENCRYPTION" || Encryptor.IsEncrypted(word.Word))
            {
                SetPasswordTooltip(area, tooltip);
            }
            else
            {
                // Any other word is checked against _pictureRegex. The matched text and the word's
                // index are passed on, so the picture lookup can step back to earlier words.
                var pictureWordMatch = _pictureRegex.Match(word.Word);
                if (pictureWordMatch.Success)
                {
                    SetPictureTooltip(area, tooltip, pictureWordMatch.Value, line, line.Words.IndexOf(word));
                }
            }
        }

        private void SetPasswordTooltip(TextArea area, CustomizedToolTip tooltip)
        {
            // A balloon that sizes itself to the text, unlike the fixed-size, non-balloon image
            // preview.
            tooltip.AutoSize = true;
            tooltip.IsBalloon = true;
            tooltip.SetToolTip(area, "Encrypt or change encrypted passwords using the Password Tool in the Insert Menu.");
        }

        /// <summary>
        /// Shows a preview of the image file referenced on the line
        /// </summary>
        private void SetPictureTooltip(TextArea area, CustomizedToolTip tooltip, string filename, LineSegment line, int idx)
        {
            // Any failure, including a missing file, an unreadable image or a null datasource
            // folder making Path.Combine throw, leaves failed set. The finally block then disposes
            // any loaded image and clears the tooltip, so a half-built preview is never shown.
            tooltip.AutoSize = false;
            tooltip.IsBalloon = false;
            bool failed = true;
            try
            {
                // A quoted word loses its leading quote and has escaped \" turned back into ". For
                // example, "pic.png becomes pic.png.
                if (filename.StartsWith("\""))
                    filename = filename.Substring(1).Replace("\\\"", "\"");

                // If the name is not found under _datasourceFolder, earlier words on the line are
                // tried one at a time, with <SP> turned back into spaces. Each candidate replaces
                // the name; it is not appended to it. Running past the first word returns, and the
                // finally block still clears the tooltip.
                while (!File.Exists(Path.Combine(_datasourceFolder, filename)))
                {
                    idx--;
                    if (idx < 0)
                        return;
                    filename = line.Words[idx].Word.Replace("<SP>", " ");
                }
                filename = Path.Combine(_datasourceFolder, filename);

                // Image.FromFile keeps the file open until the image is disposed.
                tooltip.SetToolTip(ActiveEditor.ActiveTextAreaControl.TextArea, Path.GetFileName(filename));
                tooltip.Image = Image.FromFile(filename);

                // Each side is clamped to 100–300 pixels. A 50×800 image gives width 100 and
                // height 300; a 200×150 image keeps its size.
                int height = tooltip.Image.Height < 100 ? 100 : tooltip.Image.Height;
                int width = tooltip.Image.Width < 100 ? 100 : tooltip.Image.Width;
                height = height > 300 ? 300 : height;
                width = width > 300 ? 300 : width;
                tooltip.Size = new Size(width, height);
                failed = false;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (failed)
                {
                    if (tooltip.Image != null)
                    {
                        tooltip.Image.Dispose();
                        tooltip.Image = null;
                    }
                    tooltip.RemoveAll();
                }
            }
        }

        private void SetWindowTitle()
        {
            this.Text = string.Format("valdaNia Editor   {0}", ActiveEditor.FileName);
        }

        /// <summary>
        /// Safe to call from another thread. The work is queued on the form's thread with
        /// BeginInvoke, so this returns before any file is opened. A disposed or disposing form
        /// ignores the call.
        /// </summary>
        internal void OpenSync(string callingBrowser, IEnumerable<string> files, string datasource, int line = 0)
        {
            if (this.Disposing || this.IsDisposed)
                return;

            MethodInvoker invoker = new MethodInvoker(() =>
            {
                // A null or empty datasource keeps the current folder for image tooltips.
                if (!string.IsNullOrEmpty(datasource))
                    _datasourceFolder = datasource;

                if (WindowState == FormWindowState.Minimized)
                    WindowState = FormWindowState.Normal;
                Activate();
                BringToFront();
                UpdateZOrder();
                Focus();
                // The line number is used only when exactly one file is passed. With several
                // files, none of them gets a line selected.
                if (files.Count() > 0)
                    if (files.Count() == 1 && line > 0)
                        OpenFiles(files, line);
                    else
                        OpenFiles(files);
            });

            BeginInvoke(invoker);
        }

        /// <summary>
        /// Opens files in editor
        /// </summary>
        private void OpenFiles(IEnumerable<string> fns, int line = 0)
        {
            // A single tab that is empty and unnamed counts as the untouched default tab. It is
            // removed so the opened file takes its place instead of sitting beside it.
            if (fileTabs.TabPages.Count == 1 && ActiveEditor.Document.TextLength == 0 &&
                string.IsNullOrEmpty(ActiveEditor.FileName))
            {
                //remove default 'New file'
                RemoveTextEditor(ActiveEditor);
            }

            foreach (string fn in fns)
            {
                // Paths are compared in full form, so relative and absolute spellings of the same
                // file find the same editor.
                string fullFn = Path.GetFullPath(fn);
                bool addNewTab = true;
                //Lookup file in open editors
                foreach (var editor in AllEditors)
                {
                    if (editor.FileName != null && Path.GetFullPath(editor.FileName) == fullFn)
                    {
                        //File found in editors, open in existing editor or new editor?
                        if (IsModified(editor))
                        {
                            // Reloading would discard unsaved edits. Yes reloads into the existing
                            // tab, No leaves addNewTab set so a second tab opens with the disk
                            // copy, and Cancel or closing the dialog opens nothing for this file.
                            switch (DialogBox.Show(String.Format("File {0} is already open. Do you want to reload it?\n" +
                                                               "Choose Yes to reload, No to open in a new tab or Cancel to cancel opening.", fn),
                                                 MsgBoxCaption, MessageBoxButtons.YesNoCancel,
                                                 MessageBoxIcon.Asterisk))
                            {
                                case DialogResult.No:
                                    break;

                                case DialogResult.Yes:
                                    LoadFileInEditor(editor, fn);
                                    addNewTab = false;
                                    break;

                                default:
                                    addNewTab = false;
                                    break;
                            }
                        }
                        else
                        {
                            LoadFileInEditor(editor, fn);
                            addNewTab = false;
                        }

                        // Runs even after Cancel, so the existing tab still gets the requested
                        // line and becomes active.
                        SelectLine(editor, line);

                        ActiveEditor = editor;
                        break;
                    }
                }

                if (addNewTab)
                {
                    // Tab titles are shortened to 18 characters by ShortenString. The full path is
                    // put in the tab's tooltip by LoadFileInEditor.
                    var shortTitle = ShortenString(Path.GetFileName(fn), 18);
                    // Only a lowercase ".iim" extension gets iim highlighting and the password and
                    // image tooltips. The comparison is case-sensitive.
                    var editor = AddNewTextEditor(shortTitle, Path.GetExtension(fn) == ".iim");
                    LoadFileInEditor(editor, fn);
                    SelectLine(editor, line);
                    ActiveEditor = editor;
                    btnClose.Visible = ActiveEditor != null;
                }
            }
        }


        /// <summary>
        /// Loads a file in the given editor and performs some other tasks
        /// </summary>
        private void LoadFileInEditor(TextEditorControl editor, string filename)
        {
            try
            {
                // The old watcher is dropped first. SetFileWatcher adds a fresh entry under the
                // same name, and without removal there would be two entries for one key. Dropping
                // it also stops the load from raising watcher prompts.
                RemoveFileWatcher(filename);
                editor.LoadFile(filename);
                UpdateSettings();
                // LoadFile raises DocumentChanged, which marks the tab modified through the
                // handler added in AddNewTextEditor. Clearing the flag must come after the load.
                SetModifiedFlag(editor, false);
                SetHighlightingStrategy(editor, Path.GetExtension(filename));
                SetFileWatcher(editor, filename);
                _mruStripMenu.AddFile(filename);

                var tabPage = editor.Parent as TabPage;
                if (tabPage != null)
                    tabPage.ToolTipText = filename;

                UpdateEnabledButtons();
            }
            catch (IOException e)
            {
                DialogBox.Show(string.Format("Exception {0} occurred: {1}", e.GetType().Name, e.Message), MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                RemoveFileWatcher(filename);
                RemoveTextEditor(editor);
                if (AllEditors.Count() == 0)
                {
                    AddNewTextEditor("New file", true);
                }

            }
            // Runs after success and after failure, so the title and status bar match whichever
            // editor is now active.
            SetWindowTitle();

            //update HUD
            ShowStatusBarFileType();
            ShowFileLines();
        }


        /// <summary>
        /// Called with an entry from the recent-file list. A missing file, or any exception while
        /// opening, removes the entry from the list instead of showing an error. On success, the
        /// entry's number is passed to SetFirstFile.
        /// </summary>
        protected virtual void OnMruFile(int number, String fileName)
        {
            try
            {
                FileInfo f = new FileInfo(fileName);
                if (!f.Exists)
                    throw new FileNotFoundException();
                OpenFiles(new string[] { fileName });

                _mruStripMenu.SetFirstFile(number);
            }
            catch (Exception)
            {
                _mruStripMenu.RemoveFile(fileName);
            }
        }

        private void SelectLine(TextEditorControl editor, int line)
        {
            if (line > 0)
            {
                //Open with line selected
                editor.ActiveTextAreaControl.SelectionManager.SetSelection(
                    new TextLocation(0, line - 1),
                    new TextLocation(0, line));
                // Raised by hand so listeners such as the status bar see the selection made in
                // code.
                editor.ActiveTextAreaControl.SelectionManager.FireSelectionChanged();
                editor.ActiveTextAreaControl.Caret.Position = new TextLocation(0, line - 1);
            }
        }

        /// <summary>
        /// Disabling events stops the watcher before its entry is dropped. A null or empty name, as
        /// for an unsaved tab, has no entry.
        /// </summary>
        private void RemoveFileWatcher(string filename)
        {
            if (String.IsNullOrEmpty(filename))
                return;

            EditorFileWatcher guard = null;
            if (_allGuards.TryGetValue(filename, out guard))
            {
                guard.FSWatcher.EnableRaisingEvents = false;
                _allGuards.Remove(filename);
            }
        }

        /// <summary>
        /// Subscribes both Changed and Deleted to FileChanged; Renamed goes to FileRenamed. The
        /// guard keeps the editor, so the handlers know which tab to reload or close.
        /// </summary>
        private void SetFileWatcher(TextEditorControl editor, string filename)
        {
            if (string.IsNullOrEmpty(filename) || editor == null)
                return;

            var guard = new EditorFileWatcher(filename, editor);
            guard.FSWatcher.EnableRaisingEvents = true;
            guard.FSWatcher.Changed += FileChanged;
            guard.FSWatcher.Deleted += FileChanged;
            guard.FSWatcher.Renamed += FileRenamed;

            _allGuards.Add(filename, guard);
        }

        private void FileRenamed(object sender, RenamedEventArgs e)
        {
            // Looked up by the old full path that the watcher reports. An entry is found only when
            // its key is that same path string.
            var filename = e.OldFullPath;
            EditorFileWatcher guard = null;
            if (!_allGuards.TryGetValue(filename, out guard))
            {
                return;
            }

            // While the question for this file is still open, further rename events are ignored so
            // dialogs don't stack.
            if (guard.IsWaitingOnRenamed)
            {
                return;
            }

            lock (guard.watcherLock)
            {
                // The stored time is refreshed under the lock. FileChanged compares against it, so
                // a later Changed event with the same timestamp raises no prompt.
                DateTime lastWriteTime = File.GetLastWriteTime(filename);
                guard.LastRead = lastWriteTime;

                if (e.ChangeType != WatcherChangeTypes.Renamed)
                    return;
                guard.IsWaitingOnRenamed = true;

                var result = DialogBox.Show(this, string.Format("File {0} no longer exists. Do you want to leave it in the editor?", filename),
                    MsgBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                guard.IsWaitingOnRenamed = false;

                // No closes the tab and drops its watcher. Yes keeps the text and marks it
                // modified, so closing the tab will ask to save it again.
                if (result == DialogResult.No)
                {
                    RemoveFileWatcher(filename);
                    RemoveTextEditor(guard.Editor);
                }
                else SetModifiedFlag(guard.Editor, true);
            }
        }

        private void FileChanged(object sender, FileSystemEventArgs e)
        {
            var filename = e.FullPath;
            EditorFileWatcher guard = null;
            // Lookup uses the full path from the event; files not opened through SetFileWatcher
            // are ignored.
            if (!_allGuards.TryGetValue(filename, out guard))
            {
                return;
            }

            // Checked before the lock: events that arrive while this file's dialog is open return
            // at once instead of waiting and prompting again.
            if (guard.IsWaitingOnChanged)
            {
                return;
            }

            lock (guard.watcherLock)
            {
                if (e.ChangeType == WatcherChangeTypes.Changed)
                {
                    DateTime lastWriteTime = File.GetLastWriteTime(filename);
                    // One save often raises several Changed events. Only a write time different
                    // from the last one recorded prompts, so a burst of events asks once.
                    if (lastWriteTime == guard.LastRead)
                    {
                        return;
                    }

                    guard.LastRead = lastWriteTime;
                    guard.IsWaitingOnChanged = true;

                    DialogResult result = DialogBox.Show(this, string.Format("File {0} has been changed outside the editor. Do you want to reload it?", filename),
                        MsgBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    guard.IsWaitingOnChanged = false;

                    if (result == DialogResult.Yes)
                    {
                        // The watcher is dropped first because LoadFileInEditor installs a new one
                        // under the same name.
                        RemoveFileWatcher(filename);
                        LoadFileInEditor(guard.Editor, filename);
                    }

                }
                if (e.ChangeType == WatcherChangeTypes.Deleted)
                {
                    // Deletion asks the same keep-or-close question as a rename and sets the same
                    // flag, so Changed events are ignored while it is open.
                    guard.IsWaitingOnChanged = true;

                    DialogResult result = DialogBox.Show(this, string.Format("File {0} no longer exists. Do you want to leave it in the editor?", filename),
                        MsgBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    guard.IsWaitingOnChanged = false;

                    if (result == DialogResult.No)
                    {
                        RemoveFileWatcher(filename);
                        RemoveTextEditor(guard.Editor);
                    }
                    else SetModifiedFlag(guard.Editor, true);
                }
            }
        }


        private void CloseActiveEditor(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;
            // The code properties are keyed by tab text without the trailing '*' that marks
            // unsaved changes; they are dropped only once the tab really closes.
            string tabTitle = ActiveEditor.Parent.Text.TrimEnd('*');
            // Cancel, or a Yes whose save fails or is cancelled in Save As, leaves the tab open.
            // No closes it without saving.
            if (IsModified(ActiveEditor))
            {
                var result = DialogBox.Show(String.Format("Save changes to {0}?",
                    ActiveEditor.FileName ?? "new file"), MsgBoxCaption,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Cancel)
                    return;
                if (result == DialogResult.Yes)
                {
                    if (!DoSave(ActiveEditor))
                        return;
                }
            }

            // The watcher is dropped before the tab so no reload prompt can target a removed
            // editor.
            _tabFileCodeProperties.Remove(tabTitle);
            RemoveFileWatcher(ActiveEditor.FileName);
            RemoveTextEditor(ActiveEditor);
            // If no editor is active once the tab is gone, the last tab was closed and the whole
            // form closes.
            if (ActiveEditor == null)
                Close();
        }

        #region Creating new editor tabs

        /// <summary>
        /// Creates a new text editor and tab, making all necessary links
        /// </summary>
        private TextEditorControl AddNewTextEditor(string title, bool iimSyntax)
        {
            TabPage tabPage = new TabPage(title);
            TextEditorControl editor = new TextEditorControl();
            // Only iim editors get the tooltip handler. The tooltip goes into TextArea.Tag, where
            // TextArea_TooltipRequested expects it.
            if (iimSyntax)
            {
                SetHighlightingStrategy(editor, "iim");

                #region Setup custom tooltips
                var tooltip = new CustomizedToolTip();
                tooltip.AutomaticDelay = 150;
                editor.ActiveTextAreaControl.TextArea.Tag = tooltip;
                editor.ActiveTextAreaControl.TextArea.ToolTipRequest += TextArea_TooltipRequested;
                #endregion
            }

            // The vertical scrollbar is shown only when its range is larger than its height. The
            // check runs again on resize, scroll and each committed document update.
            VScrollBar vscrollbar = editor.ActiveTextAreaControl.VScrollBar;
            vscrollbar.Visible = vscrollbar.Height < vscrollbar.Maximum;

            editor.Dock = DockStyle.Fill;
            editor.IsReadOnly = false;
            EventHandler scrollresize = (sender, e) =>
            {
                vscrollbar.Visible = vscrollbar.Height < vscrollbar.Maximum;
            };
            vscrollbar.SizeChanged += scrollresize;
            vscrollbar.ValueChanged += scrollresize;
            editor.Document.UpdateCommited += scrollresize;
            // Every document change marks the tab modified, including the text put in by LoadFile.
            // Callers that load or save clear the flag afterwards.
            editor.Document.DocumentChanged += (sender, e) => SetModifiedFlag(editor, true);
            editor.ActiveTextAreaControl.Caret.PositionChanged += Caret_PositionChanged;
            editor.ActiveTextAreaControl.Caret.CaretModeChanged += Caret_CaretModeChanged;
            editor.ActiveTextAreaControl.SelectionManager.SelectionChanged += SelectionManager_SelectionChanged;

            // Focus is passed to the editor after the Enter event ends, using BeginInvoke, and
            // only while _canInvoke allows it. Controls[0] is the editor because it is the only
            // control added to the page.
            tabPage.Enter += (object sender, EventArgs e) =>
            {
                var tab = (TabPage)sender;
                if (_canInvoke)
                    tab.BeginInvoke(new Action<TabPage>((p) =>
                    {
                        p.Controls[0].Focus();
                    }), tab);
            };
            editor.Padding = new Padding(5);
            tabPage.Controls.Add(editor);
            fileTabs.Controls.Add(tabPage);
            ResizeTabs();
            // The first editor's properties object becomes the shared settings. Later editors get
            // that same instance, so a settings change applies to every tab.
            if (_editorSettings == null)
            {
                _editorSettings = editor.TextEditorProperties;
                UpdateSettings();
            }
            else
            {
                editor.TextEditorProperties = _editorSettings;
            }

            UpdateEnabledButtons();
            Paint_EditorBackColor(editor);
            return editor;
        }

        /// <summary>
        /// Removes a text editor and its tab, breaking all links
        /// </summary>
        private void RemoveTextEditor(TextEditorControl editor)
        {
            // Only the handlers that point at form methods are removed; the tab is then removed
            // from its parent tab control.
            editor.ActiveTextAreaControl.Caret.PositionChanged -= Caret_PositionChanged;
            editor.ActiveTextAreaControl.Caret.CaretModeChanged -= Caret_CaretModeChanged;
            editor.ActiveTextAreaControl.SelectionManager.SelectionChanged -= SelectionManager_SelectionChanged;

            try
            {
                // Any exception is ignored, for example when the editor has no parent because it
                // was already detached.
                editor.Parent.Parent.Controls.Remove(editor.Parent);
            }
            catch (Exception)
            {
            }
        }

        #endregion Creating new editor tabs

        #region File saving

        /// <summary>
        /// Performs Save command
        /// </summary>
        private bool DoSave(TextEditorControl editor)
        {
            // An unnamed tab goes to Save As. The result tells CloseActiveEditor whether closing
            // may go on.
            if (String.IsNullOrEmpty(editor.FileName))
                return DoSaveAs(editor);

            try
            {
                EditorFileWatcher value;
                // A watcher that exists is paused during the write so this save doesn't prompt for
                // a reload. A file with no watcher gets one after the save.
                bool hadFileWatcher = _allGuards.TryGetValue(editor.FileName, out value);
                if (hadFileWatcher)
                    value.FSWatcher.EnableRaisingEvents = false;

                editor.SaveFile(editor.FileName);

                SetModifiedFlag(editor, false);
                if (hadFileWatcher)
                    value.FSWatcher.EnableRaisingEvents = true;
                else
                    SetFileWatcher(editor, editor.FileName);

                return true;
            }
            catch (Exception ex)
            {
                DialogBox.Show(string.Format("Exception {0} occurred: {1}", ex.GetType().Name, ex.Message), MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }

        /// <summary>
        /// Performs Save As command
        /// </summary>
        private bool DoSaveAs(TextEditorControl editor)
        {
            // The dialog preselects the filter for the file's extension. Without a name, it uses
            // the first extension of the highlighting strategy.
            saveFileDialog.FileName = editor.FileName;
            string currentExtension = null;
            if (editor.FileName != null)
                currentExtension = Path.GetExtension(editor.FileName);
            else
            {
                string[] extensions = editor?.Document?.HighlightingStrategy?.Extensions;
                if (extensions != null && extensions.Length > 0)
                    currentExtension = extensions[0];
            }

            if (currentExtension != null)
            {
                currentExtension = "*" + currentExtension;
                // Filter strings alternate description and pattern, so patterns sit at odd
                // indices. FilterIndex is 1-based. With "Text|*.txt|Macro|*.iim" and ".iim", the
                // match is at i = 3, giving index 3/2+1 = 2. Only an exact pattern match counts;
                // with none, the index stays as it was.
                string[] filters = saveFileDialog.Filter.Split('|');
                for (int i = 1; i < filters.Length; i += 2)
                {
                    if (filters[i] == currentExtension)
                    {
                        saveFileDialog.FilterIndex = (i / 2) + 1;
                        break;
                    }
                }
            }
            else
                saveFileDialog.FilterIndex = 1;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The watcher of the old name is dropped and one for the new name is added
                    // after the write.
                    RemoveFileWatcher(editor.FileName);
                    editor.SaveFile(saveFileDialog.FileName);

                    SetFileWatcher(editor, saveFileDialog.FileName);

                    // The tab title comes from editor.FileName after SaveFile, and the full name
                    // is not shortened as in OpenFiles.
                    editor.Parent.Text = Path.GetFileName(editor.FileName);

                    SetModifiedFlag(editor, false);

                    string ext = Path.GetExtension(saveFileDialog.FileName);
                    if (currentExtension != ext)
                        SetHighlightingStrategy(editor, ext);

                    SetWindowTitle();

                    //update HUD
                    ShowStatusBarFileType();
                    ShowFileLines();

                    return true;
                }
                catch (Exception ex)
                {
                    DialogBox.Show(string.Format("Exception {0} occurred: {1}", ex.GetType().Name, ex.Message), MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Cancelling the dialog or a failed write returns false.
            return false;
        }

        #endregion End file saving

        #region Menu File
        private void MiFileNew_Click(object sender, EventArgs e)
        {
            AddNewTextEditor("New file", true);
        }

        private void MiFileOpen_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Opens every selected file through the same duplicate and reload checks as other
                // opens.
                OpenFiles(openFileDialog.FileNames);
            }
        }


        private void MiFileSave_Click(object sender, EventArgs e)
        {
            var editor = ActiveEditor;
            if (editor != null)
            {
                DoSave(editor);
            }
        }

        private void MiFileSaveAs_Click(object sender, EventArgs e)
        {
            var editor = ActiveEditor;
            if (editor != null)
            {
                DoSaveAs(editor);
            }
        }

        private void MiFileExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Export_Opening(object sender, EventArgs e)
        {
            bool enabled = false;
            if (ActiveEditor != null && ActiveEditor.ActiveTextAreaControl != null)
                enabled = !string.IsNullOrEmpty(ActiveEditor.ActiveTextAreaControl.Document.TextContent);

            // Reads ActiveEditor's highlighting strategy directly, after the null checks above
            // have been used only to compute the text test.
            string templateName = ActiveEditor.Document.HighlightingStrategy.Name;
            // Export items are enabled only for non-empty text highlighted with a strategy whose
            // name contains "valdaNia".
            enabled = enabled && templateName.Contains("valdaNia");

            var item = (sender as ToolStripMenuItem);
            // The foreach casts each drop-down item to ToolStripMenuItem, so every item in this
            // menu must be one.
            foreach (ToolStripMenuItem subItem in item.DropDownItems)
            {
                subItem.Enabled = enabled;
            }
        }

        /// <summary>
        /// Execute the edit action on active editor
        /// </summary>
        private void DoEditAction(TextEditorControl editor, ICSharpCode.TextEditor.Actions.IEditAction action)
        {
            // Does nothing when there is no editor or no action. BeginUpdate batches the repaint
            // until EndUpdate in the finally block, which runs even when the action throws.
            if (editor != null && action != null)
            {
                TextArea textArea = editor.ActiveTextAreaControl.TextArea;
                editor.BeginUpdate();

                try
                {
                    // The action runs under a lock on the document.
                    lock (editor.Document)
                    {
                        action.Execute(textArea);
                        // After the action, a leftover selection is cleared only when the text
                        // area auto-clears selections and the document is in normal selection
                        // mode.
                        if (textArea.SelectionManager.HasSomethingSelected && textArea.AutoClearSelection &&
                            textArea.Document.TextEditorProperties.DocumentSelectionMode == DocumentSelectionMode.Normal)
                        {
                            textArea.SelectionManager.ClearSelection();
                        }
                    }
                }
                finally
                {
                    editor.EndUpdate();
                    textArea.Caret.UpdateCaretPosition();
                }
            }
        }

        private void ExportSIToClipboard(object sender, EventArgs e)
        {
            if (ActiveEditor == null || ActiveEditor.ActiveTextAreaControl == null) return;
            // The menu item's Tag holds the replacements string passed to the exporter.
            var replacements = (sender as ToolStripMenuItem).Tag as string;
            {
                var result = CodeExporter.ExportToSI(ActiveEditor.ActiveTextAreaControl, replacements);
                // Clipboard.SetText throws on a null or empty string, so an empty export result
                // raises an exception here.
                Clipboard.SetText(result);
            }
        }

        private void ExportWDToClipboard(object sender, EventArgs e)
        {
            if (ActiveEditor == null || ActiveEditor.ActiveTextAreaControl == null) return;
            var replacements = (sender as ToolStripMenuItem).Tag as string;
            {
                var result = CodeExporter.ExportToWD(ActiveEditor.ActiveTextAreaControl, replacements, false);
                Clipboard.SetText(result);
            }
        }

        #endregion Menu File

        #region Menu Edit

        private void MiEditComment_Click(object sender, EventArgs e)
        {
            DoEditAction(ActiveEditor, new ToggleLineComment());
        }

        /// <summary>
        /// Cut and Copy run only when HaveSelection allows. Paste and Delete always run through
        /// DoEditAction.
        /// </summary>
        private void MiEditCut_Click(object sender, EventArgs e)
        {
            if (HaveSelection())
                DoEditAction(ActiveEditor, new Cut());
        }

        private void MiEditCopy_Click(object sender, EventArgs e)
        {
            if (HaveSelection())
                DoEditAction(ActiveEditor, new Copy());
        }

        private void MiEditPaste_Click(object sender, EventArgs e)
        {
            DoEditAction(ActiveEditor, new Paste());
        }

        private void MiEditDelete_Click(object sender, EventArgs e)
        {
            DoEditAction(ActiveEditor, new Delete());
        }

        private void MiEditFind_Click(object sender, EventArgs e)
        {
            var editor = ActiveEditor;
            if (editor == null)
                return;
            // The second argument of ShowFor differs between Find (false) and Replace (true).
            _findForm.ShowFor(editor, false);
        }

        private void MiEditReplace_Click(object sender, EventArgs e)
        {
            var editor = ActiveEditor;
            if (editor == null)
                return;
            _findForm.ShowFor(editor, true);
        }

        private void MiEditFindAgain_Click(object sender, EventArgs e)
        {
            // Repeats the search for _findForm.LookFor. The not-found message includes that text.
            _findForm.FindNext(true, false, string.Format("Search text «{0}» not found.", _findForm.LookFor));
        }

        private void MiEditFindAgainReverse_Click(object sender, EventArgs e)
        {
            // Same as Find Again except the second FindNext argument is true.
            _findForm.FindNext(true, true, string.Format("Search text «{0}» not found.", _findForm.LookFor));
        }
        #endregion Menu Edit

        #region Menu Bookmarks
        private void MiEditToggleBookmark_Click(object sender, EventArgs e)
        {
            var editor = ActiveEditor;
            if (editor != null)
            {
                DoEditAction(ActiveEditor, new ToggleBookmark());
                // The icon bar is shown only while at least one bookmark exists, so removing the
                // last bookmark hides it.
                editor.IsIconBarVisible = editor.Document.BookmarkManager.Marks.Count > 0;
            }
        }

        private void MiEditNextBookmark_Click(object sender, EventArgs e)
        {
            // The predicate accepts every bookmark, so any bookmark can be the next target.
            DoEditAction(ActiveEditor, new GotoNextBookmark(bookmark => true));
        }
        #endregion Menu Bookmarks
        #endregion EVENTS
    }
}

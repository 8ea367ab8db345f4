/*
 * Menu and status-bar handlers for editing, inserting script snippets, display options, encoding
 * and themes, and playing the script. Most handlers act on ActiveEditor and return early when it
 * is null. The snippet inserts share one pattern: build a single line, insert it at column 0 of
 * the caret line inside BeginUpdate/EndUpdate and a document lock, then select the part the user
 * is meant to overwrite. Option toggles change the active editor and then call UpdateSettings,
 * which re-syncs menu check marks, the encoding label and the theme flag; theme changes also go
 * through SetThemeForActiveTab to re-highlight and repaint. Playing copies a range of lines into a
 * script behind two SET lines and runs it through valdaNiaBrowser.Instance while the form is
 * minimized.
 */
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Actions;
using ICSharpCode.TextEditor.Document;
using valdaNiaEditor.Highlighting;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace valdaNiaEditor
{
    public partial class EditorForm : Form
    {
        #region Edit

        private void MiEditPrevBookmark_Click(object sender, EventArgs e)
        {
            // The predicate accepts every bookmark, so the caret moves to the nearest earlier
            // bookmark of any kind.
            DoEditAction(ActiveEditor, new GotoPrevBookmark(bookmark => true));
        }

        private void MiEditUndo_Click(object sender, EventArgs e)
        {
            // EnableUndo guards the call so the item does nothing when the undo stack is empty.
            if (ActiveEditor != null && ActiveEditor.EnableUndo)
                ActiveEditor.Undo();
        }

        private void MiEditRedo_Click(object sender, EventArgs e)
        {
            if (ActiveEditor != null && ActiveEditor.EnableRedo)
                ActiveEditor.Redo();
        }

        #endregion

        #region New editor tab

        private void InsertVariable_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            TextEditorControl editor = ActiveEditor;
            string msgFormat = "SET !{0} {1}\n";
            // The menu item's Tag names the variable and is also used, upper-cased, as the
            // variable name in the inserted line.
            string controlTag = (sender as ToolStripMenuItem).Tag as string;
            if (string.IsNullOrEmpty(controlTag))
                return;

            // Each known tag maps to a default value that ends up selected after insertion; an
            // unknown tag gives an empty value, so the line ends in a trailing space and the
            // selection is empty.
            string cmdVars = string.Empty;
            switch (controlTag)
            {
                case "errorignore":
                    cmdVars = "YES";
                    break;

                case "markobject":
                case "extract_test_popup":
                    cmdVars = "NO";
                    break;

                case "timeout_page":
                    cmdVars = "60";
                    break;

                case "timeout_step":
                    cmdVars = "6";
                    break;

                case "timeout_macro":
                    cmdVars = "600";
                    break;

                case "datasource":
                    cmdVars = "\"C:\\\\My Data\\\\mysource.csv\"";
                    break;

                case "loop":
                    cmdVars = "1";
                    break;

                case "file_profiler":
                    cmdVars = "\"Profiler.xml\"";
                    break;

                case "var1":
                    cmdVars = "EVAL(\"Math.floor(Math.random()*10 + 1);\")";
                    break;

                default:
                    cmdVars = string.Empty;
                    break;
            }

            TextAreaControl taControl = editor.ActiveTextAreaControl;
            // Example: tag "loop" gives "SET !LOOP 1\n", which is 12 characters long.
            string textToInsert = string.Format(msgFormat, controlTag.ToUpperInvariant(), cmdVars);
            // The snippet goes in at column 0 of the caret line, so that line's existing text
            // moves down one line.
            int selectLine = taControl.Caret.Line;
            int textLenth = textToInsert.Length;

            // BeginUpdate/EndUpdate batch the repaint, and the lock keeps the offset lookup and
            // the insert together on the same document state.
            editor.BeginUpdate();
            try
            {
                lock (editor.Document)
                {
                    // PositionToOffset turns (column 0, caret line) into an absolute offset, which
                    // is the position Document.Insert expects.
                    int offset = editor.Document.PositionToOffset(new ICSharpCode.TextEditor.TextLocation(0, selectLine));
                    editor.Document.Insert(offset, textToInsert);
                    editor.Document.CommitUpdate();
                    taControl.JumpTo(selectLine, textLenth);
                }
            }
            finally
            {
                // This runs in finally so the editor leaves update mode and the caret is re-synced
                // even when the insert throws.
                editor.EndUpdate();
                taControl.Caret.UpdateCaretPosition();
            }

            editor.Refresh();
            // The value sits just before the trailing newline. For "SET !LOOP 1\n" (length 12,
            // value length 1), the selection runs from column 10 to column 11 and covers exactly
            // "1".
            var selectstart = new ICSharpCode.TextEditor.TextLocation(textLenth - cmdVars.Length - 1, selectLine);
            var selectend = new ICSharpCode.TextEditor.TextLocation(textLenth - 1, selectLine);


            taControl.SelectionManager.SetSelection(selectstart, selectend);
            // Raising the event lets listeners of the selection manager see the new selection,
            // since SetSelection is called outside the update block.
            taControl.SelectionManager.FireSelectionChanged();
        }

        #endregion

        #region Insert command
        private void InsertCommand_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            TextEditorControl editor = ActiveEditor;
            string controlTag = (sender as ToolStripMenuItem).Tag as string;
            if (string.IsNullOrEmpty(controlTag))
                return;

            // msgFormat holds the command template with a {0} slot, and toSelect holds the
            // placeholder that fills the slot and is then selected.
            string msgFormat = string.Empty;
            string toSelect = string.Empty;

            switch (controlTag)
            {
                case "proxy":
                    msgFormat = "proxy address={0}\n";
                    toSelect = "<proxy_URL:port>";
                    break;

                case "prompt":
                    msgFormat = "prompt {0}\n";
                    toSelect = "<prompt_text> <variable_name>";
                    break;

                case "wait":
                    msgFormat = "wait seconds={0}\n";
                    toSelect = "<seconds>";
                    break;

                // Pause has no placeholder, so the line becomes "PAUSE \n" and the caret ends up
                // just before the newline.
                case "pause":
                    msgFormat = "pause {0}\n";
                    toSelect = string.Empty;
                    break;

                case "search":
                    msgFormat = "search source={0}\n";
                    toSelect = "<TXT:search_text>";
                    break;

                case "imagesearch":
                    msgFormat = "imagesearch pos=1 image={0} confidence=95\n";
                    toSelect = "<image_file>";
                    break;

                case "imageclick":
                    msgFormat = "imageclick pos=1 image={0} confidence=95\n";
                    toSelect = "<image_file>";
                    break;

                case "saveas":
                    msgFormat = "saveas type=png folder=* file={0}\n";
                    toSelect = "<file_name>";
                    break;

                // An unknown tag leaves the template empty, so an empty string is inserted.
                default:
                    msgFormat = string.Empty;
                    toSelect = string.Empty;
                    break;
            }

            TextAreaControl taControl = editor.ActiveTextAreaControl;
            // Only the template is upper-cased; the placeholder is formatted in afterwards, so it
            // keeps its lower case. "wait" gives "WAIT SECONDS=<seconds>\n".
            string textToInsert = string.Format(msgFormat.ToUpperInvariant(), toSelect);
            int selectLine = taControl.Caret.Line;
            // Without a placeholder the selection collapses to the last character position of the
            // line. For "PAUSE \n" (length 7), both ends are column 6.
            int selectstart = textToInsert.Length - 1;
            int selectend = textToInsert.Length - 1;
            if (!string.IsNullOrEmpty(toSelect))
            {
                // The placeholder starts after the command text. In "WAIT SECONDS=<seconds>\n" it
                // is found at 13 and the selection ends at 13 + 9 = 22.
                selectstart = textToInsert.IndexOf(toSelect);
                selectend = toSelect.Length + selectstart;
            }

            editor.BeginUpdate();
            try
            {
                lock (editor.Document)
                {
                    int offset = editor.Document.PositionToOffset(new ICSharpCode.TextEditor.TextLocation(0, selectLine));
                    editor.Document.Insert(offset, textToInsert);
                    editor.Document.CommitUpdate();
                    // The caret is placed at the end of the placeholder, which is also where the
                    // selection set below ends.
                    taControl.JumpTo(selectLine, selectend);
                }
            }
            finally
            {
                editor.EndUpdate();
                taControl.Caret.UpdateCaretPosition();
            }

            editor.Refresh();

            // The line index is the caret line captured before insertion, which now holds the
            // inserted command.
            var selects = new ICSharpCode.TextEditor.TextLocation(selectstart, selectLine);
            var selecte = new ICSharpCode.TextEditor.TextLocation(selectend, selectLine);
            taControl.SelectionManager.SetSelection(selects, selecte);
            taControl.SelectionManager.FireSelectionChanged();
        }



        /// <summary>
        /// Menu handler for both encrypting and decrypting. The Tag of the menu item must name an
        /// Encryptor.EncryptionDirection member, because Enum.Parse throws for any other text. The
        /// word under the selection start, or under the caret, is passed into PasswordToolForm as
        /// the initial input.
        /// </summary>
        private void MiInsertPassword_Click(object sender, EventArgs e)
        {
            IDocument doc = ActiveEditor.ActiveTextAreaControl.Document;
            ToolStripMenuItem clickControl = sender as ToolStripMenuItem;
            var direction = (Encryptor.EncryptionDirection)Enum.Parse(typeof(Encryptor.EncryptionDirection), clickControl.Tag as string);

            string textToDecrypt = string.Empty;
            if (doc != null && !string.IsNullOrEmpty(doc.TextContent))
            {
                // Only the first selection is used, and only its start position, to choose the
                // word.
                ISelection selection = ActiveEditor.ActiveTextAreaControl.SelectionManager.SelectionCollection.FirstOrDefault();
                int line = 0;
                int column = 0;

                if (selection == null)
                {
                    line = ActiveEditor.ActiveTextAreaControl.Caret.Position.Line;
                    column = ActiveEditor.ActiveTextAreaControl.Caret.Position.Column;
                }
                else
                {
                    line = selection.StartPosition.Line;
                    column = selection.StartPosition.Column;
                }

                try
                {
                    // GetWord returns the word segment that contains the column, and the
                    // surrounding double quotes are trimmed so a quoted value is passed without
                    // them.
                    textToDecrypt = doc.GetLineSegment(line).GetWord(column).Word;
                    textToDecrypt = textToDecrypt.Trim(new char[] { '"' });
                    string strLine = doc.GetText(doc.GetLineSegment(line));
                    // The word is located again by IndexOf in the line text so it can be
                    // highlighted. The first occurrence in the line is selected, which may not be
                    // the one under the caret.
                    var selectstart = new ICSharpCode.TextEditor.TextLocation(strLine.IndexOf(textToDecrypt), line);
                    var selectend = new ICSharpCode.TextEditor.TextLocation(textToDecrypt.Length + strLine.IndexOf(textToDecrypt), line);
                    ActiveEditor.ActiveTextAreaControl.SelectionManager.SetSelection(selectstart, selectend);
                    ActiveEditor.ActiveTextAreaControl.SelectionManager.FireSelectionChanged();
                }
                catch (Exception)
                {
                }
            }

            DialogResult dlgResult = DialogResult.None;

            using (PasswordToolForm frmPasswordTool = new PasswordToolForm())
            {
                // The dialog is pre-filled according to the menu direction, so the word is treated
                // as ciphertext when decrypting and as clear text when encrypting.
                if (direction == Encryptor.EncryptionDirection.Decryption)
                    frmPasswordTool.CipherText = textToDecrypt;
                else
                    frmPasswordTool.ClearText = textToDecrypt;

                dlgResult = frmPasswordTool.ShowDialog();
                // The output is chosen by the dialog's Direction when it closes, which can differ
                // from the direction the menu item started with.
                textToDecrypt = (frmPasswordTool.Direction == Encryptor.EncryptionDirection.Encryption) ? frmPasswordTool.CipherText : frmPasswordTool.ClearText;
            }

            // Text is inserted only when the dialog was confirmed and produced a non-empty result.
            if (dlgResult == DialogResult.OK && !string.IsNullOrEmpty(textToDecrypt))
            {
                Utils.InsertText(ActiveEditor.ActiveTextAreaControl.TextArea, textToDecrypt);
            }
        }
        #endregion

        #region Special symbols

        private void MiInsertSpace_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            var doc = ActiveEditor.ActiveTextAreaControl.Document;
            if (doc != null)
            {
                var text = "<SP>";
                Utils.InsertText(ActiveEditor.ActiveTextAreaControl.TextArea, text);
            }
        }
        #endregion Special symbols

        #region EditorSettings
        /// <summary>
        /// Copies the display flags from _editorSettings into the menu check marks, then derives
        /// the encoding items and the status label from the active editor. Finally it re-applies
        /// _editorTheme through the Check_* helpers, so the theme menu always shows exactly one
        /// checked item.
        /// </summary>
        private void UpdateSettings()
        {
            miOptionsShowSpaces.Checked = _editorSettings.ShowSpaces;
            miOptionsNewlines.Checked = _editorSettings.ShowEOLMarker;
            miOptionsShowVerticalRuler.Checked = _editorSettings.ShowVerticalRuler;
            miOptionsHighlightRow.Checked = _editorSettings.LineViewerStyle == LineViewerStyle.FullRow;
            miOptionsBracket.Checked = _editorSettings.BracketMatchingStyle == BracketMatchingStyle.After;
            miOptionsLineNumbers.Checked = _editorSettings.ShowLineNumbers;

            if (ActiveEditor != null)
            {
                // These are reference comparisons against the static encodings, so an equivalent
                // but distinct encoding instance leaves both items unchecked.
                miOptionsUtf8.Checked = ActiveEditor.Encoding == Encoding.UTF8;
                miOptionsAnsi.Checked = ActiveEditor.Encoding == Encoding.Default;

                // The status label's Tag records the current encoding as "ansi" or "utf8", and
                // SwitchStatusBarEncoding_MouseDown reads it to decide which way to toggle. For
                // any other encoding the Tag is left unchanged.
                if (ActiveEditor.Encoding.EncodingName == "Western European (Windows)")
                {
                    statusStripLabelEncoding.Text = "   ANSI   ";
                    statusStripLabelEncoding.Tag = "ansi";
                }
                else if (ActiveEditor.Encoding.EncodingName == "Unicode (UTF-8)")
                {
                    statusStripLabelEncoding.Text = "   UTF-8   ";
                    statusStripLabelEncoding.Tag = "utf8";
                }
                else
                    statusStripLabelEncoding.Text = "   " + ActiveEditor.Encoding.EncodingName + "   ";
            }


            try
            {
                // An unrecognized theme name falls back to "default", which also resets
                // _editorTheme to "default".
                switch (_editorTheme)
                {
                    case "default":
                        Check_DefaultTheme();
                        break;
                    case "dark":
                        Check_DarkTheme();
                        break;

                    case "custom":
                        Check_CustomTheme();
                        break;

                    default:
                        Check_DefaultTheme();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while applying the theme is reported in a dialog instead of
                // propagating out of the many handlers that call this method.
                DialogBox.Show(String.Format(
                               "Exception {0} occurred: {1}\nIf the themes mode file exists, make sure it does not contain any errors, e.g. invalid color value input. You can open the file via menu Settings/Themes/Customize for...", ex.GetType().Name, ex.Message),
                               MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


        }

        /// <summary>
        /// The Tag selects the target encoding, and any other Tag leaves the encoding unchanged.
        /// </summary>
        private void ChangeEncoding(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            string encodingTag = (sender as ToolStripMenuItem).Tag as string;
            Encoding originalEncoding = ActiveEditor.Encoding;
            switch (encodingTag)
            {
                case "utf8":
                    ActiveEditor.Encoding = Encoding.UTF8;
                    break;

                case "ansi":
                    ActiveEditor.Encoding = Encoding.Default;
                    break;
            }

            UpdateSettings();
            // The editor is flagged modified only when the encoding object actually changed, so
            // choosing the current encoding again does not mark the tab dirty.
            if (originalEncoding != ActiveEditor.Encoding)
                SetModifiedFlag(ActiveEditor, true);
        }

        /// <summary>
        /// Clicking the status label flips between the two encodings: a label tagged "ansi"
        /// switches to UTF-8 and one tagged "utf8" switches to ANSI. UpdateSettings then rewrites
        /// the label text and Tag, so the next click flips it back.
        /// </summary>
        private void SwitchStatusBarEncoding_MouseDown(object sender, MouseEventArgs e)
        {
            if (ActiveEditor == null)
                return;

            string encodingTag = (sender as ToolStripItem).Tag as string;

            switch (encodingTag)
            {
                case "ansi":

                    statusStripLabelEncoding.Text = "   UTF-8   ";
                    statusStripLabelEncoding.BackColor = Color.FromArgb(33, 156, 165);
                    ActiveEditor.Encoding = Encoding.UTF8;
                    break;

                case "utf8":
                    statusStripLabelEncoding.Text = "   ANSI   ";
                    statusStripLabelEncoding.BackColor = Color.FromArgb(33, 156, 165);
                    ActiveEditor.Encoding = Encoding.Default;
                    break;
            }

            UpdateSettings();
        }

        /// <summary>
        /// Check_* only records the choice in the menu and in _editorTheme. UpdateSettings re-syncs
        /// the menus, and SetThemeForActiveTab applies the theme to the current tab.
        /// </summary>
        private void ChangeThemes(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            string themeTag = (sender as ToolStripMenuItem).Tag as string;

            switch (themeTag)
            {
                case "default":
                    Check_DefaultTheme();
                    break;
                case "dark":
                    Check_DarkTheme();
                    break;
                case "custom":
                    Check_CustomTheme();
                    break;
            }

            UpdateSettings();
            SetThemeForActiveTab();
        }

        /// <summary>
        /// ActiveEditor.Tag stores the name of the theme last applied to this tab. Highlighting is
        /// rebuilt only when that name differs from _editorTheme, or when the custom theme is
        /// active and valdaNiaColorStyler reports changed custom colors. This avoids reloading the
        /// highlighting on every call.
        /// </summary>
        private void SetThemeForActiveTab()
        {
            // Path.GetExtension returns an empty string, not null, for a file name without an
            // extension; it returns null only when FileName itself is null.
            string explicitLanguage = Path.GetExtension(ActiveEditor.FileName);
            ExportFileCodeProperties tabProp = null;
            string tag = string.Empty;

            if (ActiveEditor.Tag != null)
                tag = ActiveEditor.Tag.ToString();

            if (tag != _editorTheme || (_editorTheme == "custom" && valdaNiaColorStyler.CustomMacroColorsChanged))
            {
                if (explicitLanguage != null)
                {
                    SetHighlightingStrategy(ActiveEditor, explicitLanguage);
                    ActiveEditor.Tag = _editorTheme;
                }
                else if (_tabFileCodeProperties.TryGetValue(tag, out tabProp))
                {
                    if (tabProp.Theme != _editorTheme)
                    {
                        SetHighlightingStrategy(ActiveEditor, tabProp.Language);
                        tabProp.Theme = _editorTheme;
                    }
                }
                else
                {
                    SetHighlightingStrategy(ActiveEditor, explicitLanguage);
                    ActiveEditor.Tag = _editorTheme;
                }

                // The back colour is repainted whenever highlighting may have changed, because the
                // dark theme needs a dark surface behind the text.
                Paint_EditorBackColor(ActiveEditor);
            }
        }

        /// <summary>
        /// The three Check_* methods act like a radio group. Each checks one theme item, clears the
        /// other two and records the theme name that UpdateSettings and SetThemeForActiveTab
        /// compare against.
        /// </summary>
        private void Check_DefaultTheme()
        {
            miOptionsDefault.Checked = true;
            miOptionsDark.Checked = false;
            miOptionsCustom.Checked = false;
            _editorTheme = "default";
        }

        private void Check_DarkTheme()
        {
            miOptionsDefault.Checked = false;
            miOptionsDark.Checked = true;
            miOptionsCustom.Checked = false;
            _editorTheme = "dark";
        }

        private void Check_CustomTheme()
        {
            miOptionsDefault.Checked = false;
            miOptionsDark.Checked = false;
            miOptionsCustom.Checked = true;
            _editorTheme = "custom";
        }

        /// <summary>
        /// Public so other code can paint a newly created editor. The control and its active text
        /// area are both painted, because the text area draws its own background. Every theme
        /// except "dark" uses the form's default background.
        /// </summary>
        public void Paint_EditorBackColor(TextEditorControl editor)
        {
            if (_editorTheme == "dark")
            {
                editor.BackColor = Color.FromArgb(65, 64, 66);
                editor.ActiveTextAreaControl.BackColor = Color.FromArgb(65, 64, 66);
            }
            else
            {
                editor.BackColor = DefaultBackColor;
                editor.ActiveTextAreaControl.BackColor = DefaultBackColor;
            }
        }

        private void CustomizeThemesMacros(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            // The styler is shown modeless with this form as owner, so the editor stays usable
            // while the styler is open.
            valdaNiaColorStyler.Show(this);
        }

        /// <summary>
        /// Opens the custom highlighting definition for the language named in the menu Tag from the
        /// per-user application data folder, and highlights it as .xshd. An unrecognized Tag leaves
        /// codeFileName empty, so fileName points at the folder itself.
        /// </summary>
        private void CustomizeThemes(object sender, EventArgs e)
        {
            ToolStripMenuItem clickControl = sender as ToolStripMenuItem;
            string appDataPath = Path.Combine(
                                               Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                               "Priveren\\valdaNia Highlight\\");
            object tag = clickControl.Tag;
            string fileName = "";
            string codeFileName = "";
            switch (tag as string)
            {


                case "vbs":
                    codeFileName = "VBNETCustom.xshd";
                    break;

                case "js":
                    codeFileName = "JavaScriptCustom.xshd";
                    break;

                case "cs":
                    codeFileName = "CSharpCustom.xshd";
                    break;

                case "java":
                    codeFileName = "JavaCustom.xshd";
                    break;

                case "xml":
                    codeFileName = "XMLCustom.xshd";
                    break;
            }
            fileName = Path.Combine(appDataPath, codeFileName);

            try
            {
                // When loading fails with an IOException, the error is shown, and the watcher and
                // the tab created for this file are removed so no empty tab is left behind.
                LoadFilePathInEditor(codeFileName, fileName);
                SetHighlightingStrategy(ActiveEditor, ".xshd");
            }
            catch (IOException ex)
            {
                DialogBox.Show(String.Format(
                                "Exception {0} occurred: {1}", ex.GetType().Name, ex.Message),
                                MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                RemoveFileWatcher(codeFileName);
                RemoveTextEditor(ActiveEditor);
            }
        }

        /// <summary>
        /// Reuses an already open tab whose full path matches fileFullPath exactly (case-sensitive
        /// string compare) and opens a new tab otherwise. A modified open tab prompts the user: Yes
        /// reloads it from disk and No opens a second tab. Cancel leaves tabExist true, so nothing
        /// is loaded and the active tab does not change.
        /// </summary>
        private void LoadFilePathInEditor(string fileName, string fileFullPath)
        {
            bool tabExist = false;
            foreach (TextEditorControl editor in AllEditors)
            {
                if (editor.FileName != null && Path.GetFullPath(editor.FileName) == fileFullPath)
                {
                    tabExist = true;
                    if (IsModified(editor))
                    {
                        DialogResult result = DialogBox.Show(String.Format(
                        "File {0} is already open. Do you want to reload it?\nChoose Yes to reload, No to open in a new tab or Cancel to cancel opening.",
                        fileName),
                        MsgBoxCaption,
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Information
                        );

                        switch (result)
                        {
                            case DialogResult.Yes:
                                ActiveEditor = editor;
                                ActiveEditor.LoadFile(fileFullPath);
                                // The tab caption shows the bare file name rather than the full
                                // path.
                                ActiveEditor.Parent.Text = fileName;
                                break;

                            case DialogResult.No:
                                tabExist = false;
                                break;
                        }
                    }
                    else
                    {
                        ActiveEditor = editor;
                    }
                    // Only the first matching tab is considered.
                    break;
                }
            }

            if (!tabExist)
            {
                ActiveEditor = AddNewTextEditor(fileName, false);
                ActiveEditor.LoadFile(fileFullPath);
                ActiveEditor.Parent.Text = fileName;
            }

            // The title and status-bar refreshes run on every path, including Cancel.
            SetWindowTitle();
            ShowStatusBarFileType();
            ShowFileLines();
        }
        #endregion

        #region Tab main control

        private void MiOptionsSplit_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            ActiveEditor.Split();
        }
        #endregion

        #region Main options

        private void MiOptionsShowSpaces_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            TextEditorControl editorControl = ActiveEditor;
            // ShowTabs is set from the ShowSpaces state rather than toggled on its own, so the two
            // always end up equal.
            TextEditorControl tECtrl = editorControl;
            bool showStateControl = !tECtrl.ShowSpaces;
            tECtrl.ShowSpaces = tECtrl.ShowTabs = showStateControl;
            UpdateSettings();
        }

        private void MiOptionsNewlines_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            TextEditorControl editorControl = ActiveEditor;
            editorControl.ShowEOLMarkers = !editorControl.ShowEOLMarkers;
            UpdateSettings();
        }

        private void MiOptionsHighlightRow_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            TextEditorControl editorControl = ActiveEditor;
            // Toggles between no highlight and full-row highlight; UpdateSettings treats only
            // FullRow as checked.
            editorControl.LineViewerStyle = editorControl.LineViewerStyle == LineViewerStyle.None ? LineViewerStyle.FullRow : LineViewerStyle.None;
            UpdateSettings();
        }

        private void MiOptionsBracket_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            TextEditorControl editorControl = ActiveEditor;
            // Alternates between the two matching styles; only After shows as checked in the menu.
            editorControl.BracketMatchingStyle = editorControl.BracketMatchingStyle == BracketMatchingStyle.After ? BracketMatchingStyle.Before : BracketMatchingStyle.After;
            UpdateSettings();
        }

        private void MiOptionsShowVerticalRuler_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            TextEditorControl editorControl = ActiveEditor;
            editorControl.ShowVRuler = !editorControl.ShowVRuler;
            UpdateSettings();
        }

        private void MiOptionsLineNumbers_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            TextEditorControl editorControl = ActiveEditor;
            editorControl.ShowLineNumbers = !editorControl.ShowLineNumbers;
            UpdateSettings();
        }

        /// <summary>
        /// The prompt is pre-filled with the setting from _editorSettings, but the result is
        /// applied only to the active editor. Cancelling, non-numeric input or a width that
        /// Globals.IsInRange(tabWidth, 1, 32) rejects are all ignored without a message.
        /// </summary>
        private void MiOptionsTabSize_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            TextEditorControl editorControl = ActiveEditor;

            string answer = InputBox.Show("Specify the desired tab width.", "Tab size", _editorSettings.TabIndent.ToString());
            if (answer != null)
            {
                int tabWidth;
                if (Int32.TryParse(answer, out tabWidth))
                {
                    if (Globals.IsInRange(tabWidth, 1, 32))
                    {
                        editorControl.TabIndent = tabWidth;
                    }
                }
            }
        }

        /// <summary>
        /// The chosen font is stored in _editorSettings and applied to every open editor, not just
        /// the active one.
        /// </summary>
        private void MiOptionsFont_Click(object sender, EventArgs e)
        {
            fontDialog.Font = _editorSettings.Font;
            if (fontDialog.ShowDialog(this) == DialogResult.OK)
            {
                Font font = fontDialog.Font;
                _editorSettings.Font = font;
                foreach (TextEditorControl txtEditCtl in AllEditors)
                {
                    txtEditCtl.Font = font;
                }
            }
        }


        #endregion

        #region Play button options


        /// <summary>
        /// The menu Tag chooses the range: "macro" or no Tag plays every line, "selection" plays
        /// the selected lines or just the caret line, and "toEnd" plays from the selection start or
        /// caret line to the last line. Lines are copied whole, so a partial selection still plays
        /// its full lines.
        /// </summary>
        private void MiPlay_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            string codeType = ActiveEditor.Document.HighlightingStrategy.Name;
            string controlPlayFrom = GetTag(sender) as string;
            string codeToPlay = string.Empty;
            StringBuilder sb = new StringBuilder();
            ISelection currentSelection = ActiveEditor.ActiveTextAreaControl.SelectionManager.SelectionCollection.FirstOrDefault();
            IDocument document = ActiveEditor.ActiveTextAreaControl.Document;
            int lineFrom = 0;
            int lineTo = document.TotalNumberOfLines - 1;

            if (controlPlayFrom != null)
            {
                switch (controlPlayFrom)
                {
                    case "macro":
                        break;

                    case "selection":
                        if (currentSelection == null)
                        {
                            lineFrom = ActiveEditor.ActiveTextAreaControl.Caret.Position.Line;
                            lineTo = lineFrom;
                        }
                        else
                        {
                            lineFrom = currentSelection.StartPosition.Line;
                            lineTo = currentSelection.EndPosition.Line;
                        }
                        break;

                    case "toEnd":
                        lineFrom = (currentSelection == null) ? ActiveEditor.ActiveTextAreaControl.Caret.Position.Line : currentSelection.StartPosition.Line;
                        break;
                }
            }

            sb.AppendLine("SET !EXTRACT_TEST_POPUP YES");
            sb.AppendLine("SET !LINENUMBER_DELTA " + (lineFrom - 2).ToString());
            for (int ix = lineFrom; ix <= lineTo; ix++)
                sb.AppendLine(document.GetText(document.GetLineSegment(ix)));

            string oldWindowTitle = this.Text;
            this.Text += string.Format(" - Playing{0} macro {1}", controlPlayFrom == "macro" ? string.Empty : " selection of", Path.GetFileName(ActiveEditor.FileName));
            string cltName = string.Empty;
            // The checks run in order and later ones overwrite cltName, so when several items are
            // checked IE takes priority over Firefox, which takes priority over Chrome.
            if (miPlayCr.Checked)
            {
                cltName = "-cr";
            }
            if (miPlayFx.Checked)
                cltName = "-fx";
            if (miPlayIE.Checked)
            {
                if (CallingBrowser == BrowserType.IePlugin)
                    cltName = "-ie";
                else
                    cltName = "-ie_ext"; // for bho
            }

            // The form is minimized while playing. The state and title are restored in finally, so
            // they come back even when opening or playing throws.
            FormWindowState oldState = this.WindowState;
            try
            {
                int res;
                using (valdaNiaBrowser valdaNiaBrowser = new valdaNiaBrowser())
                {
                    WindowState = FormWindowState.Minimized;
                    // A return value of 1 is treated as success both here and after iimPlayCode;
                    // any other value leads to an error dialog.
                    res = valdaNiaBrowser.Instance.iimOpen(cltName, false, 5);
                    if (res == 1)
                    {
                        res = valdaNiaBrowser.Instance.iimDisplay("Playing from editor", 10);
                        // The whole script is played as one string, with 600 passed as the second
                        // argument.
                        res = valdaNiaBrowser.Instance.iimPlayCode(sb.ToString(), 600);
                        WindowState = oldState;
                        if (res != 1)
                        {
                            DialogBox.Show(String.Format("Play result =  {0} -> {1}", res.ToString(), valdaNiaBrowser.Instance.iimGetErrorText()),
                                                        MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        DialogBox.Show(String.Format("Error opening valdaNia in the chosen browser. Please make sure you have valdaNia installed in that browser", new Object[] { }),
                                         MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    }
                }
            }
            catch (Exception)
            {
                DialogBox.Show("Sorry, it seems that your valdaNia installation does not contain the necessary modules to play a macro.",
                                 MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                WindowState = oldState;
                this.Text = oldWindowTitle;
            }
        }


        /// <summary>
        /// The entered text is appended at the end of the document, with a newline added first
        /// unless the document is empty or already ends with one. Cancelling or entering empty text
        /// changes nothing.
        /// </summary>
        private void MiPlayAppend_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null)
                return;

            string iS = InputBox.Show("Specify text to append", "Test to Append Recorded", null);
            if (!string.IsNullOrEmpty(iS))
            {
                string code = ActiveEditor.Document.TextContent;
                if (string.IsNullOrEmpty(code) || code.EndsWith(Environment.NewLine))
                {
                    ActiveEditor.Document.TextContent += iS;
                    return;
                }

                ActiveEditor.Document.TextContent += Environment.NewLine + iS;
            }
        }

        private void MiPlayIn_Click(object sender, EventArgs e)
        {
            // UpdatePlayInItems receives the clicked item, which is null if the sender is not a
            // ToolStripMenuItem.
            UpdatePlayInItems(sender as ToolStripMenuItem);
        }

        #endregion
    }
}

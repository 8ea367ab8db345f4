using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Actions;
using ICSharpCode.TextEditor.Document;
using TextEditor.Highlighting;
using TextEditor.Properties;

namespace TextEditor
{
  /// <summary>
  /// Main window; per-tab state lives in the TextEditorControl inside each tab, while shared state
  /// (file watchers, common settings, the find form, the datasource folder and the calling browser)
  /// is kept in fields here.
  /// </summary>
  internal class TextEditorForm : Form
  {
    //
    // Private
    //
    private const string MsgBoxCaption = "valdaNia Editor";
    /// <summary>
    /// Set to true only as the last step of the file-list constructor; tab Enter handlers check it
    /// before calling BeginInvoke, so no deferred focus is queued while the form is being built,
    /// and none ever is when only the parameterless constructor runs.
    /// </summary>
    private readonly bool _canInvoke;
    /// <summary>
    /// Folder against which SetPictureTooltip resolves image names; set by the constructor and
    /// replaced by OpenSync only when it receives a non-empty datasource.
    /// </summary>
    private string _datasourceFolder;
    /// <summary>
    /// Properties object taken from the first editor that AddNewTextEditor creates and handed to
    /// every later one, so option changes made through any editor land here and UpdateSettings can
    /// read them back; null until the first tab exists.
    /// </summary>
    private ITextEditorProperties _editorSettings;
    /// <summary>
    /// Backing value of CallingBrowser; miPlay_Click reads it to choose between the two IE
    /// arguments.
    /// </summary>
    private BrowserType _callingBrowser;

    //
    // Designer controls
    //
    private IContainer components = null;
    private MenuStrip mainMenu;
    private ToolStripMenuItem miFile;
    private ToolStripMenuItem miFileOpen;
    private OpenFileDialog openFileDialog;
    private ToolStripMenuItem miFileSave;
    private TabControl fileTabs;
    private ToolStripMenuItem miFileNew;
    private ToolStripMenuItem miFileSaveAs;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripMenuItem miFileExit;
    private ToolStripMenuItem miEdit;
    private ToolStripMenuItem miEditCut;
    private ToolStripMenuItem miEditCopy;
    private ToolStripMenuItem miEditPaste;
    private ToolStripMenuItem miEditDelete;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripMenuItem miEditFind;
    private ToolStripMenuItem miEditReplace;
    private ToolStripMenuItem miFileClose;
    private SaveFileDialog saveFileDialog;
    private ToolStripMenuItem miFindAgain;
    private ToolStripMenuItem miOptions;
    private ToolStripMenuItem miOptionsSplit;
    private ToolStripMenuItem miOptionsShowSpaces;
    private ToolStripMenuItem miOptionsNewlines;
    private ToolStripMenuItem miOptionsHighlightRow;
    private ToolStripMenuItem miOptionsBracket;
    private ToolStripMenuItem miOptionsEnableVirtualSpace;
    private ToolStripMenuItem miOptionsLineNumbers;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripMenuItem miFindAgainReverse;
    private ToolStripMenuItem miOptionsTabSize;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripMenuItem miOptionsFont;
    private FontDialog fontDialog;
    private ToolStripSeparator toolStripSeparator5;
    private ToolStripMenuItem miEditToggleBookmark;
    private ToolStripMenuItem miEditNextBookmark;
    private ToolStripMenuItem miEditPrevBookmark;
    private ToolStripSeparator toolStripMenuItem1;
    private ToolStripMenuItem miEditUndo;
    private ToolStripMenuItem miEditRedo;
    private ToolStripMenuItem miPlay;
    private ToolStripMenuItem miPlayMacro;
    private ToolStripMenuItem miPlayAppend;
    private ToolStripMenuItem miHelp;
    private ToolStripMenuItem miHelpManual;
    private ToolStripMenuItem miHelpCommands;
    private ToolStripMenuItem miHelpForum;
    private ToolStripSeparator toolStripMenuItem2;
    private ToolStripMenuItem miHelpAbout;
    private ContextMenuStrip ctxFileTabs;
    private ToolStripMenuItem ctxCloseTab;
    private ToolStripMenuItem miHelpSensitive;
    private ToolStripMenuItem miPlaySelection;
    private ToolStripMenuItem miPlayFromHere;
    private ToolStripSeparator toolStripSeparator6;
    private ToolStripMenuItem ctxmiPlayMacro;
    private ToolStripMenuItem ctxmiPlaySelection;
    private ToolStripMenuItem ctxmiPlayFromHere;
    private ToolStripSeparator toolStripSeparator7;
    private ToolStripMenuItem miEditComment;
    private ToolStripMenuItem ctxmiEditComment;
    private ToolStripSeparator toolStripSeparator8;
    private ToolStripMenuItem ctxmiEditCopy;
    private ToolStripMenuItem ctxmiEditPaste;
    private Button btnClose;
    private ToolTip toolTip;
    private ToolStripSeparator toolStripSeparator9;
    private ToolStripMenuItem miFileExport;
    private ToolStripMenuItem miExportVbs;
    private ToolStripMenuItem miExportCs;
    private ToolStripMenuItem miExportJs;
    private ToolStripSeparator toolStripSeparator10;
    private ToolStripMenuItem ctxExport;
    private ToolStripMenuItem ctxCs;
    private ToolStripMenuItem ctxVbs;
    private ToolStripMenuItem ctxJs;
    private ToolStripSeparator toolStripSeparator11;
    private ToolStripMenuItem miEditExport;
    private ToolStripMenuItem miEditCs;
    private ToolStripMenuItem miEditVbs;
    private ToolStripMenuItem miEditJs;
    private ToolStripSeparator toolStripSeparator12;
    private ToolStripMenuItem miOptionsEncoding;
    private ToolStripMenuItem miOptionsUtf8;
    private ToolStripMenuItem miOptionsAnsi;
    private ToolStripMenuItem miInsert;
    private ToolStripMenuItem miIinsertErrors;
    private ToolStripMenuItem miInsertHideExtract;
    private ToolStripMenuItem miInsertTimeoutPage;
    private ToolStripMenuItem miInsertTimeoutStep;
    private ToolStripMenuItem miInsertTieoutMacro;
    private ToolStripMenuItem miInsertMarkObject;
    private ToolStripMenuItem miInsertVariables;
    private ToolStripMenuItem miInsertCommands;
    private ToolStripMenuItem miInsertProxy;
    private ToolStripMenuItem miInsertPrompt;
    private ToolStripMenuItem miInsertDatasource;
    private ToolStripMenuItem miInsertWait;
    private ToolStripMenuItem miInsertPause;
    private ToolStripMenuItem miInsertSearch;
    private ToolStripMenuItem miInsertLoopStart;
    private ToolStripMenuItem miInsertImagesearch;
    private ToolStripMenuItem miInsertImageclick;
    private ToolStripMenuItem miInsertSaveas;
    private ToolStripLabel miInsertWikiCommands;
    private ToolStripLabel miInsertWikiVariables;
    private ToolStripMenuItem miInsertProfile;
    private ToolStripMenuItem miInsertRandom;
    private ToolStripMenuItem miInsertPassword;
    private ToolStripMenuItem miInsertEncrypt;
    private ToolStripMenuItem miInsertDecrypt;
    private ToolStripMenuItem miPlayIn;
    private ToolStripMenuItem miPlayIE;
    private ToolStripMenuItem miPlayFx;
    private ToolStripMenuItem miPlayCr;

    /// <summary>
    /// Builds the form through the parameterless constructor, registers JavaScript highlighting,
    /// resolves the datasource folder, then opens the given files or adds one empty tab, so the
    /// form does not start without an editor.
    /// </summary>
    internal TextEditorForm(ICollection<string> filesList, string datasource, int openLine)
      : this()
    {
      // Setup the syntax mode for JavaScript :

      var jsSyntaxMode = new SyntaxMode("JavaScript.xshd", "JavaScript", ".js");

      // The JavaScript definition comes from an embedded resource string; parsing it, resolving
      // its references and adding it to the HighlightingManager lets SetHighlightingStrategy find
      // it later by the name "JavaScript".
      using (var stringStream = new StringReader(Resources.JavaScript))
      {
        using (var reader = new XmlTextReader(stringStream))
        {
          var highlightingStrategy = HighlightingDefinitionParser.Parse(jsSyntaxMode, reader);
          highlightingStrategy.ResolveReferences();
          // The manager is process-wide, so the strategy is added again each time this constructor
          // runs.
          HighlightingManager.Manager.AddHighlightingStrategy(highlightingStrategy);
        }
      }

      // Without a datasource argument, the valdaNia\Datasources folder under the user's Documents
      // folder is used.
      _datasourceFolder = String.IsNullOrEmpty(datasource) ?
          Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"valdaNia\Datasources") :
          datasource;

      // If we are loading specific files, then load those instead of adding a new text editor
            if (filesList.Count > 0)
            {
                if (filesList.Count == 1 && openLine > 0)
                {
                    OpenFiles(filesList, openLine);
                }
                else
                {
                    OpenFiles(filesList, 0);
                }
            }
      else
      {
        // Same title and iim syntax as File > New.
        AddNewTextEditor("New file", true);
      }

      // Set last, so tab Enter events raised while the tabs above were added do not reach
      // BeginInvoke.
      _canInvoke = true;
    }

        /// <summary>
        /// One find/replace form serves all tabs; ShowFor binds it to the editor in use, and
        /// FindNext reuses its last LookFor text.
        /// </summary>
        private FindAndReplaceForm _findForm = new FindAndReplaceForm();

        /// <summary>
        /// Also runs first for the file-list constructor; builds the designer controls and copies
        /// the executable's icon onto the form.
        /// </summary>
        internal TextEditorForm()
        {
            InitializeComponent();

            // Set the form's icon to the application's icon
            this.Icon = Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
        }

        //
        // Properties
        //

        private IEnumerable<TextEditorControl> AllEditors
        {
            get
            {
                // Flattens every tab page into the TextEditorControls it contains, in tab order;
                // OpenFiles scans this to spot a file that is already open.
                return fileTabs.Controls.Cast<TabPage>().SelectMany(t => t.Controls.OfType<TextEditorControl>(), (t, c) => c);
            }
        }

        internal TextEditorControl ActiveEditor
        {
            get
            {
                // Null when there are no tabs, otherwise the first editor in the selected tab.
                return fileTabs.TabPages.Count == 0
                  ? null
                  : fileTabs.SelectedTab.Controls.OfType<TextEditorControl>().FirstOrDefault();
            }
            set
            {
                // Selects the tab whose editor is the given one; if no tab holds it, the selection
                // stays as it was.
                foreach (TabPage page in fileTabs.TabPages)
                {
                    if (value == page.Controls.OfType<TextEditorControl>().FirstOrDefault())
                    {
                        fileTabs.SelectedTab = page;
                        return;
                    }
                }
            }
        }

        internal BrowserType CallingBrowser
        {
            get
            {
                return _callingBrowser;
            }

            set
            {
                // Checks the matching Play In item through UpdatePlayInItems; both IE variants map
                // to the same item, and any other value is stored without touching the menu.
                switch (value)
                {
                    case BrowserType.Firefox:
                        UpdatePlayInItems(miPlayFx);
                        break;

                    case BrowserType.Chrome:
                        UpdatePlayInItems(miPlayCr);
                        break;

                    case BrowserType.IePlugin:
                    case BrowserType.IeSidebar:
                        UpdatePlayInItems(miPlayIE);
                        break;
                }

                _callingBrowser = value;
            }
        }

        //
        // Private method
        //

        private void SetHighlightingStrategy(TextEditorControl editor, string ext)
        {
            // The extension match is exact and case-sensitive: ".iim" gets the custom strategy,
            // ".vbs" and ".js" get named library strategies, and anything else, including ".IIM"
            // or an empty extension, gets the factory default.
            editor.Document.HighlightingStrategy =
              (ext == ".iim") ? (IHighlightingStrategy)new valdaNiaHighlightingStrategy() :
              (ext == ".vbs") ? HighlightingStrategyFactory.CreateHighlightingStrategy("VBNET") :
              (ext == ".js") ? HighlightingStrategyFactory.CreateHighlightingStrategy("JavaScript") :
                                        HighlightingStrategyFactory.CreateHighlightingStrategy();

            // Repaints so the new colouring shows at once.
            Refresh();
        }

    //
    // Tooltip events
    //
    private void TextArea_TooltipRequested(object sender, ToolTipRequestEventArgs e)
    {
      // Only text areas created with iim syntax carry a CustomizedToolTip in Tag, so the handler
      // does nothing for every other area.
      TextArea textArea = sender as TextArea;
      if (textArea == null) 
        return;
      CustomizedToolTip toolTip = textArea.Tag as CustomizedToolTip;
      if (toolTip == null) 
        return;

      // Hovering outside the document text leaves the current tooltip as it is.
      if (!e.InDocument)
        return;

      // From here on the tooltip is cleared before any word is examined, so a hint shown for one
      // word never lingers over another.
      toolTip.Image = null;
      toolTip.RemoveAll();

      // Guards GetLineSegment against a position past the last line.
      if (e.LogicalPosition.Line < 0 || e.LogicalPosition.Line >= textArea.Document.TotalNumberOfLines)
        return;

      LineSegment line = textArea.Document.GetLineSegment(e.LogicalPosition.Line);
      if (line.Words == null) 
        return;

      var word = line.GetWord(e.LogicalPosition.Column);
      if (word == null) 
        return;

      // A line counts as a login command when it contains all three of these words, in any order
      // and position.
      var passwordValues = new[] { "ONLOGIN", "USER", "PASSWORD" };
      // Upper-cases each word of the hovered line so the checks below ignore case.
      var words = from piece in line.Words
                  select new
                  {
                    sub = piece,                  
                    upperWord = piece.Word.ToUpperInvariant()
                  } into c
                  select c.upperWord;

      // The words are joined with single spaces before matching, and the pattern allows exactly
      // one whitespace character between tokens, so it matches only when the highlighter split
      // TYPE, =, INPUT, : and PASSWORD into separate words.
      var regularExpression = new Regex(@"TYPE\s=\sINPUT\s:\sPASSWORD", RegexOptions.IgnoreCase);
      string pictureCommand = String.Join(" ", words.ToArray()).ToUpperInvariant();
      // A password hint is shown for CONTENT on a TYPE=INPUT:PASSWORD line, for PASSWORD on a line
      // that also has ONLOGIN and USER (Except yields nothing once all three are present), for
      // !ENCRYPTION, or for any word Encryptor.IsEncrypted accepts; this check takes precedence
      // over the image check.
      bool matches = (regularExpression.IsMatch(pictureCommand) && word.Word.ToUpperInvariant() == "CONTENT") ||
                   (!passwordValues.Except(words).Any() && (word.Word.ToUpperInvariant() == "PASSWORD")) ||
                    word.Word.ToUpperInvariant() == "!ENCRYPTION" || Encryptor.IsEncrypted(word.Word);
      if (matches)
      {
        SetPasswordTooltip(textArea, toolTip);
        return;
      }

      // Otherwise a word matching _pictureRegex is taken as an image reference; its index in the
      // line lets SetPictureTooltip step back through the words before it.
      Match match = _pictureRegex.Match(word.Word);
      if (match.Success)
      {
        SetPictureTooltip(textArea, toolTip, match.Value, line, line.Words.IndexOf(word));
      }
    }

    /// <summary>
    /// Balloon style with automatic size, suited to a one-sentence hint.
    /// </summary>
    private void SetPasswordTooltip(TextArea area, CustomizedToolTip tooltip)
    {
      tooltip.AutoSize = true;
      tooltip.IsBalloon = true;

      tooltip.SetToolTip(area, "Encrypt or change encrypted passwords using the Password Tool in the Insert Menu.");
    }

    private void SetPictureTooltip(TextArea area, CustomizedToolTip tooltip, string filename, LineSegment line, int idx)
    {
      // Turns the balloon off and takes manual control of size, because the size is set from the
      // image below.
      tooltip.AutoSize = false;
      tooltip.IsBalloon = false;

      // Stays true until the image has been loaded and sized, so an early return or an exception
      // ends in the finally block, which clears the tooltip.
      bool removeOnError = true;

      try
      {
        // A leading quote is dropped and each backslash-escaped quote becomes a plain quote; a
        // trailing quote is kept.
        if (filename.StartsWith("\""))
        {
          filename = filename.Substring(1).Replace("\\\"", "\"");
        }

        // This is a horrible hack. Since the datasource command syntax says that one can only specify a filename and not an absolute path
        // I am left to making this hack to try and tease out the filename.
        // Ultimately what needs to happen is that we need to figure out a robust way of getting to the beginning of the command word
        while (!File.Exists(Path.Combine(_datasourceFolder, filename)))
        {
          // Each miss moves one word to the left and retries with that word, with <SP> turned into
          // spaces; passing the first word returns, and the finally block then clears the tooltip.
          idx--;
          if (idx < 0) return;
          filename = line.Words[idx].Word.Replace("<SP>", " ");
        }

        filename = Path.Combine(_datasourceFolder, filename);

        tooltip.SetToolTip(ActiveEditor.ActiveTextAreaControl.TextArea, Path.GetFileName(filename));
        // Image.FromFile keeps the file open until the image is disposed.
        tooltip.Image = Image.FromFile(filename);

        // Each side is clamped to 100..300 pixels: a 50x400 image gives a 100x300 tooltip, and a
        // 250x80 image gives 250x100.
        int height = tooltip.Image.Height < 100 ? 100 : tooltip.Image.Height;
        int width = tooltip.Image.Width < 100 ? 100 : tooltip.Image.Width;

        height = height > 300 ? 300 : height;
        width = width > 300 ? 300 : width;

        tooltip.Size = new Size(width, height);

        // Reached only after the image is loaded and sized; clearing the flag keeps the finally
        // block from wiping the tooltip.
        removeOnError = false;
      }
      catch (Exception)
      {
        // Sometimes this gets spurious exceptions while the user types
      }
      finally
      {
        if (removeOnError == true)
        {
          // Disposes an image that was set before the failure, so its file is released.
          if (tooltip.Image != null)
          {
            tooltip.Image.Dispose();
            tooltip.Image = null;
          }
          tooltip.RemoveAll();
        }
      }
    }

    /// <summary>
    /// Entry point for requests to open files in an editor that is already running; the work is
    /// queued to the UI thread with BeginInvoke, and the method returns at once.
    /// </summary>
    internal void OpenSync(string callingBrowser, IEnumerable<string> files, string datasource, int line = 0)
    {
      // A disposed or disposing form cannot take BeginInvoke, so the request is dropped.
      if (Disposing || IsDisposed) return;
      var doWork = new MethodInvoker(() =>
        {
          // An empty datasource keeps the current folder rather than resetting it to the default.
          if (!String.IsNullOrEmpty(datasource))
          {
            _datasourceFolder = datasource;
          }

          // Restores and raises the window before opening files so the user sees them.
          if (WindowState == FormWindowState.Minimized)
          {
            WindowState = FormWindowState.Normal;
          }

          Activate();
          BringToFront();
          UpdateZOrder();
          Focus();

          // Same rule as the constructor: the line is used only when exactly one file is passed.
          if (files.Count() > 0)
          {
            if (files.Count() == 1 && line > 0)
            {
              // Since we only have one filename then we can try to position on the given line
              OpenFiles(files, line);
            }
            else
            {
              OpenFiles(files, 0);
            }
          }
      });

      BeginInvoke(doWork);
    }

    private void OpenFiles(IEnumerable<string> fns, int line = 0)
    {
      // When the form holds just one empty, unnamed tab, that tab is removed first, so the first
      // opened file takes its place instead of sitting beside a blank tab.
      if (fileTabs.TabPages.Count == 1 && 
        this.ActiveEditor.Document.TextLength == 0 && 
        String.IsNullOrEmpty(this.ActiveEditor.FileName))
      {
        // Then we need to reset the current text editor
        RemoveTextEditor(this.ActiveEditor);
      }

      foreach (string fn in fns)
      {
        // Comparing full paths treats relative and absolute spellings of the same file as one
        // file.
        string fileFullPath = Path.GetFullPath(fn);
        bool addEditor = true;
        foreach (TextEditorControl editor in AllEditors)
        {
          if (editor.FileName != null && Path.GetFullPath(editor.FileName) == fileFullPath)
          {
            // A tab with unsaved edits asks first: Yes reloads it from disk, No leaves addEditor
            // true so a second tab is opened, and Cancel skips this file.
            if (IsModified(editor))
            {
              DialogResult result = MessageBox.Show(string.Format("File {0} is already open. Do you want to reload it?\n\nChoose Yes to reload, No to open in a new tab or Cancel to cancel opening", fn), MsgBoxCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);

              switch (result)
              {
                case DialogResult.Yes:
                  LoadFileInEditor(editor, fn);
                  addEditor = false;
                  break;
                case DialogResult.No:
                  break;
                default:
                  addEditor = false;
                  break;
              }
            }
            else
            {
              // An unmodified tab is reloaded without asking.
              LoadFileInEditor(editor, fn);
              addEditor = false;
            }

            // Also runs after Cancel, so the existing tab is still selected and moved to the line.
            SelectLine(editor, line);
            ActiveEditor = editor;
            break;
          }
        }

        if (addEditor)
        {
          // New tab titled with the bare file name; only ".iim" files get the tooltip wiring that
          // iimSyntax enables, and LoadFileInEditor then sets the final highlighting.
          TextEditorControl editor = AddNewTextEditor(Path.GetFileName(fn), Path.GetExtension(fn) == ".iim");
          LoadFileInEditor(editor, fn);
          SelectLine(editor, line);
          ActiveEditor = editor;
          // The Close button is shown once an editor is active.
          btnClose.Visible = ActiveEditor != null;
        }
      }
    }

    private void LoadFileInEditor(TextEditorControl editor, String filename)
    {
      try
      {
        // The old watcher entry is removed before loading so SetFileWatcher below can add a fresh
        // entry under the same key.
        RemoveFileWatcher(filename);
        editor.LoadFile(filename);
        // Refreshes the option checkmarks, including encoding, for the tab just loaded.
        UpdateSettings();
        // Cleared after LoadFile because loading changes the document, which the DocumentChanged
        // handler from AddNewTextEditor reports as a modification.
        SetModifiedFlag(editor, false);
        SetHighlightingStrategy(editor, Path.GetExtension(filename));
        // Armed last, after the file has been read.
        SetFileWatcher(editor, filename);
      }
      // File was removed after fileTabs.SelectedIndexChanged
      catch (IOException ex)
      {
        // Only IOException is handled here: the message is shown and the tab is closed; other
        // exceptions reach the caller.
        MessageBox.Show(string.Format("Exception {0} occurred: {1}", ex.GetType().Name, ex.Message), MsgBoxCaption, MessageBoxButtons.OK);
        RemoveFileWatcher(filename);
        RemoveTextEditor(editor);
      }
    }

    private void SelectLine(TextEditorControl editor, int line)
    {
      if (line > 0)
      {
        editor.ActiveTextAreaControl.SelectionManager.SetSelection(new TextLocation(0, line - 1), new TextLocation(0, line));
        // Raises SelectionChanged so listeners see a selection that was set in code.
        editor.ActiveTextAreaControl.SelectionManager.FireSelectionChanged();
        editor.ActiveTextAreaControl.Caret.Position = new TextLocation(0, line - 1);
      }
    }

    private void RemoveFileWatcher(string filename)
    {
      // Untitled editors have no watcher, so a null or empty name does nothing.
      if (String.IsNullOrEmpty(filename)) return;

      EditorFileWatcher status = null;
      if (_allGuards.TryGetValue(filename, out status))
      {
        // Events are switched off before the entry is dropped, so this watcher stops calling
        // FileChanged and FileRenamed for the path.
        status.FSWatcher.EnableRaisingEvents = false;
        _allGuards.Remove(filename);
      }
    }

    private void SetFileWatcher(TextEditorControl editor, string filename)
    {
      if (String.IsNullOrEmpty(filename) || editor == null)
      {
        return;
      }

      // The watcher carries its editor so the handlers can reach the tab to reload or close.
      var status = new EditorFileWatcher(filename, editor);

      status.FSWatcher.EnableRaisingEvents = true;
      // Changed and Deleted share FileChanged, which tells them apart by ChangeType; renames go to
      // FileRenamed.
      status.FSWatcher.Changed += FileChanged;
      status.FSWatcher.Deleted += FileChanged;
      status.FSWatcher.Renamed += FileRenamed;

      // Keyed by the path as given; callers remove any entry under the same path before calling
      // this.
      _allGuards.Add(filename, status);
    }

    private void FileRenamed(object sender, RenamedEventArgs e)
    {
      // Looks the watcher up by the old path, since that is the key it was stored under.
      String filename = e.OldFullPath;
      EditorFileWatcher status = null;

      if (!_allGuards.TryGetValue(filename, out status))
      {
        return;
      }

      // While this watcher's rename prompt is open, further rename events for it are ignored
      // instead of stacking more message boxes.
      if (status.IsWaitingOnRenamed)
      {
        return;
      }

      // The lock lets only one event at a time handle this watcher.
      lock (status.watcherLock)
      {
        DateTime lastWriteTime = File.GetLastWriteTime(filename);
        // Recording the write time lets FileChanged skip a Changed event that carries the same
        // time.
        status.LastRead = lastWriteTime;

        if (e.ChangeType == WatcherChangeTypes.Renamed)
        {
          status.IsWaitingOnRenamed = true;
          // A rename is treated like a deletion: No closes the tab, and Yes keeps the text and
          // marks it modified, so closing the tab later asks to save.
          DialogResult result = MessageBox.Show(this, string.Format("File {0} no longer exists. Do you want to leave it in the editor?", filename), MsgBoxCaption, MessageBoxButtons.YesNo);
          status.IsWaitingOnRenamed = false;
          if (result == DialogResult.No)
          {
            RemoveFileWatcher(filename);
            RemoveTextEditor(status.Editor);
          }
          else
          {
            SetModifiedFlag(status.Editor, true);
          }
        }
      }
    }

    private void FileChanged(object sender, FileSystemEventArgs e)
    {
      String filename = e.FullPath;
      EditorFileWatcher status = null;
      if (!_allGuards.TryGetValue(filename, out status))
      {
        return;
      }

      // Ignores events for this file while its prompt is open.
      if (status.IsWaitingOnChanged)
      {
        return;
      }

      lock (status.watcherLock)
      {
        if (e.ChangeType == WatcherChangeTypes.Changed)
        {
          // When file is deleted we get a changed event with last write time "brand new file".
          DateTime lastWriteTime = File.GetLastWriteTime(filename);
          // One write can raise several Changed events; an unchanged last write time means this
          // one was already handled.
          if (lastWriteTime == status.LastRead)
          {
            return;
          }
          status.LastRead = lastWriteTime;
          // The flag is set before the modal prompt and cleared after it, covering the time the
          // user takes to answer.
          status.IsWaitingOnChanged = true;
          DialogResult result = MessageBox.Show(this, string.Format("File {0} has been changed outside the editor. Do you want to reload it?", filename), MsgBoxCaption, MessageBoxButtons.YesNo);
          status.IsWaitingOnChanged = false;
          if (result == DialogResult.Yes)
          {
            // The entry is removed first so LoadFileInEditor can register a new watcher under the
            // same key; No keeps the tab text and the current watcher.
            RemoveFileWatcher(filename);
            LoadFileInEditor(status.Editor, filename);
          }
        }

        if (e.ChangeType == WatcherChangeTypes.Deleted)
        {
          // Yes keeps the text and marks it modified so the user is asked to save it; No drops the
          // watcher and then the tab.
          status.IsWaitingOnChanged = true;
          DialogResult result = MessageBox.Show(this, string.Format("File {0} no longer exists. Do you want to leave it in the editor?", filename), MsgBoxCaption, MessageBoxButtons.YesNo);
          status.IsWaitingOnChanged = false;
          if (result == DialogResult.No)
          {
            RemoveFileWatcher(filename);
            // The user has decided to close the text Editor for a file that has just been deleted
            RemoveTextEditor(status.Editor);
          }
          else
          {
            SetModifiedFlag(status.Editor, true);
          }
        }
      }
    }

    /// <summary>
    /// Closes the selected tab and asks about unsaved edits: Cancel aborts, Yes also aborts if the
    /// save fails or its Save As dialog is dismissed, and No discards the edits.
    /// </summary>
    private void CloseActiveEditor(object sender, EventArgs e)
    {
      if (ActiveEditor == null)
        return;

      if (IsModified(ActiveEditor))
      {
        DialogResult result = MessageBox.Show(String.Format("Save changes to {0}?", ActiveEditor.FileName ?? "new file"), MsgBoxCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        if (result == DialogResult.Cancel)
          return;
        if (result == DialogResult.Yes
          && !DoSave(ActiveEditor))
          return;
      }

      // The watcher goes before the tab, so no disk event reaches an editor that is being removed.
      RemoveFileWatcher(ActiveEditor.FileName);
      RemoveTextEditor(ActiveEditor);

      // Closing the last tab closes the whole form.
      if (ActiveEditor == null)
        Close();
    }

    private TextEditorControl AddNewTextEditor(string title, bool iimSyntax)
    {
      // Builds a tab holding one docked editor and wires its events; the caller supplies the
      // content.
      TabPage tabPage = new TabPage(title);
      TextEditorControl editor = new TextEditorControl();

      // Only iim tabs get the tooltip: the CustomizedToolTip is stored in the text area's Tag,
      // where TextArea_TooltipRequested looks it up.
      if (iimSyntax)
      {
        editor.Document.HighlightingStrategy = new valdaNiaHighlightingStrategy();

        var tip = new CustomizedToolTip { AutomaticDelay = 150 };
        editor.ActiveTextAreaControl.TextArea.Tag = tip;
        editor.ActiveTextAreaControl.TextArea.ToolTipRequest += TextArea_TooltipRequested;
      }

      // The vertical scrollbar is visible only when its Maximum exceeds its Height; the same test
      // reruns whenever the bar resizes or scrolls and whenever the document commits an update.
      var scrollBar = editor.ActiveTextAreaControl.VScrollBar;
      scrollBar.Visible = scrollBar.Height < scrollBar.Maximum;

      editor.Dock = DockStyle.Fill;
      editor.IsReadOnly = false;

      EventHandler scrollBarLocalChange =
        (sender, e) => scrollBar.Visible = scrollBar.Height < scrollBar.Maximum;

      scrollBar.SizeChanged += scrollBarLocalChange;
      scrollBar.ValueChanged += scrollBarLocalChange;
      editor.Document.UpdateCommited += scrollBarLocalChange;

      // Any document change marks the tab modified, including changes made in code such as
      // LoadFile, which is why callers clear the flag afterwards.
      editor.Document.DocumentChanged +=
        (sender, e) => SetModifiedFlag(editor, true);

      // Entering a tab focuses its editor (Controls[0], the only control added) through
      // BeginInvoke, so the focus call runs after the tab switch finishes; skipped until
      // _canInvoke is set.
      tabPage.Enter += (sender, e) =>
      {
        var p = (TabPage)sender;
        if (_canInvoke) p.BeginInvoke(new Action<TabPage>(x => x.Controls[0].Focus()), p);
      };

      editor.Padding = new Padding(5);

      tabPage.Controls.Add(editor);
      fileTabs.Controls.Add(tabPage);

      // The first editor's properties become the shared settings and the menu is synced to them;
      // every later editor is given that same object, so options apply to all tabs.
      if (_editorSettings == null)
      {
        _editorSettings = editor.TextEditorProperties;
        UpdateSettings();
      }
      else
      {
        editor.TextEditorProperties = _editorSettings;
      }

      return editor;
    }

    /// <summary>
    /// editor.Parent is the tab page and its parent is the tab control, so this removes the whole
    /// tab; the file watcher is left for the caller to remove.
    /// </summary>
    private static void RemoveTextEditor(TextEditorControl editor)
    {
      editor.Parent.Parent.Controls.Remove(editor.Parent);
    }

    private bool DoSave(TextEditorControl editor)
    {
      // Untitled editors go through Save As, whose dialog may be cancelled, in which case false
      // comes back.
      if (String.IsNullOrEmpty(editor.FileName))
      {
        return DoSaveAs(editor);
      }

      try
      {
        EditorFileWatcher status = null;
        bool hasGuard = _allGuards.TryGetValue(editor.FileName, out status);

        // The watcher is paused around the write so the editor's own save does not raise a reload
        // prompt.
        if (hasGuard)
        {
          status.FSWatcher.EnableRaisingEvents = false;
        }

        editor.SaveFile(editor.FileName);
        SetModifiedFlag(editor, false);

        if (hasGuard)
        {
          status.FSWatcher.EnableRaisingEvents = true;
        }
        else
        {
          // A titled editor without a watcher gets one after its first save.
          SetFileWatcher(editor, editor.FileName);
        }

        // True only when the file was written; any exception is shown and yields false, which
        // stops CloseActiveEditor from closing the tab.
        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(String.Format("Exception {0} occurred: {1}", ex.GetType().Name, ex.Message), MsgBoxCaption, MessageBoxButtons.OK);
        return false;
      }
    }

    private bool DoSaveAs(TextEditorControl editor)
    {
      // Preselects the dialog's file type from the current extension or, for an untitled tab, from
      // the first extension its highlighting strategy lists.
      saveFileDialog.FileName = editor.FileName;

      string ext = null;
      if (editor.FileName != null)
      {
        ext = Path.GetExtension(editor.FileName);
      }
      else
      {
        var extensions = editor.Document.HighlightingStrategy.Extensions;
        if (extensions != null && extensions.Length > 0)
        {
          ext = extensions[0];
        }
      }

      if (ext != null)
      {
        ext = "*" + ext;
        // Filter holds name|pattern pairs, so patterns sit at odd indices and FilterIndex is
        // one-based: with "A|*.iim|B|*.js" and ext "*.js", i is 3 and the index becomes 3 / 2 + 1
        // = 2. Only a pattern exactly equal to "*" plus the extension matches.
        string[] filters = saveFileDialog.Filter.Split('|');
        for (int i = 1; i < filters.Length; i += 2)
        {
          if (filters[i] == ext)
          {
            saveFileDialog.FilterIndex = i / 2 + 1;
            break;
          }
        }
      }
      else
      {
        saveFileDialog.FilterIndex = 1;
      }

      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        try
        {
          // The watcher for the old path is dropped and a new one is added for the chosen path.
          RemoveFileWatcher(editor.FileName);
          editor.SaveFile(saveFileDialog.FileName);
          SetFileWatcher(editor, saveFileDialog.FileName);
          // The tab title follows the new file name.
          editor.Parent.Text = Path.GetFileName(editor.FileName);
          SetModifiedFlag(editor, false);

          string newExt = Path.GetExtension(saveFileDialog.FileName);
          if (ext != newExt)
          {
            SetHighlightingStrategy(editor, newExt);
          }

          return true;
        }
        catch (Exception ex)
        {
          MessageBox.Show(String.Format("Exception {0} occurred: {1}", ex.GetType().Name, ex.Message), MsgBoxCaption, MessageBoxButtons.OK);
        }
      }
      // Reached when the dialog is cancelled or the save threw.
      return false;
    }


        //
        // File Menu
        //

        private void miFileNew_Click(object sender, EventArgs e)
    {
      // New tabs are untitled and use iim syntax.
      AddNewTextEditor("New file", true);
    }

    private void miFileOpen_Click(object sender, EventArgs e)
    {
      if (openFileDialog.ShowDialog() == DialogResult.OK)
      {
        // A multiple selection goes through the same duplicate checks as any other open, with no
        // line positioning.
        OpenFiles(openFileDialog.FileNames);
      }
    }

    private void miFileSave_Click(object sender, EventArgs e)
    {
      TextEditorControl editor = ActiveEditor;
      if (editor != null)
      {
        DoSave(editor);
      }
    }

    private void miFileSaveAs_Click(object sender, EventArgs e)
    {
      TextEditorControl editor = ActiveEditor;
      if (editor != null)
      {
        DoSaveAs(editor);
      }
    }

    private void miFileExit_Click(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Enables the export submenu entries only when the active editor has text and uses a
    /// highlighting strategy whose name contains "valdaNia"; it runs as the submenu opens, so the
    /// state is rechecked each time.
    /// </summary>
    private void Export_Opening(object sender, EventArgs e)
    {
            bool someText = false;

            // Only export is the text is non-empty and only when valdaNia is the handler
            if (ActiveEditor != null && ActiveEditor.ActiveTextAreaControl != null)
            {
                someText = !string.IsNullOrEmpty(ActiveEditor.ActiveTextAreaControl.Document.TextContent);
            }

            string editorSyntax = ActiveEditor?.Document.HighlightingStrategy.Name;
            someText = someText && editorSyntax.Contains("valdaNia");

            var thisItem = sender as ToolStripMenuItem;
            foreach (var child in thisItem.DropDownItems)
            {
                var tsmi = child as ToolStripMenuItem;
                tsmi.Enabled = someText;
            }
        }

        /// <summary>
        /// Runs a library edit action against the editor's text area inside BeginUpdate/EndUpdate
        /// and a lock on the document; a null editor or action does nothing.
        /// </summary>
        private void DoEditAction(TextEditorControl editor, IEditAction action)
        {
            if (editor != null && action != null)
            {
                var textArea = editor.ActiveTextAreaControl.TextArea;
                editor.BeginUpdate();

                try
                {
                    lock (editor.Document)
                    {
                        action.Execute(textArea);
                        // After the action, a remaining selection is cleared when the text area
                        // auto-clears selections and selection mode is Normal rather than block.
                        if (textArea.SelectionManager.HasSomethingSelected && textArea.AutoClearSelection
                          && textArea.Document.TextEditorProperties.DocumentSelectionMode == DocumentSelectionMode.Normal)
                        {
                            textArea.SelectionManager.ClearSelection();
                        }
                    }
                }
                finally
                {
                    // In finally so the update is always ended, even if the action throws,
                    // followed by a caret refresh.
                    editor.EndUpdate();
                    textArea.Caret.UpdateCaretPosition();
                }
            }
        }

        private void ConvertToClipboard(object sender, EventArgs e)
        {
            if (ActiveEditor == null || ActiveEditor.ActiveTextAreaControl == null) return;

            // The clicked item's Tag names the target language for CodeExporter, and the result
            // replaces the clipboard contents.
            var menuClicked = sender as ToolStripMenuItem;
            string type = menuClicked.Tag as string;

            string exportText = CodeExporter.Export(ActiveEditor.ActiveTextAreaControl, type);
            Clipboard.SetText(exportText);
        }

    //
    // Edit Menu
    //

    private void miEditComment_Click(object sender, EventArgs e)
    {
      // Toggles line comments on the caret line or the selected lines through the library action.
      DoEditAction(ActiveEditor, new ToggleLineComment());
    }

    private void miEditCut_Click(object sender, EventArgs e)
    {
      // Cut and Copy run only with a selection; Paste and Delete run regardless.
      if (HaveSelection())
        DoEditAction(ActiveEditor, new Cut());
    }

    private void miEditCopy_Click(object sender, EventArgs e)
    {
      if (HaveSelection())
        DoEditAction(ActiveEditor, new Copy());
    }

    private void miEditPaste_Click(object sender, EventArgs e)
    {
      DoEditAction(ActiveEditor, new Paste());
    }

    private void miEditDelete_Click(object sender, EventArgs e)
    {
      DoEditAction(ActiveEditor, new Delete());
    }

    private void miEditFind_Click(object sender, EventArgs e)
    {
      var editor = ActiveEditor;
        if (editor == null) return;
        // false opens find mode; Replace passes true.
        _findForm.ShowFor(editor, false);
    }

    private void miEditReplace_Click(object sender, EventArgs e)
    {
      TextEditorControl editor = ActiveEditor;
      if (editor == null)
        return;

      _findForm.ShowFor(editor, true);
    }

    private void miEditFindAgain_Click(object sender, EventArgs e)
    {
      // Repeats the last search; the reverse handler differs only in passing true as the second
      // argument. The message quotes the text last searched for.
      _findForm.FindNext(true, false, string.Format("Search text «{0}» not found.", _findForm.LookFor));
    }

    private void miEditFindAgainReverse_Click(object sender, EventArgs e)
    {
      _findForm.FindNext(true, true, string.Format("Search text «{0}» not found.", _findForm.LookFor));
    }

    private void miEditToggleBookmark_Click(object sender, EventArgs e)
    {
      var editor = ActiveEditor;
      if (editor != null)
      {
        DoEditAction(ActiveEditor, new ToggleBookmark());
        // The icon bar, where bookmarks are drawn, is visible only while the document has at least
        // one bookmark.
        editor.IsIconBarVisible = editor.Document.BookmarkManager.Marks.Count > 0;
      }
    }

    private void miEditNextBookmark_Click(object sender, EventArgs e)
    {
      // The predicate accepts every bookmark, so navigation stops at each one.
      DoEditAction(ActiveEditor, new GotoNextBookmark(bookmark => true));
    }

    private void miEditPrevBookmark_Click(object sender, EventArgs e)
    {
      DoEditAction(ActiveEditor, new GotoPrevBookmark(bookmark => true));
    }

    private void miEditUndo_Click(object sender, EventArgs e)
    {
            // Guarded by EnableUndo, so an empty history does nothing.
            if (ActiveEditor != null && ActiveEditor.EnableUndo)
      {
        ActiveEditor.Undo();
      }
    }

    private void miEditRedo_Click(object sender, EventArgs e)
    {
            if (ActiveEditor != null && ActiveEditor.EnableRedo)
      {
        ActiveEditor.Redo();
      }
    }


    /// <summary>
    /// Inserts a "SET !NAME value" line, named by the clicked item's Tag, in front of the caret
    /// line and selects the value so the user can type over it.
    /// </summary>
    private void InsertVariable_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
            const string lineTemplate = "SET !{0} {1}\n";

            var menuClicked = sender as ToolStripMenuItem;
            var keyValue = menuClicked.Tag as string;

            if (string.IsNullOrEmpty(keyValue)) return;

            string value = string.Empty;

            // Each known tag supplies a default value; unknown tags get an empty value.
            switch (keyValue)
            {
                case "errorignore":
                    value = "YES";
                    break;
                case "markobject":
                case "extract_test_popup":
                    value = "NO";
                    break;
                case "timeout_page":
                    value = "60";
                    break;
                case "timeout_step":
                    value = "6";
                    break;
                case "timeout_macro":
                    value = "600";
                    break;
                case "datasource":
                    value = "\"C:\\\\My Data\\\\mysource.csv\"";
                    break;
                case "loop":
                    value = "1";
                    break;
                case "file_profiler":
                    value = "\"Profiler.xml\"";
                    break;
                case "var1":
                    value = "EVAL(\"Math.floor(Math.random()*10 + 1);\")";
                    break;
                default:
                    value = string.Empty;
                    break;
            }

            var textBox = editor.ActiveTextAreaControl;
            // For tag "timeout_page" the line is "SET !TIMEOUT_PAGE 60\n", 21 characters long.
            string insertString = string.Format(lineTemplate, keyValue.ToUpperInvariant(), value);
            int thisLine = textBox.Caret.Line;

            // nextLine holds the inserted text's length and is used as a column below: 21 in the
            // timeout_page example.
            int nextLine = insertString.Length;

            editor.BeginUpdate();
            try
            {
                lock (editor.Document)
                {
                    // Offset of column 0 of the caret line, so the new text goes in front of that
                    // line and the old line moves down.
                    var documentOffset = editor.Document.PositionToOffset(new TextLocation(0, thisLine));

                    editor.Document.Insert(documentOffset, insertString);
                    editor.Document.CommitUpdate();

                    // Moves to the caret line at that column, scrolling it into view.
                    textBox.JumpTo(thisLine, nextLine);
                }
            }
            finally
            {
                editor.EndUpdate(); // Done
                textBox.Caret.UpdateCaretPosition();
            }
            editor.Refresh();

            // We may have some text to select
            var startPosition = new TextLocation(nextLine - value.Length - 1, thisLine);
            var endPosition = new TextLocation((nextLine - 1), thisLine);

            // The selected columns run from length minus value length minus 1 to length minus 1,
            // stopping before the newline: 21 - 2 - 1 = 18 to 20 selects "60" in the example. An
            // empty value gives an empty selection just before the newline.
            textBox.SelectionManager.SetSelection(startPosition, endPosition);
            textBox.SelectionManager.FireSelectionChanged();
        }

        /// <summary>
        /// Inserts a command line for the clicked Tag in front of the caret line and selects its
        /// placeholder.
        /// </summary>
        private void InsertCommand_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;

            var menuClicked = sender as ToolStripMenuItem;
            var keyValue = menuClicked.Tag as string;

            if (string.IsNullOrEmpty(keyValue)) return;

            string lineTemplate = string.Empty;
            string selectionHighlight = string.Empty;

            // Each case supplies a template and the placeholder text put into it; pause has no
            // placeholder.
            switch (keyValue)
            {
                case "proxy":
                    lineTemplate = "proxy address={0}\n";
                    selectionHighlight = "<proxy_URL:port>";
                    break;
                case "prompt":
                    lineTemplate = "prompt {0}\n";
                    selectionHighlight = "<prompt_text> <variable_name>";
                    break;
                case "wait":
                    lineTemplate = "wait seconds={0}\n";
                    selectionHighlight = "<seconds>";
                    break;
                case "pause":
                    lineTemplate = "pause {0}\n";
                    selectionHighlight = string.Empty;
                    break;
                case "search":
                    lineTemplate = "search source={0}\n";
                    selectionHighlight = "<TXT:search_text>";
                    break;
                case "imagesearch":
                    lineTemplate = "imagesearch pos=1 image={0} confidence=95\n";
                    selectionHighlight = "<image_file>";
                    break;
                case "imageclick":
                    lineTemplate = "imageclick pos=1 image={0} confidence=95\n";
                    selectionHighlight = "<image_file>";
                    break;
                case "saveas":
                    lineTemplate = "saveas type=png folder=* file={0}\n";
                    selectionHighlight = "<file_name>";
                    break;
                default:
                    lineTemplate = string.Empty;
                    selectionHighlight = string.Empty;
                    break;
            }

            var textBox = editor.ActiveTextAreaControl;
            // The template is upper-cased before formatting, so the keywords are upper case while
            // the placeholder keeps its own case: wait gives "WAIT SECONDS=<seconds>\n".
            string insertString = string.Format(lineTemplate.ToUpperInvariant(), selectionHighlight);
            int thisLine = textBox.Caret.Line;

            // Without a placeholder both indices point at the final newline, which gives an empty
            // selection at the end of the text, for example column 6 for "PAUSE \n".
            int selectionStartIndex = insertString.Length - 1;
            int selectionLastIndex = insertString.Length - 1;

            if (!string.IsNullOrEmpty(selectionHighlight))
            {
                // With a placeholder the selection covers it: for wait, IndexOf gives 13 and the
                // end is 13 + 9 = 22.
                selectionStartIndex = insertString.IndexOf(selectionHighlight);
                selectionLastIndex = selectionHighlight.Length + selectionStartIndex;
            }

            editor.BeginUpdate();
            try
            {
                lock (editor.Document)
                {
                    var documentOffset = editor.Document.PositionToOffset(new TextLocation(0, thisLine));
                    
                    editor.Document.Insert(documentOffset, insertString);
                    editor.Document.CommitUpdate();

                    // The caret goes to the end of the placeholder, or to the end of the text
                    // before the newline.
                    textBox.JumpTo(thisLine, selectionLastIndex);
                }
            }
            finally
            {
                editor.EndUpdate(); // Done
                textBox.Caret.UpdateCaretPosition();
            }
            editor.Refresh();

            // We may have some text to select
            var startPosition = new TextLocation(selectionStartIndex, thisLine);
            var endPosition = new TextLocation(selectionLastIndex, thisLine);

            textBox.SelectionManager.SetSelection(startPosition, endPosition);
            textBox.SelectionManager.FireSelectionChanged();
        }

        /// <summary>
        /// Opens the password tool prefilled with the word under the caret, or at the start of the
        /// first selection, and inserts the tool's output at the caret on OK.
        /// </summary>
        private void miInsertPassword_Click(object sender, EventArgs e)
        {
            IDocument doc = ActiveEditor.ActiveTextAreaControl.Document;
            var menuClicked = sender as ToolStripMenuItem;
            // The Tag must name an EncryptionDirection member; Enum.Parse throws otherwise.
            var selected = (Encryptor.EncryptionDirection)Enum.Parse(typeof(Encryptor.EncryptionDirection), (menuClicked.Tag as string));

            string initialPassword = string.Empty;

            if (doc != null && !string.IsNullOrEmpty(doc.TextContent))
            {
                var currentSelection = ActiveEditor.ActiveTextAreaControl.SelectionManager.SelectionCollection.FirstOrDefault();

                int currentLine = 0;
                int currentColumn = 0;

                if (currentSelection == null)
                {
                    currentLine = ActiveEditor.ActiveTextAreaControl.Caret.Position.Line;
                    currentColumn = ActiveEditor.ActiveTextAreaControl.Caret.Position.Column;
                }
                else
                {
                    currentLine = currentSelection.StartPosition.Line;
                    currentColumn = currentSelection.StartPosition.Column;
                }

                // Any failure while finding the word, for example GetWord returning null, leaves
                // the prefill empty.
                try
                {
                    // Find the word at the caret position
                    var line = doc.GetLineSegment(currentLine);

                    initialPassword = line.GetWord(currentColumn).Word;
                }
                catch (Exception)
                { }
            }

            var result = DialogResult.None;

            using (var passwordTool = new PasswordToolForm())
            {
                // Decryption prefills the cipher-text field; encryption prefills the clear-text
                // field.
                if (selected == Encryptor.EncryptionDirection.Decryption)
                {
                    passwordTool.CipherText = initialPassword;
                }
                else
                {
                    passwordTool.ClearText = initialPassword;
                }

                result = passwordTool.ShowDialog();

                // The output is taken according to the direction the dialog held when it closed,
                // which may differ from the menu item that opened it.
                initialPassword = passwordTool.Direction == Encryptor.EncryptionDirection.Encryption
                                      ? passwordTool.CipherText
                                      : passwordTool.ClearText;
            }

            // Nothing is inserted when the dialog is not confirmed or yields an empty string.
            if (result == DialogResult.OK && !String.IsNullOrEmpty(initialPassword))
            {
                Utils.InsertText(ActiveEditor.ActiveTextAreaControl.TextArea, initialPassword);
            }
        }

    //
    // Options Menu
    //

        private void UpdateSettings()
        {
            // Copies the shared settings into the Options checkmarks; the two encoding items
            // instead reflect the active editor's Encoding.
            miOptionsShowSpaces.Checked = _editorSettings.ShowSpaces;
            miOptionsNewlines.Checked = _editorSettings.ShowEOLMarker;
            miOptionsHighlightRow.Checked = _editorSettings.LineViewerStyle == LineViewerStyle.FullRow;
            miOptionsBracket.Checked = _editorSettings.BracketMatchingStyle == BracketMatchingStyle.After;
            miOptionsEnableVirtualSpace.Checked = _editorSettings.AllowCaretBeyondEOL;
            miOptionsLineNumbers.Checked = _editorSettings.ShowLineNumbers;
            miOptionsUtf8.Checked = (ActiveEditor.Encoding == Encoding.UTF8);
            // On .NET Framework, Encoding.Default is the system's active code page, which is what
            // the ANSI item stands for.
            miOptionsAnsi.Checked = (ActiveEditor.Encoding == Encoding.Default);
        }


        /// <summary>
        /// The clicked item's Tag, utf8 or ansi, sets the active editor's encoding; any other tag
        /// leaves it unchanged.
        /// </summary>
        private void ChangeEncoding(object sender, EventArgs e)
        {
            if (ActiveEditor == null) return;

            var menuClicked = sender as ToolStripMenuItem;
            var keyValue = menuClicked.Tag as string;

            var initialEncoding = ActiveEditor.Encoding;

            switch (keyValue)
            {
                case "utf8":
                    ActiveEditor.Encoding = Encoding.UTF8;
                    break;

                case "ansi":
                    ActiveEditor.Encoding = Encoding.Default;
                    break;
            }

            UpdateSettings();
            // A real change marks the tab modified, so the next save rewrites the file in the new
            // encoding.
            if (initialEncoding != ActiveEditor.Encoding)
                SetModifiedFlag(ActiveEditor, true);
        }

    private void miOptionsSplit_Click(object sender, EventArgs e)
    {
      if (ActiveEditor == null)
        return;
      // Toggles the library's split view of the active editor.
      ActiveEditor.Split();
    }

    private void miOptionsShowSpaces_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
            // Spaces and tabs are toggled together, both set from the inverse of ShowSpaces.
            editor.ShowSpaces = editor.ShowTabs = !editor.ShowSpaces;
            UpdateSettings();
        }

    private void miOptionsNewlines_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
            editor.ShowEOLMarkers = !editor.ShowEOLMarkers;
            UpdateSettings();
        }

    private void miOptionsHighlightRow_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
            // Alternates between full-row highlight and none.
            editor.LineViewerStyle = editor.LineViewerStyle == LineViewerStyle.None ? LineViewerStyle.FullRow : LineViewerStyle.None;
            UpdateSettings();
        }

    private void miOptionsBracket_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
            // Alternates between After and Before; only After shows the menu check.
            editor.BracketMatchingStyle = editor.BracketMatchingStyle == BracketMatchingStyle.After ? BracketMatchingStyle.Before : BracketMatchingStyle.After;
            UpdateSettings();
        }

    private void miOptionsEnableVirtualSpace_Click(object sender, EventArgs e)
    {
      if (ActiveEditor == null)
        return;

      var editor = ActiveEditor;
      editor.AllowCaretBeyondEOL = !editor.AllowCaretBeyondEOL;
      UpdateSettings();
    }

    private void miOptionsLineNumbers_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
            editor.ShowLineNumbers = !editor.ShowLineNumbers;
            UpdateSettings();
        }

    private void miOptionsTabSize_Click(object sender, EventArgs e)
    {
      if (ActiveEditor == null)
        return;

      string value = InputBox.Show("Specify the desired tab width.", "Tab size", _editorSettings.TabIndent.ToString());
      int result;
      // Accepts only an integer that Globals.IsInRange allows for 1 and 32; cancelling or any
      // other input leaves the tab width unchanged without a message.
      if (value != null && int.TryParse(value, out result) && Globals.IsInRange(result, 1, 32))
      {
        // Written through the editor, whose properties object is shared by all tabs.
        ActiveEditor.TabIndent = result;
      }
    }

    private void miOptionsFont_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
            // The dialog starts from the current font.
            fontDialog.Font = editor.Font;

            if (fontDialog.ShowDialog(this) == DialogResult.OK)
            {
                editor.Font = fontDialog.Font;
                UpdateSettings();
            }
        }

        /// <summary>
        /// Sends the whole macro, the lines of the selection, or everything from the caret or
        /// selection start to the end, as an inline CODE: script played in the browser chosen under
        /// Play In.
        /// </summary>
        private void miPlay_Click(object sender, EventArgs e)
        {
            // Make sure we're in valdaNia editor mode
            if (ActiveEditor == null) return;
            // Only tabs whose highlighting strategy name contains "valdaNia" can be played.
            string editorSyntax = ActiveEditor.Document.HighlightingStrategy.Name;
            if (!editorSyntax.Contains("valdaNia"))
            {
                MessageBox.Show("Play selection only supports valdaNia macros", MsgBoxCaption, MessageBoxButtons.OK);
                return;
            }

            var menuClicked = sender as ToolStripMenuItem;
            var keyClicked = menuClicked.Tag as string;

            var command = new StringBuilder();

            var selection = ActiveEditor.ActiveTextAreaControl.SelectionManager.SelectionCollection.FirstOrDefault();
            var doc = ActiveEditor.ActiveTextAreaControl.Document;
            int startLine = 0;
            // The defaults cover the whole document, which is what the macro tag uses.
            int endLine = doc.TotalNumberOfLines - 1;

            switch (keyClicked)
            {
                case "macro":
                    break;

                case "selection":
                    // Without a selection only the caret line is played; with one, whole lines
                    // from the selection's first line to its last are sent.
                    if (selection == null)
                    {
                        startLine = ActiveEditor.ActiveTextAreaControl.Caret.Position.Line;
                        endLine = startLine;
                    }
                    else
                    {
                        startLine = selection.StartPosition.Line;
                        endLine = selection.EndPosition.Line;
                    }
                    break;

                case "toEnd":
                    // toEnd keeps endLine at the last line and starts at the caret or the
                    // selection start.
                    if (selection == null)
                    {
                        startLine = ActiveEditor.ActiveTextAreaControl.Caret.Position.Line;
                    }
                    else
                    {
                        startLine = selection.StartPosition.Line;
                    }
                    break;
            }

            command.AppendLine("CODE:SET !EXTRACT_TEST_POPUP YES");
            command.AppendLine("SET !LINENUMBER_DELTA " + (startLine - 2).ToString());

            for (int i = startLine; i <= endLine; ++i)
            {
                // Lines are copied whole, so a selection that starts or ends mid-line still plays
                // its full lines.
                command.AppendLine(doc.GetText(doc.GetLineSegment(i)));
            }

            string savedTitle = Text;

            // The title shows what is playing and is restored in finally whatever the outcome.
            Text = savedTitle + String.Format(" - Playing{0} macro {1}", (keyClicked == "macro") ? "" : " selection of", Path.GetFileName(ActiveEditor.FileName));

            // When several Play In items are checked, the last test wins: miPlayIE over miPlayFx
            // over miPlayCr; with none checked the argument stays empty.
            string activeBrowser = string.Empty;
            if (miPlayCr.Checked)
                activeBrowser = "-cr";
            if (miPlayFx.Checked)
                activeBrowser = "-fx";
            if (miPlayIE.Checked)
            {
                // The IE item maps to -ie only when CallingBrowser is IePlugin; any other caller
                // uses -ie_ext.
                if (CallingBrowser == BrowserType.IePlugin)
                {
                    activeBrowser = "-ie";
                }
                else
                {
                    // Coming from the sidebar or something else
                    activeBrowser = "-ie_ext";
                }
            }

            try
            {
                // valdaNiaBrowser is disposed at the end of the using block, whether play succeeds
                // or returns early.
                using (var iim = new valdaNiaBrowser())
                {
                    int iret = 1;

                    iret = iim.Instance.iimInit(activeBrowser, false, 5, "", "", 30);
                    if (iret != 1)
                    {
                        MessageBox.Show(string.Format("Error opening valdaNia in the chosen browser. Please make sure you have valdaNia installed in that browser"), MsgBoxCaption, MessageBoxButtons.OK);
                        return;
                    }

                    int isret = iim.Instance.iimDisplay("Playing from editor", 10);

                    isret = iim.Instance.iimPlay(command.ToString(), 600); //  Wait up to 10 minutes
                    if (isret != 1)
                    {
                        // Shows the play return code together with the text from iimGetLastError.
                        MessageBox.Show(string.Format("Play result =  {0} -> {1}", isret.ToString(), iim.Instance.iimGetLastError()), MsgBoxCaption, MessageBoxButtons.OK);
                        return;
                    }
                }
            }
            catch (Exception)
            {
                // Also reached when the COM object cannot be created, since that happens in
                // valdaNiaBrowser's field initializer.
                MessageBox.Show("Sorry, it seems that your valdaNia installation does not contain the necessary modules to play a macro.", MsgBoxCaption, MessageBoxButtons.OK);
            }
            finally
            {
                Text = savedTitle;
            }
        }

        /// <summary>
        /// Appends user-entered text to the end of the active document on a new line.
        /// </summary>
        private void miPlayAppend_Click(object sender, EventArgs e)
        {
            if (ActiveEditor != null)
            {
                string command = InputBox.Show("Specify text to append", "Test to Append Recorded", (string)null);

                if (!string.IsNullOrEmpty(command))
                {
                    string text = ActiveEditor.Document.TextContent;
                    // With text "A" and input "B" the result is "A" + Environment.NewLine + "B";
                    // an empty document, or one already ending in a newline, gets "B" appended
                    // directly.
                    if (string.IsNullOrEmpty(text) || text.EndsWith(Environment.NewLine))
                    {
                        // If we have end of line, then simply append the bit, because it's already a new command
                        ActiveEditor.Document.TextContent += command;
                    }
                    else
                    {
                        ActiveEditor.Document.TextContent += Environment.NewLine + command;
                    }
                }
            }
        }
        

    //
    // Util
    //


    //
    // Event handlers
    //


        private void miPlayIn_Click(object sender, EventArgs e)
        {
            // Hands the clicked Play In item to UpdatePlayInItems, as the CallingBrowser setter
            // does for the caller's browser.
            var thisBrowser = (sender as ToolStripMenuItem);

            UpdatePlayInItems(thisBrowser);
        }



  }
}

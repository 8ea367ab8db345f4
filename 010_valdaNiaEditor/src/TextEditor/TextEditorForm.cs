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
  internal class TextEditorForm : Form
  {
    //
    // Private
    //
    private const string MsgBoxCaption = "valdaNia Editor";
    /// <summary>
    /// Set only at the end of the file-loading constructor. Until then the tab Enter handler skips
    /// its BeginInvoke, which would throw InvalidOperationException while the form has no window
    /// handle.
    /// </summary>
    private readonly bool _canInvoke;
    private string _datasourceFolder;
    private static readonly Regex _pictureRegex = new Regex(".*\\.(?:png|jpg|bmp)\\b", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    private ITextEditorProperties _editorSettings;
    private BrowserType _callingBrowser;
    private static Dictionary<string, EditorFileWatcher> _allGuards = new Dictionary<string, EditorFileWatcher>();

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
    /// Registers the JavaScript highlighting from the embedded definition, picks the datasource
    /// folder, and opens the given files or a blank tab. openLine only applies when exactly one
    /// file is given.
    /// </summary>
    internal TextEditorForm(ICollection<string> filesList, string datasource, int openLine)
      : this()
    {
      // Setup the syntax mode for JavaScript :

      var jsSyntaxMode = new SyntaxMode("JavaScript.xshd", "JavaScript", ".js");

      using (var stringStream = new StringReader(Resources.JavaScript))
      {
        using (var reader = new XmlTextReader(stringStream))
        {
          var highlightingStrategy = HighlightingDefinitionParser.Parse(jsSyntaxMode, reader);
          // References inside the definition must be resolved before the strategy is registered.
          highlightingStrategy.ResolveReferences();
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
        AddNewTextEditor("New file", true);
      }

      _canInvoke = true;
    }

        /// <summary>
        /// One find form serves every tab; ShowFor points it at the current editor.
        /// </summary>
        private FindAndReplaceForm _findForm = new FindAndReplaceForm();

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
                // Each tab page contributes its editor controls, in tab order.
                return fileTabs.Controls.Cast<TabPage>().SelectMany(t => t.Controls.OfType<TextEditorControl>(), (t, c) => c);
            }
        }

        internal TextEditorControl ActiveEditor
        {
            get
            {
                // Null when no tab is open. The setter does nothing if no tab holds the given
                // editor.
                return fileTabs.TabPages.Count == 0
                  ? null
                  : fileTabs.SelectedTab.Controls.OfType<TextEditorControl>().FirstOrDefault();
            }
            set
            {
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
                // UpdatePlayInItems toggles the item, so assigning the browser whose item is
                // already checked unchecks it. Other values change no menu item but are still
                // stored.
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
            // Extensions are compared case-sensitively; anything else gets the default strategy.
            editor.Document.HighlightingStrategy =
              (ext == ".iim") ? (IHighlightingStrategy)new valdaNiaHighlightingStrategy() :
              (ext == ".vbs") ? HighlightingStrategyFactory.CreateHighlightingStrategy("VBNET") :
              (ext == ".js") ? HighlightingStrategyFactory.CreateHighlightingStrategy("JavaScript") :
                                        HighlightingStrategyFactory.CreateHighlightingStrategy();

            Refresh();
        }

    //
    // Tooltip events
    //
    private void TextArea_TooltipRequested(object sender, ToolTipRequestEventArgs e)
    {
      TextArea textArea = sender as TextArea;
      if (textArea == null) 
        return;
      CustomizedToolTip toolTip = textArea.Tag as CustomizedToolTip;
      if (toolTip == null) 
        return;

      if (!e.InDocument)
        return;

      // The previous tip, image included, is cleared on every request, so a tip never outlives the
      // word it was for.
      toolTip.Image = null;
      toolTip.RemoveAll();

      // The mouse may sit below the last line of the document; such positions are ignored.
      if (e.LogicalPosition.Line < 0 || e.LogicalPosition.Line >= textArea.Document.TotalNumberOfLines)
        return;

      LineSegment line = textArea.Document.GetLineSegment(e.LogicalPosition.Line);
      if (line.Words == null) 
        return;

      var word = line.GetWord(e.LogicalPosition.Column);
      if (word == null) 
        return;

      var passwordValues = new[] { "ONLOGIN", "USER", "PASSWORD" };
      var words = from piece in line.Words
                  select new
                  {
                    sub = piece,                  
                    upperWord = piece.Word.ToUpperInvariant()
                  } into c
                  select c.upperWord;

      // The line's words are joined with single spaces below, so each \s matches exactly one
      // joining space between separate words.
      var regularExpression = new Regex(@"TYPE\s=\sINPUT\s:\sPASSWORD", RegexOptions.IgnoreCase);
      string pictureCommand = String.Join(" ", words.ToArray()).ToUpperInvariant();
      // A word counts as password-related in four cases: CONTENT on a TYPE=INPUT:PASSWORD line,
      // PASSWORD on a line that also holds ONLOGIN and USER, !ENCRYPTION, or an already encrypted
      // value.
      bool matches = (regularExpression.IsMatch(pictureCommand) && word.Word.ToUpperInvariant() == "CONTENT") ||
                   (!passwordValues.Except(words).Any() && (word.Word.ToUpperInvariant() == "PASSWORD")) ||
                    word.Word.ToUpperInvariant() == "!ENCRYPTION" || Encryptor.IsEncrypted(word.Word);
      if (matches)
      {
        SetPasswordTooltip(textArea, toolTip);
        return;
      }

      Match match = _pictureRegex.Match(word.Word);
      if (match.Success)
      {
        SetPictureTooltip(textArea, toolTip, match.Value, line, line.Words.IndexOf(word));
      }
    }

    private void SetPasswordTooltip(TextArea area, CustomizedToolTip tooltip)
    {
      tooltip.AutoSize = true;
      tooltip.IsBalloon = true;

      tooltip.SetToolTip(area, "Encrypt or change encrypted passwords using the Password Tool in the Insert Menu.");
    }

    private void SetPictureTooltip(TextArea area, CustomizedToolTip tooltip, string filename, LineSegment line, int idx)
    {
      tooltip.AutoSize = false;
      tooltip.IsBalloon = false;

      bool removeOnError = true;

      try
      {
        if (filename.StartsWith("\""))
        {
          // Drops the opening quote and unescapes \". The closing quote lies outside the match,
          // which ends at the extension.
          filename = filename.Substring(1).Replace("\\\"", "\"");
        }

        // This is a horrible hack. Since the datasource command syntax says that one can only specify a filename and not an absolute path
        // I am left to making this hack to try and tease out the filename.
        // Ultimately what needs to happen is that we need to figure out a robust way of getting to the beginning of the command word
        while (!File.Exists(Path.Combine(_datasourceFolder, filename)))
        {
          // Each step tries the previous word alone, with <SP> turned back into a space. Running
          // out of words ends without a tip.
          idx--;
          // This return happens inside the try, so the finally block still clears the tooltip.
          if (idx < 0) return;
          filename = line.Words[idx].Word.Replace("<SP>", " ");
        }

        filename = Path.Combine(_datasourceFolder, filename);

        tooltip.SetToolTip(ActiveEditor.ActiveTextAreaControl.TextArea, Path.GetFileName(filename));
        tooltip.Image = Image.FromFile(filename);

        // The tooltip box is kept between 100 and 300 pixels on each side. A 50 by 800 image gives
        // a 100 by 300 box.
        int height = tooltip.Image.Height < 100 ? 100 : tooltip.Image.Height;
        int width = tooltip.Image.Width < 100 ? 100 : tooltip.Image.Width;

        height = height > 300 ? 300 : height;
        width = width > 300 ? 300 : width;

        tooltip.Size = new Size(width, height);

        // Set only once everything above has succeeded. Any exception or early return leaves it
        // true, and the finally block disposes the image and clears the tip.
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
          if (tooltip.Image != null)
          {
            tooltip.Image.Dispose();
            tooltip.Image = null;
          }
          tooltip.RemoveAll();
        }
      }
    }

    internal void OpenSync(string callingBrowser, IEnumerable<string> files, string datasource, int line = 0)
    {
      // Calls that arrive while the form is being torn down are dropped, since BeginInvoke needs a
      // live handle.
      if (Disposing || IsDisposed) return;
      // The work is posted with BeginInvoke, so this may be called from any thread and returns
      // before the files are open. files is enumerated inside the delegate, so the caller must not
      // change it afterwards.
      var doWork = new MethodInvoker(() =>
        {
          if (!String.IsNullOrEmpty(datasource))
          {
            _datasourceFolder = datasource;
          }

          if (WindowState == FormWindowState.Minimized)
          {
            WindowState = FormWindowState.Normal;
          }

          Activate();
          BringToFront();
          UpdateZOrder();
          Focus();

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
      // A lone tab that is empty and has never been named is the placeholder from startup or New.
      // It is removed so the opened files take its place instead of sitting beside it.
      if (fileTabs.TabPages.Count == 1 && 
        this.ActiveEditor.Document.TextLength == 0 && 
        String.IsNullOrEmpty(this.ActiveEditor.FileName))
      {
        // Then we need to reset the current text editor
        RemoveTextEditor(this.ActiveEditor);
      }

      foreach (string fn in fns)
      {
        // Full paths are compared so that relative and absolute spellings of the same file find
        // the same tab. Unsaved editors have a null FileName and are skipped.
        string fileFullPath = Path.GetFullPath(fn);
        bool addEditor = true;
        foreach (TextEditorControl editor in AllEditors)
        {
          if (editor.FileName != null && Path.GetFullPath(editor.FileName) == fileFullPath)
          {
            if (IsModified(editor))
            {
              DialogResult result = MessageBox.Show(string.Format("File {0} is already open. Do you want to reload it?\n\nChoose Yes to reload, No to open in a new tab or Cancel to cancel opening", fn), MsgBoxCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);

              switch (result)
              {
                case DialogResult.Yes:
                  LoadFileInEditor(editor, fn);
                  addEditor = false;
                  break;
                // No leaves addEditor set, so the file is opened a second time in a new tab below.
                case DialogResult.No:
                  break;
                default:
                  addEditor = false;
                  break;
              }
            }
            else
            {
              LoadFileInEditor(editor, fn);
              addEditor = false;
            }

            SelectLine(editor, line);
            ActiveEditor = editor;
            break;
          }
        }

        if (addEditor)
        {
          TextEditorControl editor = AddNewTextEditor(Path.GetFileName(fn), Path.GetExtension(fn) == ".iim");
          LoadFileInEditor(editor, fn);
          SelectLine(editor, line);
          ActiveEditor = editor;
          btnClose.Visible = ActiveEditor != null;
        }
      }
    }

    private void LoadFileInEditor(TextEditorControl editor, String filename)
    {
      try
      {
        // Dropping any existing watcher first lets SetFileWatcher add a fresh one without hitting
        // a duplicate key. It also keeps the old watcher from reporting this load as an outside
        // change.
        RemoveFileWatcher(filename);
        editor.LoadFile(filename);
        UpdateSettings();
        // Loading raises DocumentChanged, which marks the tab modified, so this must come after
        // LoadFile to clear that mark.
        SetModifiedFlag(editor, false);
        SetHighlightingStrategy(editor, Path.GetExtension(filename));
        SetFileWatcher(editor, filename);
      }
      // File was removed after fileTabs.SelectedIndexChanged
      catch (IOException ex)
      {
        MessageBox.Show(string.Format("Exception {0} occurred: {1}", ex.GetType().Name, ex.Message), MsgBoxCaption, MessageBoxButtons.OK);
        RemoveFileWatcher(filename);
        RemoveTextEditor(editor);
      }
    }

    private void SelectLine(TextEditorControl editor, int line)
    {
      if (line > 0)
      {
        // line is one-based, and the selection runs from the start of that line to the start of
        // the next. Zero or less leaves the caret alone.
        editor.ActiveTextAreaControl.SelectionManager.SetSelection(new TextLocation(0, line - 1), new TextLocation(0, line));
        editor.ActiveTextAreaControl.SelectionManager.FireSelectionChanged();
        editor.ActiveTextAreaControl.Caret.Position = new TextLocation(0, line - 1);
      }
    }

    private void RemoveFileWatcher(string filename)
    {
      if (String.IsNullOrEmpty(filename)) return;

      EditorFileWatcher status = null;
      if (_allGuards.TryGetValue(filename, out status))
      {
        // Turning events off before the entry is removed keeps the watcher from raising anything
        // for a file that is no longer tracked.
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

      var status = new EditorFileWatcher(filename, editor);

      status.FSWatcher.EnableRaisingEvents = true;
      status.FSWatcher.Changed += FileChanged;
      status.FSWatcher.Deleted += FileChanged;
      status.FSWatcher.Renamed += FileRenamed;

      // Dictionary.Add throws ArgumentException for a name already present, so callers call
      // RemoveFileWatcher first. The dictionary holds at most one watcher per name.
      _allGuards.Add(filename, status);
    }

    private void FileRenamed(object sender, RenamedEventArgs e)
    {
      String filename = e.OldFullPath;
      EditorFileWatcher status = null;

      if (!_allGuards.TryGetValue(filename, out status))
      {
        return;
      }

      // The prompt below is modal but still pumps messages, and the watcher's events are
      // marshalled to the UI thread. So another Renamed event for the same file can arrive while
      // the prompt is open. The lock cannot stop that, because Monitor is reentrant on the same
      // thread; this flag is what drops the nested call.
      if (status.IsWaitingOnRenamed)
      {
        return;
      }

      lock (status.watcherLock)
      {
        DateTime lastWriteTime = File.GetLastWriteTime(filename);
        status.LastRead = lastWriteTime;

        if (e.ChangeType == WatcherChangeTypes.Renamed)
        {
          status.IsWaitingOnRenamed = true;
          DialogResult result = MessageBox.Show(this, string.Format("File {0} no longer exists. Do you want to leave it in the editor?", filename), MsgBoxCaption, MessageBoxButtons.YesNo);
          status.IsWaitingOnRenamed = false;
          if (result == DialogResult.No)
          {
            RemoveFileWatcher(filename);
            RemoveTextEditor(status.Editor);
          }
          else
          {
            // Keeping the text marks the tab modified, so closing it later offers to save.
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

      // Same reason as in FileRenamed: this flag, not the lock, keeps a second prompt from opening
      // while the first is still showing.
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
          // Several Changed events can arrive for one write. Comparing against LastRead makes the
          // later ones for the same write time return without prompting.
          if (lastWriteTime == status.LastRead)
          {
            return;
          }
          status.LastRead = lastWriteTime;
          status.IsWaitingOnChanged = true;
          DialogResult result = MessageBox.Show(this, string.Format("File {0} has been changed outside the editor. Do you want to reload it?", filename), MsgBoxCaption, MessageBoxButtons.YesNo);
          status.IsWaitingOnChanged = false;
          if (result == DialogResult.Yes)
          {
            // Removing it first keeps the reload itself from being reported as another outside
            // change.
            RemoveFileWatcher(filename);
            LoadFileInEditor(status.Editor, filename);
          }
        }

        if (e.ChangeType == WatcherChangeTypes.Deleted)
        {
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
            // As for a rename, the text stays and the tab is marked modified, so closing it offers
            // to save.
            SetModifiedFlag(status.Editor, true);
          }
        }
      }
    }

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

      RemoveFileWatcher(ActiveEditor.FileName);
      RemoveTextEditor(ActiveEditor);

      // Closing the last tab closes the whole form.
      if (ActiveEditor == null)
        Close();
    }

    private TextEditorControl AddNewTextEditor(string title, bool iimSyntax)
    {
      TabPage tabPage = new TabPage(title);
      TextEditorControl editor = new TextEditorControl();

      if (iimSyntax)
      {
        editor.Document.HighlightingStrategy = new valdaNiaHighlightingStrategy();

        var tip = new CustomizedToolTip { AutomaticDelay = 150 };
        editor.ActiveTextAreaControl.TextArea.Tag = tip;
        editor.ActiveTextAreaControl.TextArea.ToolTipRequest += TextArea_TooltipRequested;
      }

      var scrollBar = editor.ActiveTextAreaControl.VScrollBar;
      // The scrollbar shows only when the content is taller than the view. The handler below keeps
      // that true on resize, scroll and each committed update.
      scrollBar.Visible = scrollBar.Height < scrollBar.Maximum;

      editor.Dock = DockStyle.Fill;
      editor.IsReadOnly = false;

      EventHandler scrollBarLocalChange =
        (sender, e) => scrollBar.Visible = scrollBar.Height < scrollBar.Maximum;

      scrollBar.SizeChanged += scrollBarLocalChange;
      scrollBar.ValueChanged += scrollBarLocalChange;
      editor.Document.UpdateCommited += scrollBarLocalChange;

      // Every document change adds the "*" mark, including loads and assignments to Text. Callers
      // that load or save clear it afterwards.
      editor.Document.DocumentChanged +=
        (sender, e) => SetModifiedFlag(editor, true);

      tabPage.Enter += (sender, e) =>
      {
        var p = (TabPage)sender;
        // Focus is deferred so it runs after the tab switch has finished. Controls[0] is the
        // editor added below.
        if (_canInvoke) p.BeginInvoke(new Action<TabPage>(x => x.Controls[0].Focus()), p);
      };

      editor.Padding = new Padding(5);

      tabPage.Controls.Add(editor);
      fileTabs.Controls.Add(tabPage);

      // The first editor's properties object becomes the shared settings, and every later editor
      // is given that same object. So the Options menu and UpdateSettings read one set of values
      // for all tabs.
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

    private static void RemoveTextEditor(TextEditorControl editor)
    {
      // editor.Parent is the TabPage and its parent is the TabControl, so this removes the whole
      // tab. It leaves the file watcher alone; callers remove that themselves.
      editor.Parent.Parent.Controls.Remove(editor.Parent);
    }

    private bool DoSave(TextEditorControl editor)
    {
      if (String.IsNullOrEmpty(editor.FileName))
      {
        return DoSaveAs(editor);
      }

      try
      {
        EditorFileWatcher status = null;
        bool hasGuard = _allGuards.TryGetValue(editor.FileName, out status);

        // Our own write would otherwise raise a Changed event and ask the user to reload the file
        // just saved.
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
          SetFileWatcher(editor, editor.FileName);
        }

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
      saveFileDialog.FileName = editor.FileName;

      string ext = null;
      if (editor.FileName != null)
      {
        ext = Path.GetExtension(editor.FileName);
      }
      else
      {
        // An unnamed editor takes its extension from the highlighting strategy, so an exported
        // script gets its own file type preselected.
        var extensions = editor.Document.HighlightingStrategy.Extensions;
        if (extensions != null && extensions.Length > 0)
        {
          ext = extensions[0];
        }
      }

      if (ext != null)
      {
        ext = "*" + ext;
        // Filter strings alternate description and pattern, so patterns sit at odd indices, and
        // FilterIndex is one-based. "*.iim" is at index 3 in the save filter, giving 3 / 2 + 1 =
        // 2. With no match the previous FilterIndex is kept.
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
          // The watcher is dropped under the old name and set up under the new one. The tab title
          // is read back after SaveFile so it shows the new name.
          RemoveFileWatcher(editor.FileName);
          editor.SaveFile(saveFileDialog.FileName);
          SetFileWatcher(editor, saveFileDialog.FileName);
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
      return false;
    }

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

        //
        // File Menu
        //

        private void miFileNew_Click(object sender, EventArgs e)
    {
      AddNewTextEditor("New file", true);
    }

    private void miFileOpen_Click(object sender, EventArgs e)
    {
      if (openFileDialog.ShowDialog() == DialogResult.OK)
      {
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

    private void Export_Opening(object sender, EventArgs e)
    {
            bool someText = false;

            // Only export is the text is non-empty and only when valdaNia is the handler
            if (ActiveEditor != null && ActiveEditor.ActiveTextAreaControl != null)
            {
                someText = !string.IsNullOrEmpty(ActiveEditor.ActiveTextAreaControl.Document.TextContent);
            }

            string editorSyntax = ActiveEditor.Document.HighlightingStrategy.Name;
            someText = someText && editorSyntax.Contains("valdaNia");

            var thisItem = sender as ToolStripMenuItem;
            foreach (var child in thisItem.DropDownItems)
            {
                var tsmi = child as ToolStripMenuItem;
                tsmi.Enabled = someText;
            }
        }

        private void DoEditAction(TextEditorControl editor, IEditAction action)
        {
            if (editor != null && action != null)
            {
                var textArea = editor.ActiveTextAreaControl.TextArea;
                editor.BeginUpdate();

                try
                {
                    // The document is locked and redraw is batched for the action. EndUpdate and
                    // the caret update run in finally, so a throwing action still leaves the
                    // editor repainting.
                    lock (editor.Document)
                    {
                        action.Execute(textArea);
                        if (textArea.SelectionManager.HasSomethingSelected && textArea.AutoClearSelection
                          && textArea.Document.TextEditorProperties.DocumentSelectionMode == DocumentSelectionMode.Normal)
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

        private void ConvertToClipboard(object sender, EventArgs e)
        {
            if (ActiveEditor == null || ActiveEditor.ActiveTextAreaControl == null) return;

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
      DoEditAction(ActiveEditor, new ToggleLineComment());
    }

    private void miEditCut_Click(object sender, EventArgs e)
    {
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
      // Searches again for the last text entered in the shared find form.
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
        // The icon bar is shown only while at least one bookmark exists.
        editor.IsIconBarVisible = editor.Document.BookmarkManager.Marks.Count > 0;
      }
    }

    private void miEditNextBookmark_Click(object sender, EventArgs e)
    {
      DoEditAction(ActiveEditor, new GotoNextBookmark(bookmark => true));
    }

    private void miEditPrevBookmark_Click(object sender, EventArgs e)
    {
      DoEditAction(ActiveEditor, new GotoPrevBookmark(bookmark => true));
    }

    private void miEditUndo_Click(object sender, EventArgs e)
    {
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


    private void InsertVariable_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
            // The key from the menu tag is uppercased and the value appended verbatim, so
            // "timeout_page" gives "SET !TIMEOUT_PAGE 60\n".
            const string lineTemplate = "SET !{0} {1}\n";

            var menuClicked = sender as ToolStripMenuItem;
            var keyValue = menuClicked.Tag as string;

            if (string.IsNullOrEmpty(keyValue)) return;

            string value = string.Empty;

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
            string insertString = string.Format(lineTemplate, keyValue.ToUpperInvariant(), value);
            int thisLine = textBox.Caret.Line;

            // The value sits just before the trailing "\n". For "SET !LOOP 1\n" (length 12, value
            // length 1) the selection below runs from column 10 to 11, covering "1". An empty
            // value gives an empty selection at the end of the line.
            int nextLine = insertString.Length;

            editor.BeginUpdate();
            try
            {
                lock (editor.Document)
                {
                    // Inserting at column 0 of the caret's line puts the new line above it and
                    // pushes the current line down.
                    var documentOffset = editor.Document.PositionToOffset(new TextLocation(0, thisLine));

                    editor.Document.Insert(documentOffset, insertString);
                    editor.Document.CommitUpdate();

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

            textBox.SelectionManager.SetSelection(startPosition, endPosition);
            textBox.SelectionManager.FireSelectionChanged();
        }

        private void InsertCommand_Click(object sender, EventArgs e)
        {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;

            var menuClicked = sender as ToolStripMenuItem;
            var keyValue = menuClicked.Tag as string;

            if (string.IsNullOrEmpty(keyValue)) return;

            string lineTemplate = string.Empty;
            string selectionHighlight = string.Empty;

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
            // The template is uppercased before formatting so the placeholder keeps its own case
            // and IndexOf below finds it exactly.
            string insertString = string.Format(lineTemplate.ToUpperInvariant(), selectionHighlight);
            int thisLine = textBox.Caret.Line;

            // With no placeholder, as for pause, both ends point at the last character before
            // "\n". "PAUSE \n" puts the caret at column 6, after the space.
            int selectionStartIndex = insertString.Length - 1;
            int selectionLastIndex = insertString.Length - 1;

            if (!string.IsNullOrEmpty(selectionHighlight))
            {
                // For "PROXY ADDRESS=<proxy_URL:port>\n" the placeholder starts at column 14 and
                // is 16 characters long, so columns 14 to 30 are selected.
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

        private void miInsertPassword_Click(object sender, EventArgs e)
        {
            IDocument doc = ActiveEditor.ActiveTextAreaControl.Document;
            var menuClicked = sender as ToolStripMenuItem;
            // Tag holds "Encryption" or "Decryption". Enum.Parse is case-sensitive and throws
            // ArgumentException for any other text.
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

                try
                {
                    // Find the word at the caret position
                    var line = doc.GetLineSegment(currentLine);

                    // GetWord may fail at positions without a word; the catch then leaves the
                    // dialog empty.
                    initialPassword = line.GetWord(currentColumn).Word;
                }
                catch (Exception)
                { }
            }

            var result = DialogResult.None;

            using (var passwordTool = new PasswordToolForm())
            {
                if (selected == Encryptor.EncryptionDirection.Decryption)
                {
                    passwordTool.CipherText = initialPassword;
                }
                else
                {
                    passwordTool.ClearText = initialPassword;
                }

                result = passwordTool.ShowDialog();

                // The dialog's direction after it closes decides which text is inserted, so the
                // user may switch direction inside the tool.
                initialPassword = passwordTool.Direction == Encryptor.EncryptionDirection.Encryption
                                      ? passwordTool.CipherText
                                      : passwordTool.ClearText;
            }

            // Nothing is inserted on cancel or when the result is empty.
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
            miOptionsShowSpaces.Checked = _editorSettings.ShowSpaces;
            miOptionsNewlines.Checked = _editorSettings.ShowEOLMarker;
            miOptionsHighlightRow.Checked = _editorSettings.LineViewerStyle == LineViewerStyle.FullRow;
            miOptionsBracket.Checked = _editorSettings.BracketMatchingStyle == BracketMatchingStyle.After;
            miOptionsEnableVirtualSpace.Checked = _editorSettings.AllowCaretBeyondEOL;
            miOptionsLineNumbers.Checked = _editorSettings.ShowLineNumbers;
            miOptionsUtf8.Checked = (ActiveEditor.Encoding == Encoding.UTF8);
            miOptionsAnsi.Checked = (ActiveEditor.Encoding == Encoding.Default);
        }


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
            SetModifiedFlag(ActiveEditor, !(initialEncoding == ActiveEditor.Encoding));
        }

    private void miOptionsSplit_Click(object sender, EventArgs e)
    {
      if (ActiveEditor == null)
        return;
      ActiveEditor.Split();
    }

    private void miOptionsShowSpaces_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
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
            editor.LineViewerStyle = editor.LineViewerStyle == LineViewerStyle.None ? LineViewerStyle.FullRow : LineViewerStyle.None;
            UpdateSettings();
        }

    private void miOptionsBracket_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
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

      // Input that is not an integer or fails the range check is ignored without a message. The
      // new width goes to the active editor's TabIndent.
      string value = InputBox.Show("Specify the desired tab width.", "Tab size", _editorSettings.TabIndent.ToString());
      int result;
      if (value != null && int.TryParse(value, out result) && Globals.IsInRange(result, 1, 32))
      {
        ActiveEditor.TabIndent = result;
      }
    }

    private void miOptionsFont_Click(object sender, EventArgs e)
    {
            if (ActiveEditor == null) return;

            var editor = ActiveEditor;
            fontDialog.Font = editor.Font;

            if (fontDialog.ShowDialog(this) == DialogResult.OK)
            {
                editor.Font = fontDialog.Font;
                UpdateSettings();
            }
        }

        private void miPlay_Click(object sender, EventArgs e)
        {
            // Make sure we're in valdaNia editor mode
            if (ActiveEditor == null) return;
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
            // "macro" plays every line. "selection" plays the selected lines or the caret's line.
            // "toEnd" plays from there to the last line.
            int endLine = doc.TotalNumberOfLines - 1;

            switch (keyClicked)
            {
                case "macro":
                    break;

                case "selection":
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
                command.AppendLine(doc.GetText(doc.GetLineSegment(i)));
            }

            string savedTitle = Text;

            Text = savedTitle + String.Format(" - Playing{0} macro {1}", (keyClicked == "macro") ? "" : " selection of", Path.GetFileName(ActiveEditor.FileName));

            string activeBrowser = string.Empty;
            // If several items are checked, the later test wins. With none checked, the empty
            // string is passed to iimInit.
            if (miPlayCr.Checked)
                activeBrowser = "-cr";
            if (miPlayFx.Checked)
                activeBrowser = "-fx";
            if (miPlayIE.Checked)
            {
                // Only the IePlugin caller uses "-ie"; the sidebar and any other caller get
                // "-ie_ext".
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
                // Dispose releases the COM object even on the early returns below.
                using (var iim = new valdaNiaBrowser())
                {
                    int iret = 1;

                    iret = iim.Instance.iimInit(activeBrowser, false, 5, "", "", 30);
                    // Only a return value of 1 is treated as success.
                    if (iret != 1)
                    {
                        MessageBox.Show(string.Format("Error opening valdaNia in the chosen browser. Please make sure you have valdaNia installed in that browser"), MsgBoxCaption, MessageBoxButtons.OK);
                        return;
                    }

                    int isret = iim.Instance.iimDisplay("Playing from editor", 10);

                    isret = iim.Instance.iimPlay(command.ToString(), 600); //  Wait up to 10 minutes
                    if (isret != 1)
                    {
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
                // The playing suffix is taken off the title whatever the outcome.
                Text = savedTitle;
            }
        }

        private void miPlayAppend_Click(object sender, EventArgs e)
        {
            if (ActiveEditor != null)
            {
                string command = InputBox.Show("Specify text to append", "Test to Append Recorded", (string)null);

                if (!string.IsNullOrEmpty(command))
                {
                    string text = ActiveEditor.Document.TextContent;
                    // An empty document, or one already ending in a newline, takes the text as is.
                    // Otherwise a newline goes first so the text starts its own line.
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
                MessageBox.Show("Error occurred upon opening URL", MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            return false;
        }    

        private void Hyperlink_Click(object sender, EventArgs e)
        {
            var keyClicked = sender as ToolStripItem;
            if (keyClicked == null) return;

            var url = keyClicked.Tag as string;

            TextEditorForm.NavigateToUrl(url);
        }

        private void miInsertWiki_Click(object sender, EventArgs e)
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
            TextEditorForm.NavigateToUrl(linkUrl);
        }

        private void miHelpSensitive_Click(object sender, EventArgs e)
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

            TextEditorForm.NavigateToUrl(linkUrl);
        }

        private void miHelpAbout_Click(object sender, EventArgs e)
        {
            var aboutForm = new AboutBox();

            aboutForm.ShowDialog();
        }

    //
    // Util
    //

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

    //
    // Event handlers
    //

    private void TextEditor_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Each modified editor gets its own prompt. A failed save counts like Cancel and keeps the
      // form open.
      foreach (TextEditorControl editor in AllEditors)
      {
        if (IsModified(editor))
        {
          DialogResult result = MessageBox.Show(String.Format("Save changes to {0}?", editor.FileName ?? "new file" ), MsgBoxCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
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

    private void TextEditorForm_DragEnter(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        // Only file drops are accepted; other data leaves the effect at None.
        e.Effect = DragDropEffects.Copy;
      }
    }

    private void TextEditorForm_DragDrop(object sender, DragEventArgs e)
    {
      object data = e.Data.GetData(DataFormats.FileDrop);
      var fns = data as string[];

      if (fns != null)
        OpenFiles(fns);
    }

        private void fileTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ActiveEditor != null)
            {
                // Ok, change the styling menu items to be checked
                // or unchecked depends on whether we're in this editor or not
                UpdateSettings();
            }
        }

        private void miPlayIn_Click(object sender, EventArgs e)
        {
            var thisBrowser = (sender as ToolStripMenuItem);

            UpdatePlayInItems(thisBrowser);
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new MenuStrip();
            this.miFile = new ToolStripMenuItem();
            this.miFileNew = new ToolStripMenuItem();
            this.miFileOpen = new ToolStripMenuItem();
            this.miFileSave = new ToolStripMenuItem();
            this.miFileSaveAs = new ToolStripMenuItem();
            this.miFileClose = new ToolStripMenuItem();
            this.toolStripSeparator9 = new ToolStripSeparator();
            this.miFileExport = new ToolStripMenuItem();
            this.miExportVbs = new ToolStripMenuItem();
            this.miExportCs = new ToolStripMenuItem();
            this.miExportJs = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.miFileExit = new ToolStripMenuItem();
            this.miEdit = new ToolStripMenuItem();
            this.miEditCut = new ToolStripMenuItem();
            this.miEditCopy = new ToolStripMenuItem();
            this.miEditPaste = new ToolStripMenuItem();
            this.miEditDelete = new ToolStripMenuItem();
            this.toolStripSeparator11 = new ToolStripSeparator();
            this.miEditExport = new ToolStripMenuItem();
            this.miEditVbs = new ToolStripMenuItem();
            this.miEditCs = new ToolStripMenuItem();
            this.miEditJs = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.miEditFind = new ToolStripMenuItem();
            this.miEditReplace = new ToolStripMenuItem();
            this.miFindAgain = new ToolStripMenuItem();
            this.miFindAgainReverse = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.miEditComment = new ToolStripMenuItem();
            this.miEditToggleBookmark = new ToolStripMenuItem();
            this.miEditNextBookmark = new ToolStripMenuItem();
            this.miEditPrevBookmark = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.miEditUndo = new ToolStripMenuItem();
            this.miEditRedo = new ToolStripMenuItem();
            this.miInsert = new ToolStripMenuItem();
            this.miInsertVariables = new ToolStripMenuItem();
            this.miInsertTieoutMacro = new ToolStripMenuItem();
            this.miInsertTimeoutPage = new ToolStripMenuItem();
            this.miInsertTimeoutStep = new ToolStripMenuItem();
            this.miIinsertErrors = new ToolStripMenuItem();
            this.miInsertHideExtract = new ToolStripMenuItem();
            this.miInsertProfile = new ToolStripMenuItem();
            this.miInsertRandom = new ToolStripMenuItem();
            this.miInsertDatasource = new ToolStripMenuItem();
            this.miInsertLoopStart = new ToolStripMenuItem();
            this.miInsertMarkObject = new ToolStripMenuItem();
            this.miInsertWikiVariables = new ToolStripLabel();
            this.miInsertCommands = new ToolStripMenuItem();
            this.miInsertImageclick = new ToolStripMenuItem();
            this.miInsertImagesearch = new ToolStripMenuItem();
            this.miInsertPause = new ToolStripMenuItem();
            this.miInsertPrompt = new ToolStripMenuItem();
            this.miInsertProxy = new ToolStripMenuItem();
            this.miInsertSearch = new ToolStripMenuItem();
            this.miInsertSaveas = new ToolStripMenuItem();
            this.miInsertWait = new ToolStripMenuItem();
            this.miInsertWikiCommands = new ToolStripLabel();
            this.miInsertPassword = new ToolStripMenuItem();
            this.miInsertEncrypt = new ToolStripMenuItem();
            this.miInsertDecrypt = new ToolStripMenuItem();
            this.miOptions = new ToolStripMenuItem();
            this.miOptionsSplit = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.miOptionsShowSpaces = new ToolStripMenuItem();
            this.miOptionsNewlines = new ToolStripMenuItem();
            this.miOptionsLineNumbers = new ToolStripMenuItem();
            this.miOptionsHighlightRow = new ToolStripMenuItem();
            this.miOptionsBracket = new ToolStripMenuItem();
            this.miOptionsEnableVirtualSpace = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.miOptionsTabSize = new ToolStripMenuItem();
            this.miOptionsFont = new ToolStripMenuItem();
            this.toolStripSeparator12 = new ToolStripSeparator();
            this.miOptionsEncoding = new ToolStripMenuItem();
            this.miOptionsUtf8 = new ToolStripMenuItem();
            this.miOptionsAnsi = new ToolStripMenuItem();
            this.miPlay = new ToolStripMenuItem();
            this.miPlayMacro = new ToolStripMenuItem();
            this.miPlaySelection = new ToolStripMenuItem();
            this.miPlayFromHere = new ToolStripMenuItem();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.miPlayAppend = new ToolStripMenuItem();
            this.miPlayIn = new ToolStripMenuItem();
            this.miPlayIE = new ToolStripMenuItem();
            this.miPlayFx = new ToolStripMenuItem();
            this.miPlayCr = new ToolStripMenuItem();
            this.miHelp = new ToolStripMenuItem();
            this.miHelpManual = new ToolStripMenuItem();
            this.miHelpCommands = new ToolStripMenuItem();
            this.miHelpForum = new ToolStripMenuItem();
            this.miHelpSensitive = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.miHelpAbout = new ToolStripMenuItem();
            this.openFileDialog = new OpenFileDialog();
            this.fileTabs = new TabControl();
            this.ctxFileTabs = new ContextMenuStrip(this.components);
            this.ctxCloseTab = new ToolStripMenuItem();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.ctxmiEditCopy = new ToolStripMenuItem();
            this.ctxmiEditPaste = new ToolStripMenuItem();
            this.ctxmiEditComment = new ToolStripMenuItem();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.ctxmiPlayMacro = new ToolStripMenuItem();
            this.ctxmiPlaySelection = new ToolStripMenuItem();
            this.ctxmiPlayFromHere = new ToolStripMenuItem();
            this.toolStripSeparator10 = new ToolStripSeparator();
            this.ctxExport = new ToolStripMenuItem();
            this.ctxVbs = new ToolStripMenuItem();
            this.ctxCs = new ToolStripMenuItem();
            this.ctxJs = new ToolStripMenuItem();
            this.saveFileDialog = new SaveFileDialog();
            this.fontDialog = new FontDialog();
            this.btnClose = new Button();
            this.toolTip = new ToolTip(this.components);
            this.mainMenu.SuspendLayout();
            this.ctxFileTabs.SuspendLayout();
            this.SuspendLayout();
            //
            // mainMenu
            //
            this.mainMenu.Items.AddRange(new ToolStripItem[] {
                this.miFile,
                this.miEdit,
                this.miInsert,
                this.miOptions,
                this.miPlay,
                this.miHelp});
            this.mainMenu.Location = new Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new Size(784, 24);
            this.mainMenu.TabIndex = 2;
            this.mainMenu.Text = "menuStrip1";
            //
            // miFile
            //
            this.miFile.DropDownItems.AddRange(new ToolStripItem[] {
                this.miFileNew,
                this.miFileOpen,
                this.miFileSave,
                this.miFileSaveAs,
                this.miFileClose,
                this.toolStripSeparator9,
                this.miFileExport,
                this.toolStripSeparator1,
                this.miFileExit});
            this.miFile.Name = "miFile";
            this.miFile.Size = new Size(37, 20);
            this.miFile.Text = "&File";
            //
            // miFileNew
            //
            this.miFileNew.Name = "miFileNew";
            this.miFileNew.ShortcutKeys = Keys.Control | Keys.N;
            this.miFileNew.Size = new Size(186, 22);
            this.miFileNew.Text = "&New";
            this.miFileNew.Click += new EventHandler(this.miFileNew_Click);
            //
            // miFileOpen
            //
            this.miFileOpen.Name = "miFileOpen";
            this.miFileOpen.ShortcutKeys = Keys.Control | Keys.O;
            this.miFileOpen.Size = new Size(186, 22);
            this.miFileOpen.Text = "&Open...";
            this.miFileOpen.Click += new EventHandler(this.miFileOpen_Click);
            //
            // miFileSave
            //
            this.miFileSave.Name = "miFileSave";
            this.miFileSave.ShortcutKeys = Keys.Control | Keys.S;
            this.miFileSave.Size = new Size(186, 22);
            this.miFileSave.Text = "&Save";
            this.miFileSave.Click += new EventHandler(this.miFileSave_Click);
            //
            // miFileSaveAs
            //
            this.miFileSaveAs.Name = "miFileSaveAs";
            this.miFileSaveAs.ShortcutKeys = Keys.Control | Keys.Alt | Keys.S;
            this.miFileSaveAs.Size = new Size(186, 22);
            this.miFileSaveAs.Text = "Save &As...";
            this.miFileSaveAs.Click += new EventHandler(this.miFileSaveAs_Click);
            //
            // miFileClose
            //
            this.miFileClose.Name = "miFileClose";
            this.miFileClose.ShortcutKeys = Keys.Control | Keys.W;
            this.miFileClose.Size = new Size(186, 22);
            this.miFileClose.Text = "&Close";
            this.miFileClose.Click += new EventHandler(this.CloseActiveEditor);
            //
            // toolStripSeparator9
            //
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new Size(183, 6);
            //
            // miFileExport
            //
            this.miFileExport.DropDownItems.AddRange(new ToolStripItem[] {
                this.miExportVbs,
                this.miExportCs,
                this.miExportJs});
            this.miFileExport.Name = "miFileExport";
            this.miFileExport.Size = new Size(186, 22);
            this.miFileExport.Text = "Code Generator";
            this.miFileExport.DropDownOpening += new EventHandler(this.Export_Opening);
            //
            // miExportVbs
            //
            this.miExportVbs.Name = "miExportVbs";
            this.miExportVbs.Size = new Size(125, 22);
            this.miExportVbs.Tag = "vbs";
            this.miExportVbs.Text = "VBScript";
            this.miExportVbs.Click += new EventHandler(this.ConvertToString);
            //
            // miExportCs
            //
            this.miExportCs.Name = "miExportCs";
            this.miExportCs.Size = new Size(125, 22);
            this.miExportCs.Tag = "cs";
            this.miExportCs.Text = "C#";
            this.miExportCs.Click += new EventHandler(this.ConvertToString);
            //
            // miExportJs
            //
            this.miExportJs.Name = "miExportJs";
            this.miExportJs.Size = new Size(125, 22);
            this.miExportJs.Tag = "js";
            this.miExportJs.Text = "Javascript";
            this.miExportJs.Click += new EventHandler(this.ConvertToString);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(183, 6);
            //
            // miFileExit
            //
            this.miFileExit.Name = "miFileExit";
            this.miFileExit.ShortcutKeys = Keys.Alt | Keys.F4;
            this.miFileExit.Size = new Size(186, 22);
            this.miFileExit.Text = "E&xit";
            this.miFileExit.Click += new EventHandler(this.miFileExit_Click);
            //
            // miEdit
            //
            this.miEdit.DropDownItems.AddRange(new ToolStripItem[] {
                this.miEditCut,
                this.miEditCopy,
                this.miEditPaste,
                this.miEditDelete,
                this.toolStripSeparator11,
                this.miEditExport,
                this.toolStripSeparator2,
                this.miEditFind,
                this.miEditReplace,
                this.miFindAgain,
                this.miFindAgainReverse,
                this.toolStripSeparator5,
                this.miEditComment,
                this.miEditToggleBookmark,
                this.miEditNextBookmark,
                this.miEditPrevBookmark,
                this.toolStripMenuItem1,
                this.miEditUndo,
                this.miEditRedo});
            this.miEdit.Name = "miEdit";
            this.miEdit.Size = new Size(39, 20);
            this.miEdit.Text = "&Edit";
            //
            // miEditCut
            //
            this.miEditCut.Name = "miEditCut";
            this.miEditCut.ShortcutKeys = Keys.Control | Keys.X;
            this.miEditCut.Size = new Size(259, 22);
            this.miEditCut.Text = "Cu&t";
            this.miEditCut.Click += new EventHandler(this.miEditCut_Click);
            //
            // miEditCopy
            //
            this.miEditCopy.Name = "miEditCopy";
            this.miEditCopy.ShortcutKeys = Keys.Control | Keys.C;
            this.miEditCopy.Size = new Size(259, 22);
            this.miEditCopy.Text = "&Copy";
            this.miEditCopy.Click += new EventHandler(this.miEditCopy_Click);
            //
            // miEditPaste
            //
            this.miEditPaste.Name = "miEditPaste";
            this.miEditPaste.ShortcutKeys = Keys.Control | Keys.V;
            this.miEditPaste.Size = new Size(259, 22);
            this.miEditPaste.Text = "&Paste";
            this.miEditPaste.Click += new EventHandler(this.miEditPaste_Click);
            //
            // miEditDelete
            //
            this.miEditDelete.Name = "miEditDelete";
            this.miEditDelete.ShortcutKeys = Keys.Delete;
            this.miEditDelete.Size = new Size(259, 22);
            this.miEditDelete.Text = "&Delete";
            this.miEditDelete.Click += new EventHandler(this.miEditDelete_Click);
            //
            // toolStripSeparator11
            //
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new Size(256, 6);
            //
            // miEditExport
            //
            this.miEditExport.DropDownItems.AddRange(new ToolStripItem[] {
                this.miEditVbs,
                this.miEditCs,
                this.miEditJs});
            this.miEditExport.Name = "miEditExport";
            this.miEditExport.Size = new Size(259, 22);
            this.miEditExport.Text = "Copy to Clipboard";
            this.miEditExport.DropDownOpening += new EventHandler(this.Export_Opening);
            //
            // miEditVbs
            //
            this.miEditVbs.Name = "miEditVbs";
            this.miEditVbs.ShortcutKeys = Keys.Control | Keys.Shift | Keys.B;
            this.miEditVbs.Size = new Size(226, 22);
            this.miEditVbs.Tag = "vbs";
            this.miEditVbs.Text = "VBScript Code";
            this.miEditVbs.Click += new EventHandler(this.ConvertToClipboard);
            //
            // miEditCs
            //
            this.miEditCs.Name = "miEditCs";
            this.miEditCs.ShortcutKeys = Keys.Control | Keys.Shift | Keys.C;
            this.miEditCs.Size = new Size(226, 22);
            this.miEditCs.Tag = "cs";
            this.miEditCs.Text = "C# Code";
            this.miEditCs.Click += new EventHandler(this.ConvertToClipboard);
            //
            // miEditJs
            //
            this.miEditJs.Name = "miEditJs";
            this.miEditJs.ShortcutKeys = Keys.Control | Keys.Shift | Keys.J;
            this.miEditJs.Size = new Size(226, 22);
            this.miEditJs.Tag = "js";
            this.miEditJs.Text = "Javascript Code";
            this.miEditJs.Click += new EventHandler(this.ConvertToClipboard);
            //
            // toolStripSeparator2
            //
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(256, 6);
            //
            // miEditFind
            //
            this.miEditFind.Name = "miEditFind";
            this.miEditFind.ShortcutKeys = Keys.Control | Keys.F;
            this.miEditFind.Size = new Size(259, 22);
            this.miEditFind.Text = "&Find...";
            this.miEditFind.Click += new EventHandler(this.miEditFind_Click);
            //
            // miEditReplace
            //
            this.miEditReplace.Name = "miEditReplace";
            this.miEditReplace.ShortcutKeys = Keys.Control | Keys.H;
            this.miEditReplace.Size = new Size(259, 22);
            this.miEditReplace.Text = "Find and &replace...";
            this.miEditReplace.Click += new EventHandler(this.miEditReplace_Click);
            //
            // miFindAgain
            //
            this.miFindAgain.Name = "miFindAgain";
            this.miFindAgain.ShortcutKeys = Keys.F3;
            this.miFindAgain.Size = new Size(259, 22);
            this.miFindAgain.Text = "Find &again";
            this.miFindAgain.Click += new EventHandler(this.miEditFindAgain_Click);
            //
            // miFindAgainReverse
            //
            this.miFindAgainReverse.Name = "miFindAgainReverse";
            this.miFindAgainReverse.ShortcutKeys = Keys.Shift | Keys.F3;
            this.miFindAgainReverse.Size = new Size(259, 22);
            this.miFindAgainReverse.Text = "Find again (&reverse)";
            this.miFindAgainReverse.Click += new EventHandler(this.miEditFindAgainReverse_Click);
            //
            // toolStripSeparator5
            //
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(256, 6);
            //
            // miEditComment
            //
            this.miEditComment.Name = "miEditComment";
            this.miEditComment.ShortcutKeys = Keys.Control | Keys.Q;
            this.miEditComment.Size = new Size(259, 22);
            this.miEditComment.Text = "Toggle Comment";
            this.miEditComment.Click += new EventHandler(this.miEditComment_Click);
            //
            // miEditToggleBookmark
            //
            this.miEditToggleBookmark.Name = "miEditToggleBookmark";
            this.miEditToggleBookmark.ShortcutKeys = Keys.Control | Keys.F2;
            this.miEditToggleBookmark.Size = new Size(259, 22);
            this.miEditToggleBookmark.Text = "Toggle bookmark";
            this.miEditToggleBookmark.Click += new EventHandler(this.miEditToggleBookmark_Click);
            //
            // miEditNextBookmark
            //
            this.miEditNextBookmark.Name = "miEditNextBookmark";
            this.miEditNextBookmark.ShortcutKeys = Keys.F2;
            this.miEditNextBookmark.Size = new Size(259, 22);
            this.miEditNextBookmark.Text = "Go to next bookmark";
            this.miEditNextBookmark.Click += new EventHandler(this.miEditNextBookmark_Click);
            //
            // miEditPrevBookmark
            //
            this.miEditPrevBookmark.Name = "miEditPrevBookmark";
            this.miEditPrevBookmark.ShortcutKeys = Keys.Shift | Keys.F2;
            this.miEditPrevBookmark.Size = new Size(259, 22);
            this.miEditPrevBookmark.Text = "Go to previous bookmark";
            this.miEditPrevBookmark.Click += new EventHandler(this.miEditPrevBookmark_Click);
            //
            // toolStripMenuItem1
            //
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(256, 6);
            //
            // miEditUndo
            //
            this.miEditUndo.Name = "miEditUndo";
            this.miEditUndo.ShortcutKeys = Keys.Control | Keys.Z;
            this.miEditUndo.Size = new Size(259, 22);
            this.miEditUndo.Text = "&Undo";
            this.miEditUndo.Click += new EventHandler(this.miEditUndo_Click);
            //
            // miEditRedo
            //
            this.miEditRedo.Name = "miEditRedo";
            this.miEditRedo.ShortcutKeys = Keys.Control | Keys.Y;
            this.miEditRedo.Size = new Size(259, 22);
            this.miEditRedo.Text = "&Redo";
            this.miEditRedo.Click += new EventHandler(this.miEditRedo_Click);
            //
            // miInsert
            //
            this.miInsert.DropDownItems.AddRange(new ToolStripItem[] {
                this.miInsertVariables,
                this.miInsertCommands,
                this.miInsertPassword});
            this.miInsert.Name = "miInsert";
            this.miInsert.Size = new Size(48, 20);
            this.miInsert.Text = "&Insert";
            //
            // miInsertVariables
            //
            this.miInsertVariables.DropDownItems.AddRange(new ToolStripItem[] {
                this.miInsertTieoutMacro,
                this.miInsertTimeoutPage,
                this.miInsertTimeoutStep,
                this.miIinsertErrors,
                this.miInsertHideExtract,
                this.miInsertProfile,
                this.miInsertRandom,
                this.miInsertDatasource,
                this.miInsertLoopStart,
                this.miInsertMarkObject,
                this.miInsertWikiVariables});
            this.miInsertVariables.Name = "miInsertVariables";
            this.miInsertVariables.Size = new Size(136, 22);
            this.miInsertVariables.Text = "Variables";
            //
            // miInsertTieoutMacro
            //
            this.miInsertTieoutMacro.Name = "miInsertTieoutMacro";
            this.miInsertTieoutMacro.Size = new Size(224, 22);
            this.miInsertTieoutMacro.Tag = "timeout_macro";
            this.miInsertTieoutMacro.Text = "Change macro timeout ";
            this.miInsertTieoutMacro.Click += new EventHandler(this.InsertVariable_Click);
            //
            // miInsertTimeoutPage
            //
            this.miInsertTimeoutPage.Name = "miInsertTimeoutPage";
            this.miInsertTimeoutPage.Size = new Size(224, 22);
            this.miInsertTimeoutPage.Tag = "timeout_page";
            this.miInsertTimeoutPage.Text = "Change page timeout";
            this.miInsertTimeoutPage.Click += new EventHandler(this.InsertVariable_Click);
            //
            // miInsertTimeoutStep
            //
            this.miInsertTimeoutStep.Name = "miInsertTimeoutStep";
            this.miInsertTimeoutStep.Size = new Size(224, 22);
            this.miInsertTimeoutStep.Tag = "timeout_step";
            this.miInsertTimeoutStep.Text = "Change step timeout";
            this.miInsertTimeoutStep.Click += new EventHandler(this.InsertVariable_Click);
            //
            // miIinsertErrors
            //
            this.miIinsertErrors.Name = "miIinsertErrors";
            this.miIinsertErrors.Size = new Size(224, 22);
            this.miIinsertErrors.Tag = "errorignore";
            this.miIinsertErrors.Text = "Ignore errors";
            this.miIinsertErrors.Click += new EventHandler(this.InsertVariable_Click);
            //
            // miInsertHideExtract
            //
            this.miInsertHideExtract.Name = "miInsertHideExtract";
            this.miInsertHideExtract.Size = new Size(224, 22);
            this.miInsertHideExtract.Tag = "extract_test_popup";
            this.miInsertHideExtract.Text = "Hide extract popups";
            this.miInsertHideExtract.Click += new EventHandler(this.InsertVariable_Click);
            //
            // miInsertProfile
            //
            this.miInsertProfile.Name = "miInsertProfile";
            this.miInsertProfile.Size = new Size(224, 22);
            this.miInsertProfile.Tag = "file_profiler";
            this.miInsertProfile.Text = "Profile Website performance";
            this.miInsertProfile.Click += new EventHandler(this.InsertVariable_Click);
            //
            // miInsertRandom
            //
            this.miInsertRandom.Name = "miInsertRandom";
            this.miInsertRandom.Size = new Size(224, 22);
            this.miInsertRandom.Tag = "var1";
            this.miInsertRandom.Text = "Random number";
            this.miInsertRandom.Click += new EventHandler(this.InsertVariable_Click);
            //
            // miInsertDatasource
            //
            this.miInsertDatasource.Name = "miInsertDatasource";
            this.miInsertDatasource.Size = new Size(224, 22);
            this.miInsertDatasource.Tag = "datasource";
            this.miInsertDatasource.Text = "Read CSV data";
            this.miInsertDatasource.Click += new EventHandler(this.InsertVariable_Click);
            //
            // miInsertLoopStart
            //
            this.miInsertLoopStart.Name = "miInsertLoopStart";
            this.miInsertLoopStart.Size = new Size(224, 22);
            this.miInsertLoopStart.Tag = "loop";
            this.miInsertLoopStart.Text = "Set loop start value";
            this.miInsertLoopStart.Click += new EventHandler(this.InsertVariable_Click);
            //
            // miInsertMarkObject
            //
            this.miInsertMarkObject.Name = "miInsertMarkObject";
            this.miInsertMarkObject.Size = new Size(224, 22);
            this.miInsertMarkObject.Tag = "markobject";
            this.miInsertMarkObject.Text = "Suppress element highlight";
            this.miInsertMarkObject.Click += new EventHandler(this.InsertVariable_Click);
            //
            // miInsertWikiVariables
            //
            this.miInsertWikiVariables.IsLink = true;
            this.miInsertWikiVariables.Name = "miInsertWikiVariables";
            this.miInsertWikiVariables.Size = new Size(84, 15);
            this.miInsertWikiVariables.Tag = "variables";
            this.miInsertWikiVariables.Text = "More variables";
            this.miInsertWikiVariables.Click += new EventHandler(this.miInsertWiki_Click);
            //
            // miInsertCommands
            //
            this.miInsertCommands.DropDownItems.AddRange(new ToolStripItem[] {
                this.miInsertImageclick,
                this.miInsertImagesearch,
                this.miInsertPause,
                this.miInsertPrompt,
                this.miInsertProxy,
                this.miInsertSearch,
                this.miInsertSaveas,
                this.miInsertWait,
                this.miInsertWikiCommands});
            this.miInsertCommands.Name = "miInsertCommands";
            this.miInsertCommands.Size = new Size(136, 22);
            this.miInsertCommands.Text = "Commands";
            //
            // miInsertImageclick
            //
            this.miInsertImageclick.Name = "miInsertImageclick";
            this.miInsertImageclick.Size = new Size(236, 22);
            this.miInsertImageclick.Tag = "imageclick";
            this.miInsertImageclick.Text = "Image Validation: Imageclick";
            this.miInsertImageclick.Click += new EventHandler(this.InsertCommand_Click);
            //
            // miInsertImagesearch
            //
            this.miInsertImagesearch.Name = "miInsertImagesearch";
            this.miInsertImagesearch.Size = new Size(236, 22);
            this.miInsertImagesearch.Tag = "imagesearch";
            this.miInsertImagesearch.Text = "Image Validation: Imagesearch";
            this.miInsertImagesearch.Click += new EventHandler(this.InsertCommand_Click);
            //
            // miInsertPause
            //
            this.miInsertPause.Name = "miInsertPause";
            this.miInsertPause.Size = new Size(236, 22);
            this.miInsertPause.Tag = "pause";
            this.miInsertPause.Text = "Pause";
            this.miInsertPause.Click += new EventHandler(this.InsertCommand_Click);
            //
            // miInsertPrompt
            //
            this.miInsertPrompt.Name = "miInsertPrompt";
            this.miInsertPrompt.Size = new Size(236, 22);
            this.miInsertPrompt.Tag = "prompt";
            this.miInsertPrompt.Text = "Prompt";
            this.miInsertPrompt.Click += new EventHandler(this.InsertCommand_Click);
            //
            // miInsertProxy
            //
            this.miInsertProxy.Name = "miInsertProxy";
            this.miInsertProxy.Size = new Size(236, 22);
            this.miInsertProxy.Tag = "proxy";
            this.miInsertProxy.Text = "Proxy";
            this.miInsertProxy.Click += new EventHandler(this.InsertCommand_Click);
            //
            // miInsertSearch
            //
            this.miInsertSearch.Name = "miInsertSearch";
            this.miInsertSearch.Size = new Size(236, 22);
            this.miInsertSearch.Tag = "search";
            this.miInsertSearch.Text = "Search";
            this.miInsertSearch.Click += new EventHandler(this.InsertCommand_Click);
            //
            // miInsertSaveas
            //
            this.miInsertSaveas.Name = "miInsertSaveas";
            this.miInsertSaveas.Size = new Size(236, 22);
            this.miInsertSaveas.Tag = "saveas";
            this.miInsertSaveas.Text = "Take screenshot";
            this.miInsertSaveas.Click += new EventHandler(this.InsertCommand_Click);
            //
            // miInsertWait
            //
            this.miInsertWait.Name = "miInsertWait";
            this.miInsertWait.Size = new Size(236, 22);
            this.miInsertWait.Tag = "wait";
            this.miInsertWait.Text = "Wait";
            this.miInsertWait.Click += new EventHandler(this.InsertCommand_Click);
            //
            // miInsertWikiCommands
            //
            this.miInsertWikiCommands.IsLink = true;
            this.miInsertWikiCommands.Name = "miInsertWikiCommands";
            this.miInsertWikiCommands.Size = new Size(98, 15);
            this.miInsertWikiCommands.Tag = "commands";
            this.miInsertWikiCommands.Text = "More commands";
            this.miInsertWikiCommands.Click += new EventHandler(this.miInsertWiki_Click);
            //
            // miInsertPassword
            //
            this.miInsertPassword.DropDownItems.AddRange(new ToolStripItem[] {
                this.miInsertEncrypt,
                this.miInsertDecrypt});
            this.miInsertPassword.Name = "miInsertPassword";
            this.miInsertPassword.Size = new Size(136, 22);
            this.miInsertPassword.Text = "Password";
            //
            // miInsertEncrypt
            //
            this.miInsertEncrypt.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.miInsertEncrypt.Name = "miInsertEncrypt";
            this.miInsertEncrypt.ShortcutKeys = Keys.Control | Keys.E;
            this.miInsertEncrypt.Size = new Size(157, 22);
            this.miInsertEncrypt.Tag = "Encryption";
            this.miInsertEncrypt.Text = "Encrypt";
            this.miInsertEncrypt.Click += new EventHandler(this.miInsertPassword_Click);
            //
            // miInsertDecrypt
            //
            this.miInsertDecrypt.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.miInsertDecrypt.Name = "miInsertDecrypt";
            this.miInsertDecrypt.ShortcutKeys = Keys.Control | Keys.D;
            this.miInsertDecrypt.Size = new Size(157, 22);
            this.miInsertDecrypt.Tag = "Decryption";
            this.miInsertDecrypt.Text = "Decrypt";
            this.miInsertDecrypt.Click += new EventHandler(this.miInsertPassword_Click);
            //
            // miOptions
            //
            this.miOptions.DropDownItems.AddRange(new ToolStripItem[] {
                this.miOptionsSplit,
                this.toolStripSeparator3,
                this.miOptionsShowSpaces,
                this.miOptionsNewlines,
                this.miOptionsLineNumbers,
                this.miOptionsHighlightRow,
                this.miOptionsBracket,
                this.miOptionsEnableVirtualSpace,
                this.toolStripSeparator4,
                this.miOptionsTabSize,
                this.miOptionsFont,
                this.toolStripSeparator12,
                this.miOptionsEncoding});
            this.miOptions.Name = "miOptions";
            this.miOptions.Size = new Size(61, 20);
            this.miOptions.Text = "&Options";
            //
            // miOptionsSplit
            //
            this.miOptionsSplit.Name = "miOptionsSplit";
            this.miOptionsSplit.Size = new Size(331, 22);
            this.miOptionsSplit.Text = "Split text area";
            this.miOptionsSplit.Click += new EventHandler(this.miOptionsSplit_Click);
            //
            // toolStripSeparator3
            //
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(328, 6);
            //
            // miOptionsShowSpaces
            //
            this.miOptionsShowSpaces.Name = "miOptionsShowSpaces";
            this.miOptionsShowSpaces.Size = new Size(331, 22);
            this.miOptionsShowSpaces.Text = "Show spaces && tabs";
            this.miOptionsShowSpaces.Click += new EventHandler(this.miOptionsShowSpaces_Click);
            //
            // miOptionsNewlines
            //
            this.miOptionsNewlines.Name = "miOptionsNewlines";
            this.miOptionsNewlines.Size = new Size(331, 22);
            this.miOptionsNewlines.Text = "Show newlines";
            this.miOptionsNewlines.Click += new EventHandler(this.miOptionsNewlines_Click);
            //
            // miOptionsLineNumbers
            //
            this.miOptionsLineNumbers.Name = "miOptionsLineNumbers";
            this.miOptionsLineNumbers.Size = new Size(331, 22);
            this.miOptionsLineNumbers.Text = "Show line numbers";
            this.miOptionsLineNumbers.Click += new EventHandler(this.miOptionsLineNumbers_Click);
            //
            // miOptionsHighlightRow
            //
            this.miOptionsHighlightRow.Name = "miOptionsHighlightRow";
            this.miOptionsHighlightRow.Size = new Size(331, 22);
            this.miOptionsHighlightRow.Text = "Highlight current row";
            this.miOptionsHighlightRow.Click += new EventHandler(this.miOptionsHighlightRow_Click);
            //
            // miOptionsBracket
            //
            this.miOptionsBracket.Name = "miOptionsBracket";
            this.miOptionsBracket.Size = new Size(331, 22);
            this.miOptionsBracket.Text = "Highlight matching brackets when cursor is after";
            this.miOptionsBracket.Click += new EventHandler(this.miOptionsBracket_Click);
            //
            // miOptionsEnableVirtualSpace
            //
            this.miOptionsEnableVirtualSpace.Name = "miOptionsEnableVirtualSpace";
            this.miOptionsEnableVirtualSpace.Size = new Size(331, 22);
            this.miOptionsEnableVirtualSpace.Text = "Allow cursor past end-of-line";
            this.miOptionsEnableVirtualSpace.Click += new EventHandler(this.miOptionsEnableVirtualSpace_Click);
            //
            // toolStripSeparator4
            //
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(328, 6);
            //
            // miOptionsTabSize
            //
            this.miOptionsTabSize.Name = "miOptionsTabSize";
            this.miOptionsTabSize.Size = new Size(331, 22);
            this.miOptionsTabSize.Text = "Set tab size...";
            this.miOptionsTabSize.Click += new EventHandler(this.miOptionsTabSize_Click);
            //
            // miOptionsFont
            //
            this.miOptionsFont.Name = "miOptionsFont";
            this.miOptionsFont.Size = new Size(331, 22);
            this.miOptionsFont.Text = "Set font...";
            this.miOptionsFont.Click += new EventHandler(this.miOptionsFont_Click);
            //
            // toolStripSeparator12
            //
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new Size(328, 6);
            //
            // miOptionsEncoding
            //
            this.miOptionsEncoding.DropDownItems.AddRange(new ToolStripItem[] {
                this.miOptionsUtf8,
                this.miOptionsAnsi});
            this.miOptionsEncoding.Name = "miOptionsEncoding";
            this.miOptionsEncoding.Size = new Size(331, 22);
            this.miOptionsEncoding.Text = "Encoding";
            //
            // miOptionsUtf8
            //
            this.miOptionsUtf8.Name = "miOptionsUtf8";
            this.miOptionsUtf8.Size = new Size(106, 22);
            this.miOptionsUtf8.Tag = "utf8";
            this.miOptionsUtf8.Text = "UTF-8";
            this.miOptionsUtf8.Click += new EventHandler(this.ChangeEncoding);
            //
            // miOptionsAnsi
            //
            this.miOptionsAnsi.Name = "miOptionsAnsi";
            this.miOptionsAnsi.Size = new Size(106, 22);
            this.miOptionsAnsi.Tag = "ansi";
            this.miOptionsAnsi.Text = "Ansi";
            this.miOptionsAnsi.Click += new EventHandler(this.ChangeEncoding);
            //
            // miPlay
            //
            this.miPlay.DropDownItems.AddRange(new ToolStripItem[] {
                this.miPlayMacro,
                this.miPlaySelection,
                this.miPlayFromHere,
                this.toolStripSeparator7,
                this.miPlayAppend,
                this.miPlayIn});
            this.miPlay.Name = "miPlay";
            this.miPlay.Size = new Size(41, 20);
            this.miPlay.Text = "&Play";
            //
            // miPlayMacro
            //
            this.miPlayMacro.Name = "miPlayMacro";
            this.miPlayMacro.ShortcutKeys = Keys.F5;
            this.miPlayMacro.Size = new Size(206, 22);
            this.miPlayMacro.Tag = "macro";
            this.miPlayMacro.Text = "Play &Macro";
            this.miPlayMacro.Click += new EventHandler(this.miPlay_Click);
            //
            // miPlaySelection
            //
            this.miPlaySelection.Name = "miPlaySelection";
            this.miPlaySelection.ShortcutKeys = Keys.F6;
            this.miPlaySelection.Size = new Size(206, 22);
            this.miPlaySelection.Tag = "selection";
            this.miPlaySelection.Text = "Play Line/&Selection";
            this.miPlaySelection.Click += new EventHandler(this.miPlay_Click);
            //
            // miPlayFromHere
            //
            this.miPlayFromHere.Name = "miPlayFromHere";
            this.miPlayFromHere.ShortcutKeys = Keys.Shift | Keys.F6;
            this.miPlayFromHere.Size = new Size(206, 22);
            this.miPlayFromHere.Tag = "toEnd";
            this.miPlayFromHere.Text = "Play From &Here";
            this.miPlayFromHere.Click += new EventHandler(this.miPlay_Click);
            //
            // toolStripSeparator7
            //
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new Size(203, 6);
            //
            // miPlayAppend
            //
            this.miPlayAppend.Name = "miPlayAppend";
            this.miPlayAppend.Size = new Size(206, 22);
            this.miPlayAppend.Text = "Append";
            this.miPlayAppend.Visible = false;
            this.miPlayAppend.Click += new EventHandler(this.miPlayAppend_Click);
            //
            // miPlayIn
            //
            this.miPlayIn.DropDownItems.AddRange(new ToolStripItem[] {
                this.miPlayIE,
                this.miPlayFx,
                this.miPlayCr});
            this.miPlayIn.Name = "miPlayIn";
            this.miPlayIn.Size = new Size(206, 22);
            this.miPlayIn.Text = "Play in ...";
            //
            // miPlayIE
            //
            this.miPlayIE.Name = "miPlayIE";
            this.miPlayIE.Size = new Size(117, 22);
            this.miPlayIE.Text = "IE";
            this.miPlayIE.Click += new EventHandler(this.miPlayIn_Click);
            //
            // miPlayFx
            //
            this.miPlayFx.Name = "miPlayFx";
            this.miPlayFx.Size = new Size(117, 22);
            this.miPlayFx.Text = "Firefox";
            this.miPlayFx.Click += new EventHandler(this.miPlayIn_Click);
            //
            // miPlayCr
            //
            this.miPlayCr.Name = "miPlayCr";
            this.miPlayCr.Size = new Size(117, 22);
            this.miPlayCr.Text = "Chrome";
            this.miPlayCr.Click += new EventHandler(this.miPlayIn_Click);
            //
            // miHelp
            //
            this.miHelp.DropDownItems.AddRange(new ToolStripItem[] {
                this.miHelpManual,
                this.miHelpCommands,
                this.miHelpForum,
                this.miHelpSensitive,
                this.toolStripMenuItem2,
                this.miHelpAbout});
            this.miHelp.Name = "miHelp";
            this.miHelp.Size = new Size(44, 20);
            this.miHelp.Text = "&Help";
            //
            // miHelpManual
            //
            this.miHelpManual.Name = "miHelpManual";
            this.miHelpManual.Size = new Size(212, 22);
            this.miHelpManual.Tag = "http://wiki.vendor.example/Editor";
            this.miHelpManual.Text = "Online User Manual (Wiki)";
            this.miHelpManual.Click += new EventHandler(this.Hyperlink_Click);
            //
            // miHelpCommands
            //
            this.miHelpCommands.Name = "miHelpCommands";
            this.miHelpCommands.Size = new Size(212, 22);
            this.miHelpCommands.Tag = "http://wiki.vendor.example/Command_Reference";
            this.miHelpCommands.Text = "Wiki Commands ";
            this.miHelpCommands.Click += new EventHandler(this.Hyperlink_Click);
            //
            // miHelpForum
            //
            this.miHelpForum.Name = "miHelpForum";
            this.miHelpForum.Size = new Size(212, 22);
            this.miHelpForum.Tag = "http://forum.vendor.example/";
            this.miHelpForum.Text = "valdaNia User Forum";
            this.miHelpForum.Click += new EventHandler(this.Hyperlink_Click);
            //
            // miHelpSensitive
            //
            this.miHelpSensitive.Name = "miHelpSensitive";
            this.miHelpSensitive.ShortcutKeys = Keys.F1;
            this.miHelpSensitive.Size = new Size(212, 22);
            this.miHelpSensitive.Text = "Context Sensitive Help";
            this.miHelpSensitive.Click += new EventHandler(this.miHelpSensitive_Click);
            //
            // toolStripMenuItem2
            //
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new Size(209, 6);
            //
            // miHelpAbout
            //
            this.miHelpAbout.Name = "miHelpAbout";
            this.miHelpAbout.Size = new Size(212, 22);
            this.miHelpAbout.Text = "About valdaNia Editor";
            this.miHelpAbout.Click += new EventHandler(this.miHelpAbout_Click);
            //
            // openFileDialog
            //
            this.openFileDialog.Filter = "valdaNia files (*.iim)|*.iim|Javascript files (*.js)|*.js|VBScript files (*.vbs)|*.vbs|All files (*.*)|*.*";
            this.openFileDialog.Multiselect = true;
            //
            // fileTabs
            //
            this.fileTabs.ContextMenuStrip = this.ctxFileTabs;
            this.fileTabs.Dock = DockStyle.Fill;
            this.fileTabs.Location = new Point(0, 24);
            this.fileTabs.Name = "fileTabs";
            this.fileTabs.SelectedIndex = 0;
            this.fileTabs.Size = new Size(784, 538);
            this.fileTabs.TabIndex = 3;
            this.fileTabs.TabStop = false;
            this.fileTabs.SelectedIndexChanged += new EventHandler(this.fileTabs_SelectedIndexChanged);
            //
            // ctxFileTabs
            //
            this.ctxFileTabs.Items.AddRange(new ToolStripItem[] {
                this.ctxCloseTab,
                this.toolStripSeparator6,
                this.ctxmiEditCopy,
                this.ctxmiEditPaste,
                this.ctxmiEditComment,
                this.toolStripSeparator8,
                this.ctxmiPlayMacro,
                this.ctxmiPlaySelection,
                this.ctxmiPlayFromHere,
                this.toolStripSeparator10,
                this.ctxExport});
            this.ctxFileTabs.Name = "contextMenuStrip1";
            this.ctxFileTabs.Size = new Size(212, 220);
            //
            // ctxCloseTab
            //
            this.ctxCloseTab.Name = "ctxCloseTab";
            this.ctxCloseTab.Size = new Size(211, 22);
            this.ctxCloseTab.Text = "Close This Tab";
            this.ctxCloseTab.Click += new EventHandler(this.CloseActiveEditor);
            //
            // toolStripSeparator6
            //
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new Size(208, 6);
            //
            // ctxmiEditCopy
            //
            this.ctxmiEditCopy.Name = "ctxmiEditCopy";
            this.ctxmiEditCopy.ShortcutKeys = Keys.Control | Keys.C;
            this.ctxmiEditCopy.Size = new Size(211, 22);
            this.ctxmiEditCopy.Text = "Copy";
            this.ctxmiEditCopy.Click += new EventHandler(this.miEditCopy_Click);
            //
            // ctxmiEditPaste
            //
            this.ctxmiEditPaste.Name = "ctxmiEditPaste";
            this.ctxmiEditPaste.ShortcutKeys = Keys.Control | Keys.V;
            this.ctxmiEditPaste.Size = new Size(211, 22);
            this.ctxmiEditPaste.Text = "Paste";
            this.ctxmiEditPaste.Click += new EventHandler(this.miEditPaste_Click);
            //
            // ctxmiEditComment
            //
            this.ctxmiEditComment.Name = "ctxmiEditComment";
            this.ctxmiEditComment.ShortcutKeys = Keys.Control | Keys.Q;
            this.ctxmiEditComment.Size = new Size(211, 22);
            this.ctxmiEditComment.Text = "Toggle Comment";
            this.ctxmiEditComment.Click += new EventHandler(this.miEditComment_Click);
            //
            // toolStripSeparator8
            //
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new Size(208, 6);
            //
            // ctxmiPlayMacro
            //
            this.ctxmiPlayMacro.Name = "ctxmiPlayMacro";
            this.ctxmiPlayMacro.ShortcutKeys = Keys.F5;
            this.ctxmiPlayMacro.Size = new Size(211, 22);
            this.ctxmiPlayMacro.Tag = "macro";
            this.ctxmiPlayMacro.Text = "Play macro";
            this.ctxmiPlayMacro.Click += new EventHandler(this.miPlay_Click);
            //
            // ctxmiPlaySelection
            //
            this.ctxmiPlaySelection.Name = "ctxmiPlaySelection";
            this.ctxmiPlaySelection.ShortcutKeys = Keys.F6;
            this.ctxmiPlaySelection.Size = new Size(211, 22);
            this.ctxmiPlaySelection.Tag = "selection";
            this.ctxmiPlaySelection.Text = "Play line/selection";
            this.ctxmiPlaySelection.Click += new EventHandler(this.miPlay_Click);
            //
            // ctxmiPlayFromHere
            //
            this.ctxmiPlayFromHere.Name = "ctxmiPlayFromHere";
            this.ctxmiPlayFromHere.ShortcutKeys = Keys.Shift | Keys.F6;
            this.ctxmiPlayFromHere.Size = new Size(211, 22);
            this.ctxmiPlayFromHere.Tag = "toEnd";
            this.ctxmiPlayFromHere.Text = "Play from here";
            this.ctxmiPlayFromHere.Click += new EventHandler(this.miPlay_Click);
            //
            // toolStripSeparator10
            //
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new Size(208, 6);
            //
            // ctxExport
            //
            this.ctxExport.DropDownItems.AddRange(new ToolStripItem[] {
                this.ctxVbs,
                this.ctxCs,
                this.ctxJs});
            this.ctxExport.Name = "ctxExport";
            this.ctxExport.Size = new Size(211, 22);
            this.ctxExport.Text = "Code Generator";
            this.ctxExport.DropDownOpening += new EventHandler(this.Export_Opening);
            //
            // ctxVbs
            //
            this.ctxVbs.Name = "ctxVbs";
            this.ctxVbs.Size = new Size(125, 22);
            this.ctxVbs.Tag = "vbs";
            this.ctxVbs.Text = "VBScript";
            this.ctxVbs.Click += new EventHandler(this.ConvertToString);
            //
            // ctxCs
            //
            this.ctxCs.Name = "ctxCs";
            this.ctxCs.Size = new Size(125, 22);
            this.ctxCs.Tag = "cs";
            this.ctxCs.Text = "C#";
            this.ctxCs.Click += new EventHandler(this.ConvertToString);
            //
            // ctxJs
            //
            this.ctxJs.Name = "ctxJs";
            this.ctxJs.Size = new Size(125, 22);
            this.ctxJs.Tag = "js";
            this.ctxJs.Text = "Javascript";
            this.ctxJs.Click += new EventHandler(this.ConvertToString);
            //
            // saveFileDialog
            //
            this.saveFileDialog.Filter = "All files|*.*|valdaNia files|*.iim|Javascript|*.js|VBScript|*.vbs";
            //
            // fontDialog
            //
            this.fontDialog.AllowVerticalFonts = false;
            this.fontDialog.Color = SystemColors.ControlText;
            this.fontDialog.ShowEffects = false;
            //
            // btnClose
            //
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.AutoSize = true;
            this.btnClose.Location = new Point(753, 1);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(28, 25);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "X";
            this.toolTip.SetToolTip(this.btnClose, "Close File");
            this.btnClose.Click += new EventHandler(this.CloseActiveEditor);
            //
            // toolTip
            //
            this.toolTip.IsBalloon = true;
            //
            // TextEditorForm
            //
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(784, 562);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.fileTabs);
            this.Controls.Add(this.mainMenu);
            this.MainMenuStrip = this.mainMenu;
            this.MinimumSize = new Size(400, 300);
            this.Name = "TextEditorForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = MsgBoxCaption;
            this.FormClosing += new FormClosingEventHandler(this.TextEditor_FormClosing);
            this.DragDrop += new DragEventHandler(this.TextEditorForm_DragDrop);
            this.DragEnter += new DragEventHandler(this.TextEditorForm_DragEnter);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.ctxFileTabs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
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

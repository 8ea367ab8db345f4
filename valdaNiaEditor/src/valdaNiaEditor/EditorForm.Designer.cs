using System;
using System.Drawing;
using System.Windows.Forms;

namespace valdaNiaEditor
{
    public partial class EditorForm : Form
    {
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
            this.toolStripSeparator13 = new ToolStripSeparator();
            this.miExport = new ToolStripMenuItem();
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
            this.toolStripSeparator9 = new ToolStripSeparator();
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
            this.miOptionsShowVerticalRuler = new ToolStripMenuItem();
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
            this.toolStripSeparator14 = new ToolStripSeparator();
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
            //
            // Export submenus, recent files, <SP>, playlist and themes menu items
            //
            this.miExportSI = NewMenuItem("miExportSI", "Scripting Interface", null, null, this.miExportVbs, this.miExportCs, this.miExportJs);
            this.miExportWDJava = NewMenuItem("miExportWDJava", "Java", "java", this.ConvertToString);
            this.miExportWDCs = NewMenuItem("miExportWDCs", "C#", "cs", this.ConvertToString);
            this.miExportWD = NewMenuItem("miExportWD", "WebDriver", null, null, this.miExportWDJava, this.miExportWDCs);
            this.miEditExportSI = NewMenuItem("miEditExportSI", "Scripting Interface", null, null, this.miEditVbs, this.miEditCs, this.miEditJs);
            this.miEditJava = NewMenuItem("miEditJava", "Java Code", "java", this.ExportWDToClipboard);
            this.miEditWDCs = NewMenuItem("miEditWDCs", "C# Code", "cs", this.ExportWDToClipboard);
            this.miEditExportWD = NewMenuItem("miEditExportWD", "WebDriver", null, null, this.miEditJava, this.miEditWDCs);
            this.ctxJava = NewMenuItem("ctxJava", "WebDriver Java", "java", this.ConvertToString);
            this.miRecentFileList = NewMenuItem("miRecentFileList", "Recent Files", null, null);
            this.miInsertSpace = NewMenuItem("miInsertSpace", "Space <SP>", null, this.MiInsertSpace_Click);
            this.miPlaylist = NewMenuItem("miPlaylist", "Build Playlist...", null, this.MiPlaylist_Click);
            this.miOptionsDefault = NewMenuItem("miOptionsDefault", "Default", "default", this.ChangeThemes);
            this.miOptionsDark = NewMenuItem("miOptionsDark", "Dark", "dark", this.ChangeThemes);
            this.miOptionsCustom = NewMenuItem("miOptionsCustom", "Custom", "custom", this.ChangeThemes);
            this.valdaNiaFilesiimToolStripMenuItem = NewMenuItem("valdaNiaFilesiimToolStripMenuItem", "valdaNia files (*.iim)...", null, this.CustomizeThemesMacros);
            this.miOptionsVbsFiles = NewMenuItem("miOptionsVbsFiles", "VBScript files", "vbs", this.CustomizeThemes);
            this.miOptionsJavaScriptFiles = NewMenuItem("miOptionsJavaScriptFiles", "JavaScript files", "js", this.CustomizeThemes);
            this.miOptionsCsharpFiles = NewMenuItem("miOptionsCsharpFiles", "C# files", "cs", this.CustomizeThemes);
            this.miOptionsJavaFiles = NewMenuItem("miOptionsJavaFiles", "Java files", "java", this.CustomizeThemes);
            this.miOptionsXmlFiles = NewMenuItem("miOptionsXmlFiles", "XML files", "xml", this.CustomizeThemes);
            this.customizeForToolStripMenuItem = NewMenuItem("customizeForToolStripMenuItem", "Customize for", null, null, this.valdaNiaFilesiimToolStripMenuItem,
                this.miOptionsVbsFiles, this.miOptionsJavaScriptFiles, this.miOptionsCsharpFiles, this.miOptionsJavaFiles, this.miOptionsXmlFiles);
            this.miOptionsThemes = NewMenuItem("miOptionsThemes", "Themes", null, null, this.miOptionsDefault, this.miOptionsDark, this.miOptionsCustom,
                new ToolStripSeparator(), this.customizeForToolStripMenuItem);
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
                this.toolStripSeparator13,
                this.miExport,
                this.miRecentFileList,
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
            this.miFileNew.Click += new EventHandler(this.MiFileNew_Click);
            //
            // miFileOpen
            //
            this.miFileOpen.Name = "miFileOpen";
            this.miFileOpen.ShortcutKeys = Keys.Control | Keys.O;
            this.miFileOpen.Size = new Size(186, 22);
            this.miFileOpen.Text = "&Open...";
            this.miFileOpen.Click += new EventHandler(this.MiFileOpen_Click);
            //
            // miFileSave
            //
            this.miFileSave.Name = "miFileSave";
            this.miFileSave.ShortcutKeys = Keys.Control | Keys.S;
            this.miFileSave.Size = new Size(186, 22);
            this.miFileSave.Text = "&Save";
            this.miFileSave.Click += new EventHandler(this.MiFileSave_Click);
            //
            // miFileSaveAs
            //
            this.miFileSaveAs.Name = "miFileSaveAs";
            this.miFileSaveAs.ShortcutKeys = Keys.Control | Keys.Alt | Keys.S;
            this.miFileSaveAs.Size = new Size(186, 22);
            this.miFileSaveAs.Text = "Save &As...";
            this.miFileSaveAs.Click += new EventHandler(this.MiFileSaveAs_Click);
            //
            // miFileClose
            //
            this.miFileClose.Name = "miFileClose";
            this.miFileClose.ShortcutKeys = Keys.Control | Keys.W;
            this.miFileClose.Size = new Size(186, 22);
            this.miFileClose.Text = "&Close";
            this.miFileClose.Click += new EventHandler(this.CloseActiveEditor);
            //
            // toolStripSeparator13
            //
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new Size(183, 6);
            //
            // miExport
            //
            this.miExport.DropDownItems.AddRange(new ToolStripItem[] {
                this.miExportSI,
                this.miExportWD});
            this.miExport.Name = "miExport";
            this.miExport.Size = new Size(186, 22);
            this.miExport.Text = "Code Generator";
            this.miExport.DropDownOpening += new EventHandler(this.Export_Opening);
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
            this.miFileExit.Click += new EventHandler(this.MiFileExit_Click);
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
                this.toolStripSeparator9,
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
            this.miEditCut.Click += new EventHandler(this.MiEditCut_Click);
            //
            // miEditCopy
            //
            this.miEditCopy.Name = "miEditCopy";
            this.miEditCopy.ShortcutKeys = Keys.Control | Keys.C;
            this.miEditCopy.Size = new Size(259, 22);
            this.miEditCopy.Text = "&Copy";
            this.miEditCopy.Click += new EventHandler(this.MiEditCopy_Click);
            //
            // miEditPaste
            //
            this.miEditPaste.Name = "miEditPaste";
            this.miEditPaste.ShortcutKeys = Keys.Control | Keys.V;
            this.miEditPaste.Size = new Size(259, 22);
            this.miEditPaste.Text = "&Paste";
            this.miEditPaste.Click += new EventHandler(this.MiEditPaste_Click);
            //
            // miEditDelete
            //
            this.miEditDelete.Name = "miEditDelete";
            this.miEditDelete.ShortcutKeys = Keys.Delete;
            this.miEditDelete.Size = new Size(259, 22);
            this.miEditDelete.Text = "&Delete";
            this.miEditDelete.Click += new EventHandler(this.MiEditDelete_Click);
            //
            // toolStripSeparator11
            //
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new Size(256, 6);
            //
            // miEditExport
            //
            this.miEditExport.DropDownItems.AddRange(new ToolStripItem[] {
                this.miEditExportSI,
                this.miEditExportWD});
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
            this.miEditVbs.Click += new EventHandler(this.ExportSIToClipboard);
            //
            // miEditCs
            //
            this.miEditCs.Name = "miEditCs";
            this.miEditCs.ShortcutKeys = Keys.Control | Keys.Shift | Keys.C;
            this.miEditCs.Size = new Size(226, 22);
            this.miEditCs.Tag = "cs";
            this.miEditCs.Text = "C# Code";
            this.miEditCs.Click += new EventHandler(this.ExportSIToClipboard);
            //
            // miEditJs
            //
            this.miEditJs.Name = "miEditJs";
            this.miEditJs.ShortcutKeys = Keys.Control | Keys.Shift | Keys.J;
            this.miEditJs.Size = new Size(226, 22);
            this.miEditJs.Tag = "js";
            this.miEditJs.Text = "Javascript Code";
            this.miEditJs.Click += new EventHandler(this.ExportSIToClipboard);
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
            this.miEditFind.Click += new EventHandler(this.MiEditFind_Click);
            //
            // miEditReplace
            //
            this.miEditReplace.Name = "miEditReplace";
            this.miEditReplace.ShortcutKeys = Keys.Control | Keys.H;
            this.miEditReplace.Size = new Size(259, 22);
            this.miEditReplace.Text = "Find and &replace...";
            this.miEditReplace.Click += new EventHandler(this.MiEditReplace_Click);
            //
            // miFindAgain
            //
            this.miFindAgain.Name = "miFindAgain";
            this.miFindAgain.ShortcutKeys = Keys.F3;
            this.miFindAgain.Size = new Size(259, 22);
            this.miFindAgain.Text = "Find &again";
            this.miFindAgain.Click += new EventHandler(this.MiEditFindAgain_Click);
            //
            // miFindAgainReverse
            //
            this.miFindAgainReverse.Name = "miFindAgainReverse";
            this.miFindAgainReverse.ShortcutKeys = Keys.Shift | Keys.F3;
            this.miFindAgainReverse.Size = new Size(259, 22);
            this.miFindAgainReverse.Text = "Find again (&reverse)";
            this.miFindAgainReverse.Click += new EventHandler(this.MiEditFindAgainReverse_Click);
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
            this.miEditComment.Click += new EventHandler(this.MiEditComment_Click);
            //
            // miEditToggleBookmark
            //
            this.miEditToggleBookmark.Name = "miEditToggleBookmark";
            this.miEditToggleBookmark.ShortcutKeys = Keys.Control | Keys.F2;
            this.miEditToggleBookmark.Size = new Size(259, 22);
            this.miEditToggleBookmark.Text = "Toggle bookmark";
            this.miEditToggleBookmark.Click += new EventHandler(this.MiEditToggleBookmark_Click);
            //
            // miEditNextBookmark
            //
            this.miEditNextBookmark.Name = "miEditNextBookmark";
            this.miEditNextBookmark.ShortcutKeys = Keys.F2;
            this.miEditNextBookmark.Size = new Size(259, 22);
            this.miEditNextBookmark.Text = "Go to next bookmark";
            this.miEditNextBookmark.Click += new EventHandler(this.MiEditNextBookmark_Click);
            //
            // miEditPrevBookmark
            //
            this.miEditPrevBookmark.Name = "miEditPrevBookmark";
            this.miEditPrevBookmark.ShortcutKeys = Keys.Shift | Keys.F2;
            this.miEditPrevBookmark.Size = new Size(259, 22);
            this.miEditPrevBookmark.Text = "Go to previous bookmark";
            this.miEditPrevBookmark.Click += new EventHandler(this.MiEditPrevBookmark_Click);
            //
            // toolStripSeparator9
            //
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new Size(256, 6);
            //
            // miEditUndo
            //
            this.miEditUndo.Name = "miEditUndo";
            this.miEditUndo.ShortcutKeys = Keys.Control | Keys.Z;
            this.miEditUndo.Size = new Size(259, 22);
            this.miEditUndo.Text = "&Undo";
            this.miEditUndo.Click += new EventHandler(this.MiEditUndo_Click);
            //
            // miEditRedo
            //
            this.miEditRedo.Name = "miEditRedo";
            this.miEditRedo.ShortcutKeys = Keys.Control | Keys.Y;
            this.miEditRedo.Size = new Size(259, 22);
            this.miEditRedo.Text = "&Redo";
            this.miEditRedo.Click += new EventHandler(this.MiEditRedo_Click);
            //
            // miInsert
            //
            this.miInsert.DropDownItems.AddRange(new ToolStripItem[] {
                this.miInsertVariables,
                this.miInsertCommands,
                this.miInsertPassword,
                this.miInsertSpace});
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
            this.miInsertWikiVariables.Click += new EventHandler(this.MiInsertWiki_Click);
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
            this.miInsertWikiCommands.Click += new EventHandler(this.MiInsertWiki_Click);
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
            this.miInsertEncrypt.Click += new EventHandler(this.MiInsertPassword_Click);
            //
            // miInsertDecrypt
            //
            this.miInsertDecrypt.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.miInsertDecrypt.Name = "miInsertDecrypt";
            this.miInsertDecrypt.ShortcutKeys = Keys.Control | Keys.D;
            this.miInsertDecrypt.Size = new Size(157, 22);
            this.miInsertDecrypt.Tag = "Decryption";
            this.miInsertDecrypt.Text = "Decrypt";
            this.miInsertDecrypt.Click += new EventHandler(this.MiInsertPassword_Click);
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
                this.miOptionsShowVerticalRuler,
                this.toolStripSeparator4,
                this.miOptionsTabSize,
                this.miOptionsFont,
                this.toolStripSeparator12,
                this.miOptionsEncoding,
                this.miOptionsThemes});
            this.miOptions.Name = "miOptions";
            this.miOptions.Size = new Size(61, 20);
            this.miOptions.Text = "&Options";
            //
            // miOptionsSplit
            //
            this.miOptionsSplit.Name = "miOptionsSplit";
            this.miOptionsSplit.Size = new Size(331, 22);
            this.miOptionsSplit.Text = "Split text area";
            this.miOptionsSplit.Click += new EventHandler(this.MiOptionsSplit_Click);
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
            this.miOptionsShowSpaces.Click += new EventHandler(this.MiOptionsShowSpaces_Click);
            //
            // miOptionsNewlines
            //
            this.miOptionsNewlines.Name = "miOptionsNewlines";
            this.miOptionsNewlines.Size = new Size(331, 22);
            this.miOptionsNewlines.Text = "Show newlines";
            this.miOptionsNewlines.Click += new EventHandler(this.MiOptionsNewlines_Click);
            //
            // miOptionsLineNumbers
            //
            this.miOptionsLineNumbers.Name = "miOptionsLineNumbers";
            this.miOptionsLineNumbers.Size = new Size(331, 22);
            this.miOptionsLineNumbers.Text = "Show line numbers";
            this.miOptionsLineNumbers.Click += new EventHandler(this.MiOptionsLineNumbers_Click);
            //
            // miOptionsHighlightRow
            //
            this.miOptionsHighlightRow.Name = "miOptionsHighlightRow";
            this.miOptionsHighlightRow.Size = new Size(331, 22);
            this.miOptionsHighlightRow.Text = "Highlight current row";
            this.miOptionsHighlightRow.Click += new EventHandler(this.MiOptionsHighlightRow_Click);
            //
            // miOptionsBracket
            //
            this.miOptionsBracket.Name = "miOptionsBracket";
            this.miOptionsBracket.Size = new Size(331, 22);
            this.miOptionsBracket.Text = "Highlight matching brackets when cursor is after";
            this.miOptionsBracket.Click += new EventHandler(this.MiOptionsBracket_Click);
            //
            // miOptionsShowVerticalRuler
            //
            this.miOptionsShowVerticalRuler.Name = "miOptionsShowVerticalRuler";
            this.miOptionsShowVerticalRuler.Size = new Size(331, 22);
            this.miOptionsShowVerticalRuler.Text = "Show vertical ruler";
            this.miOptionsShowVerticalRuler.Click += new EventHandler(this.MiOptionsShowVerticalRuler_Click);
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
            this.miOptionsTabSize.Click += new EventHandler(this.MiOptionsTabSize_Click);
            //
            // miOptionsFont
            //
            this.miOptionsFont.Name = "miOptionsFont";
            this.miOptionsFont.Size = new Size(331, 22);
            this.miOptionsFont.Text = "Set font...";
            this.miOptionsFont.Click += new EventHandler(this.MiOptionsFont_Click);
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
                this.miPlaylist,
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
            this.miPlayMacro.Click += new EventHandler(this.MiPlay_Click);
            //
            // miPlaySelection
            //
            this.miPlaySelection.Name = "miPlaySelection";
            this.miPlaySelection.ShortcutKeys = Keys.F6;
            this.miPlaySelection.Size = new Size(206, 22);
            this.miPlaySelection.Tag = "selection";
            this.miPlaySelection.Text = "Play Line/&Selection";
            this.miPlaySelection.Click += new EventHandler(this.MiPlay_Click);
            //
            // miPlayFromHere
            //
            this.miPlayFromHere.Name = "miPlayFromHere";
            this.miPlayFromHere.ShortcutKeys = Keys.Shift | Keys.F6;
            this.miPlayFromHere.Size = new Size(206, 22);
            this.miPlayFromHere.Tag = "toEnd";
            this.miPlayFromHere.Text = "Play From &Here";
            this.miPlayFromHere.Click += new EventHandler(this.MiPlay_Click);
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
            this.miPlayAppend.Click += new EventHandler(this.MiPlayAppend_Click);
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
            this.miPlayIE.Click += new EventHandler(this.MiPlayIn_Click);
            //
            // miPlayFx
            //
            this.miPlayFx.Name = "miPlayFx";
            this.miPlayFx.Size = new Size(117, 22);
            this.miPlayFx.Text = "Firefox";
            this.miPlayFx.Click += new EventHandler(this.MiPlayIn_Click);
            //
            // miPlayCr
            //
            this.miPlayCr.Name = "miPlayCr";
            this.miPlayCr.Size = new Size(117, 22);
            this.miPlayCr.Text = "Chrome";
            this.miPlayCr.Click += new EventHandler(this.MiPlayIn_Click);
            //
            // miHelp
            //
            this.miHelp.DropDownItems.AddRange(new ToolStripItem[] {
                this.miHelpManual,
                this.miHelpCommands,
                this.miHelpForum,
                this.miHelpSensitive,
                this.toolStripSeparator14,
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
            this.miHelpSensitive.Click += new EventHandler(this.MiHelpSensitive_Click);
            //
            // toolStripSeparator14
            //
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new Size(209, 6);
            //
            // miHelpAbout
            //
            this.miHelpAbout.Name = "miHelpAbout";
            this.miHelpAbout.Size = new Size(212, 22);
            this.miHelpAbout.Text = "About valdaNia Editor";
            this.miHelpAbout.Click += new EventHandler(this.MiHelpAbout_Click);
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
            this.fileTabs.SelectedIndexChanged += new EventHandler(this.FileTabs_SelectedIndexChanged);
            this.fileTabs.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.fileTabs.Padding = new Point(_padding * 3, _padding);
            this.fileTabs.DrawItem += new DrawItemEventHandler(this.FileTabs_DrawItem);
            this.fileTabs.MouseDown += new MouseEventHandler(this.FileTabs_MouseDown);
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
            this.ctxmiEditCopy.Click += new EventHandler(this.MiEditCopy_Click);
            //
            // ctxmiEditPaste
            //
            this.ctxmiEditPaste.Name = "ctxmiEditPaste";
            this.ctxmiEditPaste.ShortcutKeys = Keys.Control | Keys.V;
            this.ctxmiEditPaste.Size = new Size(211, 22);
            this.ctxmiEditPaste.Text = "Paste";
            this.ctxmiEditPaste.Click += new EventHandler(this.MiEditPaste_Click);
            //
            // ctxmiEditComment
            //
            this.ctxmiEditComment.Name = "ctxmiEditComment";
            this.ctxmiEditComment.ShortcutKeys = Keys.Control | Keys.Q;
            this.ctxmiEditComment.Size = new Size(211, 22);
            this.ctxmiEditComment.Text = "Toggle Comment";
            this.ctxmiEditComment.Click += new EventHandler(this.MiEditComment_Click);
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
            this.ctxmiPlayMacro.Click += new EventHandler(this.MiPlay_Click);
            //
            // ctxmiPlaySelection
            //
            this.ctxmiPlaySelection.Name = "ctxmiPlaySelection";
            this.ctxmiPlaySelection.ShortcutKeys = Keys.F6;
            this.ctxmiPlaySelection.Size = new Size(211, 22);
            this.ctxmiPlaySelection.Tag = "selection";
            this.ctxmiPlaySelection.Text = "Play line/selection";
            this.ctxmiPlaySelection.Click += new EventHandler(this.MiPlay_Click);
            //
            // ctxmiPlayFromHere
            //
            this.ctxmiPlayFromHere.Name = "ctxmiPlayFromHere";
            this.ctxmiPlayFromHere.ShortcutKeys = Keys.Shift | Keys.F6;
            this.ctxmiPlayFromHere.Size = new Size(211, 22);
            this.ctxmiPlayFromHere.Tag = "toEnd";
            this.ctxmiPlayFromHere.Text = "Play from here";
            this.ctxmiPlayFromHere.Click += new EventHandler(this.MiPlay_Click);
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
                this.ctxJs,
                this.ctxJava});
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
            this.btnClose.Location = new Point(700, 0);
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
            // statusStrip
            //
            this.statusStripLabelFileType = NewStatusLabel("statusStripLabelFileType");
            this.statusStripLabelFileLines = NewStatusLabel("statusStripLabelFileLines");
            this.statusStripLabelEncoding = NewStatusLabel("statusStripLabelEncoding");
            this.statusStripLabelEncoding.MouseDown += new MouseEventHandler(this.SwitchStatusBarEncoding_MouseDown);
            this.statusStripLabelEmpty = NewStatusLabel("statusStripLabelEmpty");
            this.statusStripLabelEmpty.Spring = true;
            this.statusStripLabelLnCol = NewStatusLabel("statusStripLabelLnCol");
            this.statusStripLabelSel = NewStatusLabel("statusStripLabelSel");
            this.statusStripLabelOvrIns = NewStatusLabel("statusStripLabelOvrIns");
            this.statusStripLabelInfo = NewStatusLabel("statusStripLabelInfo");
            this.statusStripLabelInfo.Image = Properties.Resources.info_l_circle_24_0_219ca5_none;
            this.statusStrip = new StatusStrip();
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Dock = DockStyle.Fill;
            this.statusStrip.SizingGrip = false;
            this.statusStrip.Items.AddRange(new ToolStripItem[] {
                this.statusStripLabelFileType, this.statusStripLabelFileLines, this.statusStripLabelEncoding, this.statusStripLabelEmpty,
                this.statusStripLabelLnCol, this.statusStripLabelSel, this.statusStripLabelOvrIns, this.statusStripLabelInfo});
            this.tableLayoutStatusBar = new TableLayoutPanel { Name = "tableLayoutStatusBar", Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 1, Margin = new Padding(0) };
            this.tableLayoutStatusBar.Controls.Add(this.statusStrip, 0, 0);
            //
            // sidebar
            //
            this.sidebarBtnNew = NewSidebarButton("sidebarBtnNew", Properties.Resources.file_o_28_4_ecf0f1, "New file", null, this.MiFileNew_Click);
            this.sidebarBtnOpen = NewSidebarButton("sidebarBtnOpen", Properties.Resources.folder_open_o_28_4_ecf0f1, "Open file", null, this.MiFileOpen_Click);
            this.sidebarBtnSave = NewSidebarButton("sidebarBtnSave", Properties.Resources.save_28_4_ecf0f1, "Save file", null, this.MiFileSave_Click);
            this.sidebarBtnPlay = NewSidebarButton("sidebarBtnPlay", Properties.Resources.play_28_4_ecf0f1, "Play macro", "macro", this.MiPlay_Click);
            this.sidebarBtnJava = NewSidebarButton("sidebarBtnJava", Properties.Resources.file_code_o_28_4_ecf0f1, "Export to WebDriver Java", "java", this.ConvertToString);
            this.sidebarBtnVbs = NewSidebarButton("sidebarBtnVbs", Properties.Resources.file_code_o_28_4_ecf0f1, "Export to VBScript", "vbs", this.ConvertToString);
            this.sidebarBtnCs = NewSidebarButton("sidebarBtnCs", Properties.Resources.file_code_o_28_4_ecf0f1, "Export to C#", "cs", this.ConvertToString);
            this.sidebarBtnJs = NewSidebarButton("sidebarBtnJs", Properties.Resources.file_code_o_28_4_ecf0f1, "Export to JavaScript", "js", this.ConvertToString);
            this.sidebarBtnPlaylist = NewSidebarButton("sidebarBtnPlaylist", Properties.Resources.list_28_4_ecf0f1, "Build playlist", null, this.MiPlaylist_Click);
            this.tableLayoutPanel2Left = new TableLayoutPanel { Name = "tableLayoutPanel2Left", Dock = DockStyle.Fill, ColumnCount = 1, Margin = new Padding(0),
                                                               BackColor = Color.FromArgb(65, 64, 66) };
            this.tableLayoutPanel2Left.Controls.AddRange(new Control[] { this.sidebarBtnNew, this.sidebarBtnOpen, this.sidebarBtnSave, this.sidebarBtnPlay,
                this.sidebarBtnJava, this.sidebarBtnVbs, this.sidebarBtnCs, this.sidebarBtnJs, this.sidebarBtnPlaylist });
            //
            // panel1, tableLayoutPanel1Right, tableLayoutPanel3Top, toolStripContainer
            //
            this.panel1 = new Panel { Name = "panel1", Dock = DockStyle.Fill, Margin = new Padding(0) };
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Controls.Add(this.fileTabs);
            this.btnClose.Visible = false;
            this.tableLayoutPanel1Right = new TableLayoutPanel { Name = "tableLayoutPanel1Right", Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 2, Margin = new Padding(0) };
            this.tableLayoutPanel1Right.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1Right.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this.tableLayoutPanel1Right.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1Right.Controls.Add(this.tableLayoutStatusBar, 0, 1);
            this.tableLayoutPanel3Top = new TableLayoutPanel { Name = "tableLayoutPanel3Top", Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1, Margin = new Padding(0) };
            this.tableLayoutPanel3Top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 44F));
            this.tableLayoutPanel3Top.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3Top.Controls.Add(this.tableLayoutPanel2Left, 0, 0);
            this.tableLayoutPanel3Top.Controls.Add(this.tableLayoutPanel1Right, 1, 0);
            this.toolStripContainer = new ToolStripContainer { Name = "toolStripContainer", Dock = DockStyle.Fill };
            this.toolStripContainer.ContentPanel.Controls.Add(this.tableLayoutPanel3Top);
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.mainMenu);
            this.mainMenu.Dock = DockStyle.Top;
            //
            // TextEditorForm
            //
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(784, 562);
            this.Controls.Add(this.toolStripContainer);
            this.MainMenuStrip = this.mainMenu;
            this.MinimumSize = new Size(400, 300);
            this.Name = "EditorForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = MsgBoxCaption;
            this.FormClosing += new FormClosingEventHandler(this.EditorForm_FormClosing);
            this.DragDrop += new DragEventHandler(this.EditorForm_DragDrop);
            this.DragEnter += new DragEventHandler(this.EditorForm_DragEnter);
            this.Load += new EventHandler(this.EditorForm_Load);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.ctxFileTabs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static ToolStripMenuItem NewMenuItem(string name, string text, string tag, EventHandler click, params ToolStripItem[] items)
        {
            var item = new ToolStripMenuItem(text) { Name = name, Tag = tag };
            item.DropDownItems.AddRange(items);
            if (click != null)
                item.Click += click;
            return item;
        }

        private static ToolStripStatusLabel NewStatusLabel(string name)
        {
            return new ToolStripStatusLabel { Name = name, BorderSides = ToolStripStatusLabelBorderSides.Right };
        }

        private Button NewSidebarButton(string name, Image image, string toolTipText, string tag, EventHandler click)
        {
            var button = new Button { Name = name, Image = image, Tag = tag, Size = new Size(36, 36), FlatStyle = FlatStyle.Flat, Margin = new Padding(4, 4, 4, 0) };
            button.FlatAppearance.BorderSize = 0;
            this.toolTip.SetToolTip(button, toolTipText);
            button.Click += click;
            return button;
        }
    }
}

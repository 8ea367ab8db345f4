/*
 * Hosts a tabbed text editor in which each tab page carries a TextEditorControl; the constructor
 * either opens the given files or adds one new, empty document. Highlighting is picked in two
 * steps: SetHighlightingStrategy maps a file extension to a language key, then the current theme
 * (default, dark or custom) chooses a built-in, dark or user-defined strategy for that key. Dark
 * and custom language modes come from .xshd files in a per-user AppData folder through
 * GetCustomStrategy, which relies on the flag that CheckHighlightingFilesExist sets. Colours for
 * the valdaNia custom strategies are read from an XML file by LoadXMLColorsForHighlighting, with
 * fixed defaults when reading fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Web;
using System.Windows.Forms;
using valdaNiaEditor.Highlighting;
using valdaNiaEditor.InfoBox;
using valdaNiaEditor.Spinners;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;

namespace valdaNiaEditor
{
    /// <summary>
    /// Editor's main interface, including tabs for multiple files
    /// </summary>
    public partial class EditorForm : Form
    {
        /// <summary>
        /// Caption for the error dialogs shown by the highlighting methods below.
        /// </summary>
        private const string MsgBoxCaption = "valdaNia Editor";
        /// <summary>
        /// Set to true only at the end of the file-opening constructor, after the first tabs exist;
        /// being readonly, it stays false for a form built with the parameterless constructor
        /// alone.
        /// </summary>
        private readonly bool _canInvoke;

        /// <summary>
        /// Folder used for datasource files; set once in the file-opening constructor, either from
        /// the caller or from the Personal-folder fallback.
        /// </summary>
        private string _datasourceFolder;
        private bool _formBoundsLoaded;
        private ITextEditorProperties _editorSettings;
        private FindAndReplaceForm _findForm = new FindAndReplaceForm();
        private string _highlightingStrategy = string.Empty;
        private MruStripMenu _mruStripMenu;
        /// <summary>
        /// Theme key read by SetHighlightingStrategy and GetCustomStrategy; only "default", "dark"
        /// and "custom" select themed strategies, and any other value, null included, gets the
        /// library's default strategy.
        /// </summary>
        private string _editorTheme;
        /// <summary>
        /// Cached result of CheckHighlightingFilesExist; it stays false until that method runs, and
        /// while false GetCustomStrategy returns null under the dark theme.
        /// </summary>
        private bool _doHighlightFilesExist;

        /// <summary>
        /// Text measured by XOffset; _space is the extra gap added to its measured width.
        /// </summary>
        private const string _close = "X";
        private const int _padding = 4;
        private const int _space = 5;

        /// <summary>
        /// All three paths point into the same per-user AppData folder. valdaNiaHighlightDirInfo is
        /// created once, at field initialisation, from that folder path.
        /// </summary>
        private string xmlPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            @"Priveren\valdaNia Highlight\MacroColors.xml");
        private string valdaNiaHighlightPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            @"Priveren\valdaNia Highlight\");
        private DirectoryInfo valdaNiaHighlightDirInfo = new DirectoryInfo(System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            @"Priveren\valdaNia Highlight\"));

        private System.ComponentModel.IContainer components;
        private MenuStrip mainMenu;
        private OpenFileDialog openFileDialog;
        private ToolStripMenuItem miEdit;
        private ToolStripMenuItem miEditCut;
        private ToolStripMenuItem miEditCopy;
        private ToolStripMenuItem miEditPaste;
        private ToolStripMenuItem miEditDelete;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem miEditFind;
        private ToolStripMenuItem miEditReplace;
        private SaveFileDialog saveFileDialog;
        private ToolStripMenuItem miFindAgain;
        private ToolStripMenuItem miOptions;
        private ToolStripMenuItem miOptionsSplit;
        private ToolStripMenuItem miOptionsShowSpaces;
        private ToolStripMenuItem miOptionsNewlines;
        private ToolStripMenuItem miOptionsHighlightRow;
        private ToolStripMenuItem miOptionsBracket;
        private ToolStripMenuItem miOptionsShowVerticalRuler;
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
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem miEditUndo;
        private ToolStripMenuItem miEditRedo;
        private ToolStripMenuItem miPlay;
        private ToolStripMenuItem miPlayMacro;
        private ToolStripMenuItem miPlayAppend;
        private ToolStripMenuItem miHelp;
        private ToolStripMenuItem miHelpManual;
        private ToolStripMenuItem miHelpCommands;
        private ToolStripMenuItem miHelpForum;
        private ToolStripSeparator toolStripSeparator14;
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
        private ToolStripMenuItem miExportSI;
        private ToolStripMenuItem miExportWDJava;
        private ToolStripMenuItem miExportVbs;
        private ToolStripMenuItem miExportCs;
        private ToolStripMenuItem miExportJs;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem ctxExport;
        private ToolStripMenuItem ctxJava;
        private ToolStripMenuItem ctxCs;
        private ToolStripMenuItem ctxVbs;
        private ToolStripMenuItem ctxJs;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem miEditExport;
        private ToolStripMenuItem miEditJava;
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
        private ToolStripMenuItem miInsertSpace;
        private ToolStripMenuItem miExport;
        private ToolStripMenuItem miFile;
        private ToolStripMenuItem miFileNew;
        private ToolStripMenuItem miFileOpen;
        private ToolStripMenuItem miFileSave;
        private ToolStripMenuItem miFileSaveAs;
        private ToolStripMenuItem miFileClose;
        private ToolStripMenuItem miRecentFileList;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripMenuItem miFileExit;
        private ToolStripMenuItem miExportWD;
        private ToolStripMenuItem miExportWDCs;
        private ToolStripMenuItem miEditExportSI;
        private ToolStripMenuItem miEditExportWD;
        private ToolStripMenuItem miEditWDCs;
        private ToolStripContainer toolStripContainer;
        private TableLayoutPanel tableLayoutPanel1Right;
        protected ToolStripSeparator toolStripSeparator1;
        private TabControl fileTabs;
        private ToolStripMenuItem miOptionsThemes;
        private ToolStripMenuItem miOptionsDefault;
        private ToolStripMenuItem miOptionsDark;
        private ToolStripMenuItem customizeForToolStripMenuItem;
        private ToolStripMenuItem miOptionsVbsFiles;
        private ToolStripMenuItem miOptionsJavaScriptFiles;
        private ToolStripMenuItem miOptionsCsharpFiles;
        private ToolStripMenuItem miOptionsJavaFiles;
        private ToolStripMenuItem miOptionsCustom;
        private ToolStripMenuItem miOptionsXmlFiles;
        private ToolStripMenuItem valdaNiaFilesiimToolStripMenuItem;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel3Top;
        private TableLayoutPanel tableLayoutStatusBar;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusStripLabelFileType;
        private TableLayoutPanel tableLayoutPanel2Left;
        private Button sidebarBtnOpen;
        private Button sidebarBtnNew;
        private Button sidebarBtnSave;
        private Button sidebarBtnPlay;
        private Button sidebarBtnJava;
        private Button sidebarBtnVbs;
        private Button sidebarBtnCs;
        private Button sidebarBtnJs;
        private ToolStripStatusLabel statusStripLabelFileLines;
        private ToolStripStatusLabel statusStripLabelEncoding;
        private ToolStripStatusLabel statusStripLabelEmpty;
        private ToolStripStatusLabel statusStripLabelLnCol;
        private ToolStripStatusLabel statusStripLabelOvrIns;
        private ToolStripStatusLabel statusStripLabelSel;
        private ToolStripStatusLabel statusStripLabelInfo;
        private Button sidebarBtnPlaylist;
        private ToolStripMenuItem miPlaylist;

        /// <summary>
        /// An empty or null datasource falls back to valdaNia\Datasources under the user's Personal
        /// folder.
        /// </summary>
        internal EditorForm(ICollection<string> filesList, String datasource, int openLine) : this()
        {
            // Example: null or "" gives <Personal>\valdaNia\Datasources, while any other string is
            // used unchanged, even one naming a folder that does not exist.
            _datasourceFolder = string.IsNullOrEmpty(datasource)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "valdaNia\\Datasources")
                : datasource;

            // An empty list skips file opening and adds one new, empty tab instead.
            if (filesList.Count > 0)
            {
                if (filesList.Count ==1 && openLine > 0)
                {
                     OpenFiles(filesList,openLine);
                }
                else
                {
                    OpenFiles(filesList, 0);
                }

            }
            else
                AddNewTextEditor("New file", true);
            _canInvoke = true;
        }

        /// <summary>
        /// Shared setup; the file-opening constructor chains here through this(), so the controls
        /// exist before any file is opened.
        /// </summary>
        internal EditorForm()
        {
                // The designer-built controls are created first, so CustomInitializeComponent runs
                // against controls that already exist.
                InitializeComponent();
                // Takes the icon associated with the running executable as the window icon.
                Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
                CustomInitializeComponent();
        }

        /// <summary>Reference to IIterator of all open TextEditorControls </summary>
        private IEnumerable<TextEditorControl> AllEditors =>
            fileTabs.Controls.Cast<TabPage>().SelectMany(t => t.Controls.OfType<TextEditorControl>(), (t, c) => c);

        /// <returns>Reference to the active TextEditorControl</returns>
        public TextEditorControl ActiveEditor
        {
            get
            {
                // With no tabs there is no editor to return; otherwise the first TextEditorControl
                // on the selected tab is returned, or null if that tab holds none.
                if (fileTabs.TabPages.Count == 0)
                    return null;

                return fileTabs.SelectedTab.Controls
                    .OfType<TextEditorControl>()
                    .FirstOrDefault();
            }
            set
            {
                // Linear search over the tabs; a value that matches no tab leaves the selection
                // unchanged. Because FirstOrDefault yields null for a tab without an editor, a
                // null value selects the first such tab.
                foreach (TabPage t in fileTabs.TabPages)
                {
                    if (value == t.Controls.OfType<TextEditorControl>().FirstOrDefault())
                    {
                        fileTabs.SelectedTab = t;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Backing field written only through CallingBrowser, after its menu update.
        /// </summary>
        private BrowserType _callingBrowser;

        /// <summary>
        /// The calling browser window detected, if any, on Editor invoking
        /// </summary>
        internal BrowserType CallingBrowser
        {
            get
            { return _callingBrowser; }
            set
            {
                // Each recognised browser marks its matching Play-in item, and both IE types share
                // one item. Other values leave the menu items untouched, yet they are still stored
                // below, so the getter returns the last value set.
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
                    default:
                        break;
                }
                _callingBrowser = value;
            }
        }

        /// <summary>
        /// Null until the first CanPlayMacro read, then holds the registry answer.
        /// </summary>
        private bool? _canPlayMacro;

        /// <summary>
        ///  Returns True, if Play is allowed in Windows Registry, else False
        /// </summary>
        public bool CanPlayMacro
        {
            get
            {
                // The registry is read on first access only; later changes to that setting are not
                // seen by this form instance.
                if (!_canPlayMacro.HasValue)
                {
                    _canPlayMacro = RegistryTasks.GetPlayAllowed();
                }
                return _canPlayMacro.Value;
            }
        }

        /// <summary>
        /// Width of the close text in the tab font plus _space pixels; for example, if "X" measures
        /// 9 pixels, the offset is 14. It is measured on every read, so it follows changes to the
        /// tab font.
        /// </summary>
        private int XOffset => TextRenderer.MeasureText(_close, fileTabs.Font).Width + _space;

        /// <summary> Sets Highlighting Strategy on open file/document </summary>
        public void SetHighlightingStrategy(TextEditorControl editor,string ext)
        {
            IHighlightingStrategy highlightingStrategy;
            string strategyName = "";
            // The extension is lowercased and all leading dots are stripped, so ".JS" and "js"
            // both become "js" and map to the JavaScript key. A null extension leaves the key
            // empty, which falls to each theme's default branch.
            if (ext != null)
            {
                ext = ext.ToLowerInvariant();
                ext = ext.TrimStart('.');
            }

            // Several extensions share one key, for example "h" and "cpp" use the C# key and
            // "html" the XML key; unlisted extensions such as "txt" leave the key empty, the same
            // as null.
            if (ext != null)
                switch (ext)
                {
                    case "iim":
                    case "macro":
                    case "valdania":
                        strategyName = "valdania";
                        break;
                    case "vbnet":
                    case "vbs":
                    case "vb":
                        strategyName = "vbs";
                        break;
                    case "javascript":
                    case "js":
                    case "json":
                        strategyName = "javascript";
                        break;
                    case "c#":
                    case "cs":
                    case "h":
                    case "cpp":
                        strategyName = "csharp";
                        break;
                    case "java":
                        strategyName = "java";
                        break;
                    case "xml":
                    case "xshd":
                    case "xsl":
                    case "xslt":
                    case "xsd":
                    case "config":
                    case "manifest":
                    case "resx":
                    case "csproj":
                    case "vcproj":
                    case "vbproj":
                    case "settings":
                    case "aspx":
                    case "html":
                        strategyName = "xml";
                        break;
                }

            // The theme picks the family: built-in library modes for default, dark .xshd modes or
            // built-in dark strategies for dark, and custom .xshd modes or XML-coloured strategies
            // for custom.
            switch (_editorTheme)
            {
                case "default":
                    {
                        switch (strategyName)
                        {
                            case "valdania":
                                // Default theme: valdaNia files use the editor's own strategy,
                                // every other key a library mode by name, and an empty key the
                                // library default.
                                highlightingStrategy = new valdaNiaHighlightingStrategy();
                                break;
                            case "vbs":
                                highlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategy("VBNET");
                                break;
                            case "javascript":
                                highlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategy("JavaScript");
                                break;
                            case "csharp":
                                highlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategy("C#");
                                break;
                            case "java":
                                highlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategy("Java");
                                break;
                            case "xml":
                                highlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategy("XML");
                                break;
                            default:
                                highlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategy();
                                break;
                        }
                        break;
                    }
                case "dark":
                    {
                        switch (strategyName)
                        {
                            case "valdania":
                                // The dark valdaNia strategy is constructed directly, so it does
                                // not depend on the .xshd files; the other dark languages do,
                                // through GetCustomStrategy.
                                highlightingStrategy = new HighlightingStrategyDark();
                                break;
                            case "vbs":
                                // GetCustomStrategy can return null here; the check after this
                                // switch replaces that result with the dark fallback.
                                highlightingStrategy = GetCustomStrategy("VBNETDark");
                                break;
                            case "javascript":
                                highlightingStrategy = GetCustomStrategy("JavaScriptDark");
                                break;
                            case "csharp":
                                highlightingStrategy = GetCustomStrategy("C#Dark");
                                break;
                            case "java":
                                highlightingStrategy = GetCustomStrategy("JavaDark");
                                break;
                            case "xml":
                                highlightingStrategy = GetCustomStrategy("XMLDark");
                                break;
                            default:
                                highlightingStrategy = new HighlightingStrategyDarkNovaldaNia();
                                break;
                        }
                        break;
                    }
                case "custom":
                    {
                        switch (strategyName)
                        {
                            case "valdania":
                                // The user colours are reloaded from XML before the valdaNia custom
                                // strategy is built, so edits made to MacroColors.xml take effect
                                // the next time highlighting is set.
                                LoadXMLColorsForHighlighting();
                                highlightingStrategy = new valdaNiaCustomHighlightingStrategy();
                                break;
                            case "vbs":
                                highlightingStrategy = GetCustomStrategy("VBNETCustom");
                                break;
                            case "javascript":
                                highlightingStrategy = GetCustomStrategy("JavaScriptCustom");
                                break;
                            case "csharp":
                                highlightingStrategy = GetCustomStrategy("C#Custom");
                                break;
                            case "java":
                                highlightingStrategy = GetCustomStrategy("JavaCustom");
                                break;
                            case "xml":
                                // Under the custom theme XML files use the built-in XML mode, not
                                // a custom .xshd mode.
                                highlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategy("XML");
                                break;
                            default:
                                // As in the valdaNia branch, the XML colours are reloaded before
                                // the custom strategy for unrecognised extensions is built.
                                LoadXMLColorsForHighlighting();
                                highlightingStrategy = new HighlightingStrategyCustomNovaldaNia();
                                break;
                        }
                        break;
                    }
                default:
                    // An unknown or unset theme ignores the extension and uses the library
                    // default.
                    highlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategy();
                    break;
            }

            // If the getting applicable highlight theme method returned null,
            // proceed with mode-specific default strategy:
            if (highlightingStrategy == null)
            {
                // Fallback by theme: for example, a .java file under the dark theme, with the
                // .xshd check not passed, ends here with the dark strategy that has no valdaNia
                // rules.
                switch (_editorTheme)
                {
                    case "dark":
                        highlightingStrategy = new HighlightingStrategyDarkNovaldaNia();
                        break;
                    case "custom":
                        highlightingStrategy = new HighlightingStrategyCustomNovaldaNia();
                        break;
                    default:
                        highlightingStrategy = HighlightingStrategyFactory.CreateHighlightingStrategy();
                        break;
                }
            }

            // The strategy is set on this editor's document, and Refresh repaints the form so the
            // new colours show at once.
            editor.Document.HighlightingStrategy = highlightingStrategy;
            Refresh();
        }

        /// <summary>
        /// Returns the named mode from the AppData .xshd folder, first creating that folder for the
        /// dark and custom themes. It returns null when the theme is dark and the file check has
        /// not passed; on a loading error it shows a dialog and returns the library default.
        /// </summary>
        private IHighlightingStrategy GetCustomStrategy(string highlightName)
        {
            // The folder is created only when missing and only for the dark and custom themes;
            // under any other theme a missing folder is left as it is.
            if (!Directory.Exists(valdaNiaHighlightPath))
            {
                if (_editorTheme == "custom" || _editorTheme == "dark")
                {
                    try
                    {
                        Directory.CreateDirectory(valdaNiaHighlightPath);
                    }
                    catch (IOException exp)
                    {
                        // A failed folder creation is reported but does not stop the method; the
                        // strategy lookup below still runs.
                        DialogBox.Show($"Exception {exp.GetType().Name} occurred: {exp.Message}", MsgBoxCaption,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            IHighlightingStrategy retval;
            // This condition reduces to "files exist, or the theme is not dark". With the dark
            // theme and no complete set of files, the method returns null and the caller falls
            // back to the dark strategy that has no valdaNia rules.
            if (!_doHighlightFilesExist && _editorTheme != "dark" || _doHighlightFilesExist)
            {
                try
                {
                    // A new file provider for the folder is added to the shared
                    // HighlightingManager on each call, before the named mode is requested from
                    // it.
                    var provider = new FileSyntaxModeProvider(valdaNiaHighlightPath);
                    HighlightingManager.Manager.AddSyntaxModeFileProvider(provider);
                    retval = HighlightingStrategyFactory.CreateHighlightingStrategy(highlightName);
                }
                catch (Exception exp)
                {
                    // Any failure, such as a malformed colour value in a .xshd file, is shown to
                    // the user and replaced by the library default strategy, so this path falls
                    // back instead of returning null.
                    DialogBox.Show($"Exception {exp.GetType().Name} occurred: {exp.Message}\n"+
                        $"If the themes mode file exists, make sure it does not contain any errors, e.g. invalid color value input. You can open the file via menu Settings/Themes/Customize for...",
                        MsgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    retval = HighlightingStrategyFactory.CreateHighlightingStrategy();
                }
            }
            else
            {
                return null;
            }

            return retval;
        }

        /// <summary>
        /// Check whether the necessary highlighting files, i.e. silent themes highlight files exist
        /// </summary>
        public bool CheckHighlightingFilesExist()
        {
            // The ten dark and custom mode files, listed in the order the comparison below expects
            // them.
            List<string> expectedFileNames = new List<string>();
            expectedFileNames.Add("CSharpCustom.xshd");
            expectedFileNames.Add("CSharpDark.xshd");
            expectedFileNames.Add("JavaCustom.xshd");
            expectedFileNames.Add("JavaDark.xshd");
            expectedFileNames.Add("JavaScriptCustom.xshd");
            expectedFileNames.Add("JavaScriptDark.xshd");
            expectedFileNames.Add("VBNETCustom.xshd");
            expectedFileNames.Add("VBNETDark.xshd");
            expectedFileNames.Add("XMLCustom.xshd");
            expectedFileNames.Add("XMLDark.xshd");

            List<string> existingFileNames = new List<string>();
            if (Directory.Exists(valdaNiaHighlightPath))
            {
                // Only top-level .xshd names are collected; a missing folder leaves the list
                // empty, and the check then fails.
                foreach (var file in valdaNiaHighlightDirInfo.GetFiles("*.xshd", SearchOption.TopDirectoryOnly))
                {
                    existingFileNames.Add(file.Name);
                }
            }

            // SequenceEqual compares by count and in order, so the check passes only when the
            // folder's .xshd files are exactly these ten names in the listed order; one extra
            // .xshd file, even an unrelated one, makes it fail.
            if (expectedFileNames.SequenceEqual(existingFileNames))
            {
                // The result is stored as well as returned, because GetCustomStrategy reads the
                // field rather than calling this method.
                return _doHighlightFilesExist = true;
            }
            else
            {
                return _doHighlightFilesExist = false;
            }
        }

        /// <summary>
        /// Load colors from an XML-Serialized file
        /// </summary>
        public void LoadXMLColorsForHighlighting()
        {
            try
            {
                // Each of the seventeen colours read from MacroColors.xml goes through
                // ConvertXMLColorToInt before it is written to the shared valdaNiaColorStyler
                // member.
                var xmlColor = XMLColorSerializer.LoadFromXML(xmlPath);
                valdaNiaColorStyler.BackgroundColor_ = ConvertXMLColorToInt(xmlColor.BackgroundColor);
                valdaNiaColorStyler.TextColor_ = ConvertXMLColorToInt(xmlColor.TextColor);
                valdaNiaColorStyler.LineNumbersColor_ = ConvertXMLColorToInt(xmlColor.LineNumbersColor);
                valdaNiaColorStyler.CommentsColor_ = ConvertXMLColorToInt(xmlColor.CommentsColor);
                valdaNiaColorStyler.CommandsColor_ = ConvertXMLColorToInt(xmlColor.CommandsColor);
                valdaNiaColorStyler.EncryptedPasswordColor_ = ConvertXMLColorToInt(xmlColor.EncryptedPasswordColor);
                valdaNiaColorStyler.QuotedStringColor_ = ConvertXMLColorToInt(xmlColor.QuotedStringColor);
                valdaNiaColorStyler.ConstantsColor_ = ConvertXMLColorToInt(xmlColor.ConstantsColor);
                valdaNiaColorStyler.FunctionsColor_ = ConvertXMLColorToInt(xmlColor.FunctionsColor);
                valdaNiaColorStyler.VariablesColor_ = ConvertXMLColorToInt(xmlColor.VariablesColor);
                valdaNiaColorStyler.BuiltInVariablesColor_ = ConvertXMLColorToInt(xmlColor.BuiltInVariablesColor);
                valdaNiaColorStyler.ParametersColor_ = ConvertXMLColorToInt(xmlColor.ParametersColor);
                valdaNiaColorStyler.AttributesColor_ = ConvertXMLColorToInt(xmlColor.AttributesColor);
                valdaNiaColorStyler.BlanksColor_ = ConvertXMLColorToInt(xmlColor.BlanksColor);
                valdaNiaColorStyler.OperatorsColor_ = ConvertXMLColorToInt(xmlColor.OperatorsColor);
                valdaNiaColorStyler.TabulatorsColor_ = ConvertXMLColorToInt(xmlColor.TabulatorsColor);
                valdaNiaColorStyler.SpacesColor_ = ConvertXMLColorToInt(xmlColor.SpacesColor);
            }
            catch (Exception)
            {
                // Any exception, such as a missing or unreadable MacroColors.xml, resets all
                // seventeen colours here, which also overwrites any colours already taken from the
                // file before the failure.
                valdaNiaColorStyler.BackgroundColor_ = Color.FromArgb(255, 255, 255, 254);      // Document text / lines and background
                valdaNiaColorStyler.TextColor_ = Color.FromArgb(255, 0, 0, 1);                  // Commands description
                valdaNiaColorStyler.LineNumbersColor_ = Color.FromArgb(255, 0, 0, 1);           // Line numbers
                valdaNiaColorStyler.CommentsColor_ = Color.FromArgb(255, 01, 128, 0);           // Command "REM"
                valdaNiaColorStyler.CommandsColor_ = Color.FromArgb(255, 0, 153, 204);          // Command names e.g. LOOP, SET, EXTRACT, PAUSE etc.
                valdaNiaColorStyler.EncryptedPasswordColor_ = Color.FromArgb(255, 32, 178, 171);           // Encrypted password highlight color in commands e.g. ADD !EXTRACT "encrypted"
                valdaNiaColorStyler.QuotedStringColor_ = Color.FromArgb(255, 255, 69, 1);       // "Values" in commands
                valdaNiaColorStyler.ConstantsColor_ = Color.FromArgb(255, 255, 00, 1);          // Constants e.g. 1, 2, 3 etc.
                valdaNiaColorStyler.FunctionsColor_ = Color.FromArgb(255, 0, 153, 204);         // Functions e.g. EXTRACT
                valdaNiaColorStyler.VariablesColor_ = Color.FromArgb(255, 255, 140, 1);         // Variables e.g !VAR*
                valdaNiaColorStyler.BuiltInVariablesColor_ = Color.FromArgb(255, 48, 00, 211);  // Built-in variables e.g. !EXTRACT, !FILE etc.
                valdaNiaColorStyler.ParametersColor_ = Color.FromArgb(255, 178, 34, 3);         // Parameters e.g. *var*, CONTENT
                valdaNiaColorStyler.AttributesColor_ = Color.FromArgb(255, 0, 0, 1);            // Attributes e.g. var1, TYPE
                valdaNiaColorStyler.BlanksColor_ = Color.FromArgb(255, 184, 134, 12);           // Blanks
                valdaNiaColorStyler.OperatorsColor_ = Color.FromArgb(255, 0, 0, 140);           // Operators e.g. {, }
                valdaNiaColorStyler.TabulatorsColor_ = Color.FromArgb(255, 0, 0, 1);            // Tabulators
                valdaNiaColorStyler.SpacesColor_ = Color.FromArgb(255, 0, 0, 1);                // Spaces
            }
        }
    }
}

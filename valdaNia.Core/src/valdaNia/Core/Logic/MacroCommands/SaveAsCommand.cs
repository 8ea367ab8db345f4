/*
 * Saves the current browser page, or the macro's extracted values, to a file, according to the
 * TYPE, FOLDER and FILE parts of a SAVEAS command. DoPlay switches on the lowercased type: bmp and
 * png go to ScreenshotCommand.TakeScreenShot, txt writes the page's innerText, htm and mht save
 * the document through IPersistFile, cpl goes straight to the browser's Save As dialog, and
 * extract appends the player's extracted values to a CSV file. When writing txt, htm or mht output
 * throws, SaveAsUsingDialog takes over: it fills the dialog hook's save parameters and calls
 * ShowSaveAsDialog, which runs the browser's Save As command and waits for the hook's DialogClosed
 * event.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using mshtml;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class SaveAsCommand : Command
    {
        public SaveAsCommand()
        {
        }

        public SaveAsCommand(string arguments)
            : base(arguments)
        {
        }

        public static class Constants
        {
            /// <summary>
            /// Returned by Name and matched literally at the start of Regex.
            /// </summary>
            public const string CommandName = "SAVEAS";
            /// <summary>
            /// Passed to GetSaveAsFileName as the document name and extension when SaveExtractFile
            /// builds its target path.
            /// </summary>
            public const string ExtractFileName = "extract";
            public const string ExtractFileExt = "csv";

            public const string MsgInvaildFileFormat = "Only BMP|PNG|TXT|HTM|MHT|CPL file types are supported.";
            public const string MsgInvaildFolderPath = "Cannot create or access directory {0}.";
            public const string MsgInvalidFileParam = "File name {0} contains one or more invalid characters";
            public const string MsgWebBrowserNotInitialized = "Failed to run a command because no page have been opened in the web browser.";
            public const string MsgAccessDenied = "Error accessing file {0}. {1}";
        }

        #region Fields

        /// <summary>
        /// Caches for the parsed properties; an empty value counts as not cached, so an empty
        /// parameter is parsed again on every read.
        /// </summary>
        private string fileType;
        private string folder;
        private string fileName;

        #endregion

        #region Constructors

        #endregion

        #region Properties

        public override string Name
        {
            get { return Constants.CommandName; }
        }

        protected override Regex Regex
        {
            // Three groups in order, named as the properties read them: TYPE, then optional
            // FOLDER, then optional FILE; the lazy quantifiers with the trailing \s*$ keep
            // trailing spaces out of the captured values.
            get { return new Regex(@"^SAVEAS\s+TYPE\s*=\s*(?<TYPE>.+?)(?:\s+FOLDER\s*=\s*(?<FOLDER>.+?))?(?:\s+FILE\s*=\s*(?<FILE>.+?))?\s*$",
                    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
        }

        public string FileType
        {
            get
            {
                // The value is lowercased once so DoPlay and GetFileFormat can compare it with
                // lowercase literals, e.g. "TYPE=Mht" becomes "mht".
                if (string.IsNullOrEmpty(fileType))
                {
                    fileType = Parameters["TYPE"].Value ?? string.Empty;
                    fileType = MacroManager.Instance.Player.Variables.ExpandVariables(fileType, false);
                    fileType = fileType.ToLowerInvariant();
                }

                return fileType;
            }
        }

        public string Folder
        {
            get
            {
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Parameters["FOLDER"].Value ?? string.Empty;
                    folder = StringUtils.RestoreReservedCharacters(folder, false);
                    folder = MacroManager.Instance.Player.Variables.ExpandVariables(folder, false);

                    // "*" selects the player's downloads folder, as in "FOLDER=*".
                    if (folder == "*")
                        folder = MacroManager.Instance.Directories.FolderDownloads;

                    try
                    {
                        // An empty folder is returned without creating anything; any failure to
                        // create a non-empty one is reported as a playback error naming the
                        // folder.
                        if (!string.IsNullOrEmpty(folder))
                            Directory.CreateDirectory(folder);
                    }
                    catch (Exception)
                    {
                        throw new MacroPlaybackException(this, string.Format(Constants.MsgInvaildFolderPath, folder));
                    }
                }

                return folder;
            }
        }

        public string FileName
        {
            get
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Parameters["FILE"].Value ?? string.Empty;
                    fileName = StringUtils.RestoreReservedCharacters(fileName, false);
                    fileName = MacroManager.Instance.Player.Variables.ExpandVariables(fileName, false);

                    if (!PathUtils.IsValidFilenameOrWildcard(fileName))
                        throw new BadParameterException(string.Format(Constants.MsgInvalidFileParam, fileName));
                }

                return fileName;
            }
        }

        #endregion

        #region Methods

        private void SaveHtmlTxtFile()
        {
            var browser = MacroManager.Instance.WebBrowser;

            // The format is resolved before writing because the dialog fallback needs it.
            var format = GetFileFormat(FileType);
            var file = StringUtils.GetSaveAsFileName(Folder, FileName,
                MacroManager.Instance.Directories.FolderDownloads,
                IEUtils.GetDocumentName(browser), FileType.ToLowerInvariant());

            // The page must finish loading before its document element is read.
            MacroManager.Instance.WaitHelper.WaitUntilLoaded(browser);

            IHTMLElement element;
            try
            {
                // If the document is missing or not an IHTMLDocument3, the error reports that no
                // page has been opened (code -1900).
                element = ((IHTMLDocument3) IEUtils.GetDocument(browser)).documentElement;
            }
            catch (Exception)
            {
                throw new MacroPlaybackException(this, Constants.MsgWebBrowserNotInitialized, -1900, true);
            }

            try
            {
                // Overwrites any existing file with only the rendered text of the page, encoded as
                // UTF-8.
                using (var stream = new StreamWriter(file, false, Encoding.UTF8))
                    stream.Write(element.innerText);
            }
            catch(Exception)
            {
                // The fallback is given the parsed Folder and FileName, not the path resolved
                // above.
                SaveAsUsingDialog(Folder, FileName, format);
            }
        }

        private void SaveMhtFile()
        {
            var browser = MacroManager.Instance.WebBrowser;

            var format = GetFileFormat(FileType);
            var file = StringUtils.GetSaveAsFileName(Folder, FileName,
                MacroManager.Instance.Directories.FolderDownloads,
                IEUtils.GetDocumentName(browser), FileType.ToLowerInvariant());

            MacroManager.Instance.WaitHelper.WaitUntilLoaded(MacroManager.Instance.WebBrowser);

            // Passing false to IPersistFile.Save writes a copy without making that file the
            // document's current file.
            try
            {
                ((IPersistFile) IEUtils.GetDocument(browser)).Save(file, false);
            }
            catch (Exception)
            {
                SaveAsUsingDialog(Folder, FileName, format);
            }
        }

        private void SaveExtractFile()
        {
            var player = MacroManager.Instance.Player;
            // With nothing extracted, no file is created or touched.
            if (player.ExtractedValues.Count <= 0)
                return;

            var file = StringUtils.GetSaveAsFileName(Folder, FileName,
                MacroManager.Instance.Directories.FolderDownloads,
                Constants.ExtractFileName, Constants.ExtractFileExt);

            // Appending to an existing file starts this batch on a new line.
            if (File.Exists(file))
            {
                using (var stream = new StreamWriter(file, true, Encoding.UTF8))
                    stream.Write(Environment.NewLine);
            }

            var values = new List<string>();
            foreach (var value in player.ExtractedValues)
            {
                // Only in scripting-interface mode are values with [EXTRACT] markers turned into
                // CSV lines; otherwise each value is written as it stands.
                values.Add(player.ScriptingInterface ?
                    ConvertExtractToRegionalCsv(value, Settings.Default.UseRegionalSettings) :
                    value);
            }

            // Count is at least one here, so values[0] exists; a single value is written
            // unformatted, several are joined by FormatListToCsv.
            var content = values.Count > 1 ?
                StringUtils.FormatListToCsv(values, Settings.Default.UseRegionalSettings) :
                values[0];

            using (var stream = new StreamWriter(file, true, Encoding.UTF8))
                stream.Write(content);

            // The values are cleared only after the write, so the next extract save does not
            // repeat them.
            player.ExtractedValues.Clear();
        }

        private void SaveAsUsingDialog(string defFolder, string defFile, SaveAsFormat format)
        {
            var hook = MacroManager.Instance.DialogHook;
            var saveDialog = hook.DialogSettings.SaveDialogParams;

            // These settings make the dialog hook answer the next Save As dialog with this folder,
            // file, format and OK.
            saveDialog.EnablePlayback = true;
            saveDialog.Directory = defFolder;
            saveDialog.FileName = defFile;
            saveDialog.FileFormat = format;
            saveDialog.DialogResult = DialogResult.OK;

            try
            {
                if (hook.SaveDialogWatcher != null)
                    hook.SaveDialogWatcher.StartWatching();

                ShowSaveAsDialog();
            }
            catch (COMException ex)
            {
                // This one COM error code is reported as the not-initialized page error (-1900);
                // every other COM error is rethrown unchanged.
                if (ex.ErrorCode == -2147221248)
                    throw new MacroPlaybackException(this, Constants.MsgWebBrowserNotInitialized, -1900, true);
                
                throw;
            }
            finally
            {
                // Playback is switched off even on failure, so later Save As dialogs are not
                // answered automatically.
                saveDialog.EnablePlayback = false;
            }
        }

        private SaveAsFormat GetFileFormat(string type)
        {
            switch (type)
            {
                // Only these four types map to a dialog format; bmp, png and extract end in the
                // exception below.
                case "cpl": return SaveAsFormat.Cpl;
                case "htm": return SaveAsFormat.Htm;
                case "mht": return SaveAsFormat.Mht;
                case "txt": return SaveAsFormat.Txt;
            }

            throw new BadParameterException(Constants.MsgInvaildFileFormat);
        }

        private string ConvertExtractToRegionalCsv(string value, bool useRegionalSettings)
        {
            string result = null;

            // Example: "a[/EXTRACT]b" splits into one part, ["a","b"], giving a single CSV line;
            // "x[EXTRACT]y" gives two lines, "x" and "y". Each line ends with a newline, and a
            // null value returns null.
            if (value != null && (value.Contains("[EXTRACT]") || value.Contains("[/EXTRACT]")))
            {
                string[] extracts = value.Split(new string[] { "[EXTRACT]" }, StringSplitOptions.None);

                foreach (string extract in extracts)
                {
                    string[] entries = extract.Split(new string[] { "[/EXTRACT]" }, StringSplitOptions.None);
                    result += StringUtils.FormatListToCsv(entries, useRegionalSettings) + Environment.NewLine;
                }
            }
            else
            {
                result = value;
            }

            return result;
        }

        #endregion

        #region Static members

        public static void ShowSaveAsDialog()
        {
            var hook = MacroManager.Instance.DialogHook;
            // While recording, the dialog defaults to the downloads folder.
            if (MacroManager.Instance.Mode == Entities.Enums.PlayRecordMode.Recording)
            {
                hook.DialogSettings.SaveDialogParams.Directory = MacroManager.Instance.Directories.FolderDownloads;
            }

            var dialogIsClosed = false;

            // The handler is attached before ExecWB so a dialog closing during that call still
            // sets the flag.
            EventHandler<DialogClosedEventArgs> dialogClosedHandler = (sender, e) => { dialogIsClosed = true; };
            hook.DialogClosed += dialogClosedHandler;

            try
            {
                MacroManager.Instance.WebBrowser.ExecWB(SHDocVw.OLECMDID.OLECMDID_SAVEAS,
                    SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, Type.Missing, Type.Missing);

                // Blocks until the hook reports the dialog closed, for at most the player's page
                // timeout.
                MacroManager.Instance.WaitHelper.WaitUntil(() => dialogIsClosed,
                    MacroManager.Instance.Player.TimeoutPage, false, true, true);
            }
            finally
            {
                // The handler is detached in every case, so it does not stay attached to the hook
                // after this call.
                hook.DialogClosed -= dialogClosedHandler;
            }
        }

        #endregion

        protected override void DoPlay()
        {
            var ft = FileType;
            switch (ft)
            {
                case "bmp":
                case "png":
                    ScreenshotCommand.TakeScreenShot(FileType, Folder, FileName, "page");
                    break;

                case "txt":
                    SaveHtmlTxtFile();
                    break;
                
                case "htm":
                case "mht":
                    SaveMhtFile();
                    break;

                // cpl output is produced only through the dialog, with no direct write first.
                case "cpl":
                    SaveAsFormat format = GetFileFormat(FileType);
                    SaveAsUsingDialog(Folder, FileName, format);
                    break;

                case "extract":
                    SaveExtractFile();
                    break;

                // An empty or unknown type ends here.
                default:
                    throw new BadParameterException(Constants.MsgInvaildFileFormat);
            }
        }
    }
}

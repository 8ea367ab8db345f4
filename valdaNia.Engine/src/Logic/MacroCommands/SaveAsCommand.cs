/*
 * Implements the SAVEAS macro command, which writes the current browser page or the values
 * gathered by earlier extract steps to disk. DoPlay resolves the target folder, creating it if
 * needed, then branches on the lower-cased TYPE parameter. Image types take a screenshot of the
 * browser. Page types preset the hooked Save As dialog with folder, name and format and then open
 * it. The extract type appends the player's extracted values to a CSV-style file and clears them.
 * The FileType, Folder and FileName properties read their parameter, expand macro variables and
 * cache any non-empty result for later reads.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using SHDocVw;
using mshtml;

using valdaNia.Utils.Helpers;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Entities.Enums;
using valdaNia.DialogManager.Logic;
using valdaNia.DialogManager.Entities.Enums;
using valdaNia.DialogManager.Entities.DialogParams;

using valdaNia.Engine.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
    public class SaveAsCommand : Command
    {
        /// <summary>
        /// Command name and user messages; MsgInvaildFolderPath takes the folder path as {0}.
        /// </summary>
        public static class Constants
        {
            public const string CommandName = "SAVEAS";
            public const string MsgInvaildFileFormat = "Only BMP|PNG|TXT|HTM|MHT|CPL file types are supported.";
            public const string MsgInvaildFolderPath = "Cannot create or access directory {0}.";
            public const string MsgWebBrowserNotInitialized = "Failed to run a command because no page have been opened in the web browser.";
            public const string DefaultSaveAsFileName = "unknown";
            public const string ExtractFileName = "extract.csv";
        }

        /// <summary>
        /// An empty value here counts as not yet computed, so the matching property re-reads its
        /// parameter on each access until it yields a non-empty string.
        /// </summary>
        private string fileType;
        private string folder;
        private string fileName;

        public SaveAsCommand() { }
        public SaveAsCommand(string arguments) : base(arguments) { }

        public override string Name
        {
            get { return Constants.CommandName; }
        }

        protected override Regex Regex
        {
            get
            {
                // Matching ignores letter case.
                return new Regex(RegExpressions.SaveAs, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
        }

        public string FileType
        {
            get
            {
                // Variables are expanded before lower-casing, so the value compared in DoPlay and
                // in the format helpers is lower-case whatever case the variable held.
                if (string.IsNullOrEmpty(fileType))
                {
                    fileType = (Parameters[Parameter.Type].Value ?? string.Empty);
                    fileType = MacroManager.Instance.Player.Variables.ExpandVariables(fileType);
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
                    folder = (Parameters[Parameter.Folder].Value ?? string.Empty);
                    // Reserved characters are restored before variables are expanded, so text
                    // inserted by a variable is not itself passed through
                    // RestoreReservedCharacters.
                    folder = StringUtils.RestoreReservedCharacters(folder, false);
                    folder = MacroManager.Instance.Player.Variables.ExpandVariables(folder);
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
                    fileName = (Parameters[Parameter.File].Value ?? string.Empty);
                    fileName = StringUtils.RestoreReservedCharacters(fileName, false);
                    fileName = MacroManager.Instance.Player.Variables.ExpandVariables(fileName);
                }
                return fileName;
            }
        }

        #region Helper Methods

        /// <summary>
        /// Builds a default base name from the loaded page: the last segment of the URL path, else
        /// the trimmed document title, else DefaultSaveAsFileName. The result is passed through
        /// GetValidFileName and its extension is removed. For example, a pathname of /docs/ gives
        /// an empty segment, so the title is used.
        /// </summary>
        private static string GetFileNameFromCurrentPage()
        {
            WebBrowserClass browser = MacroManager.Instance.WebBrowser;
            IHTMLDocument2 document = browser.Document as IHTMLDocument2;

            // Without an HTML document there is no location or title to read, so the default name
            // is returned at once.
            if (document == null)
            {
                return Constants.DefaultSaveAsFileName;
            }

            string fileName = Path.GetFileName(((IHTMLLocation)document.location).pathname).Trim();

            if (string.IsNullOrEmpty(fileName))
            {
                fileName = document.title.Trim();
            }

            if (string.IsNullOrEmpty(fileName))
            {
                fileName = Constants.DefaultSaveAsFileName;
            }

            return Path.ChangeExtension(StringUtils.GetValidFileName(fileName), null);
        }

        /// <summary>
        /// Presets the hooked Save As dialog with folder, name, format and an OK result, then opens
        /// it. EnablePlayback is set to true only for the span of this call, and the finally block
        /// turns it off again even when opening the dialog throws.
        /// </summary>
        private void CallShowSaveAsDialog(string folder, string fileName, SaveAsFormat format)
        {
            DialogHook dialogHook = MacroManager.Instance.DialogHook;
            SaveDialogParams parameters = dialogHook.DialogSettings.SaveDialogParams;
            parameters.EnablePlayback = true;

            parameters.Directory = folder;
            parameters.FileName = fileName;
            parameters.FileFormat = format;
            parameters.DialogResult = DialogResult.OK;
            try
            {
                ShowSaveAsDialog();
            }
            catch (COMException ex)
            {
                // Only this one COM error code is reported as a network-resource playback error
                // with code -1900; any other COM error is rethrown unchanged.
                if (ex.ErrorCode == -2147221248)
                {
                    throw new MacroPlaybackException(this, Properties.Resources.MsgErrorNetworkResource, -1900);
                }
                throw;
            }
            finally
            {
                parameters.EnablePlayback = false;
            }
        }

        /// <summary>
        /// Maps the two image types to a System.Drawing format; any other value throws
        /// BadParameterException with the supported-types message.
        /// </summary>
        private ImageFormat GetImageFormat(string fileType)
        {
            switch (fileType)
            {
                case BitmapCommand.FILE_FORMAT_BITMAP:
                    return ImageFormat.Bmp;
                case BitmapCommand.FILE_FORMAT_PNG:
                    return ImageFormat.Png;
            }

            throw new BadParameterException(Constants.MsgInvaildFileFormat);
        }

        /// <summary>
        /// Maps the four page types to the dialog's SaveAsFormat; any other value throws
        /// BadParameterException.
        /// </summary>
        private SaveAsFormat GetSaveAsFileFormat(string fileType)
        {
            switch (fileType)
            {
                case WebPageCommand.FILE_TYPE_HTML_ONLY:
                    return SaveAsFormat.PageHtmlOnly;
                case WebPageCommand.FILE_TYPE_TEXT:
                    return SaveAsFormat.PageAsText;
                case WebPageCommand.FILE_TYPE_WEB_ARCHIVE:
                    return SaveAsFormat.PageAsWebArchive;
                case WebPageCommand.FILE_TYPE_COMPLETE:
                    return SaveAsFormat.PageComplete;
            }

            throw new BadParameterException(Constants.MsgInvaildFileFormat);
        }

        /// <summary>
        /// Converts a value into CSV text, with character 187 separating rows and character 171
        /// separating columns, and each row ending in a newline. Example: with R standing for 187
        /// and C for 171, "aCbRc" splits into rows "aCb" and "c", giving columns [a, b] and [c].
        /// Data containing neither separator is returned as is, and null stays null.
        /// </summary>
        private string FormatData(string data, bool iso)
        {
            string formattedData = null;
            if (data != null)
            {
                if (data.Contains(((char)187).ToString()) || data.Contains(((char)171).ToString()))
                {
                    // formattedData starts as null, and concatenating null with a string in C#
                    // yields just the string, so the first row needs no special case.
                    string[] lines = data.Split(((char)187));
                    foreach (string line in lines)
                    {
                        string[] columns = line.Split(((char)171));
                        formattedData += (StringUtils.FormatListToCsv(columns, iso) + Environment.NewLine);
                    }
                }
                else
                {

                    formattedData = data;
                }
            }

            return formattedData;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Runs the browser's Save As command and blocks until the dialog hook reports a close or
        /// the player's page timeout elapses. The dialog uses whatever settings the hook holds at
        /// that moment.
        /// </summary>
        public static void ShowSaveAsDialog()
        {
            DialogHook dialogHook = MacroManager.Instance.DialogHook;

            // While recording, the dialog starts in the downloads folder; during playback the
            // caller's presets are left as they are.
            if (MacroManager.Instance.Mode == PlayRecordMode.Recording)
            {
                SaveDialogParams saveParameters = dialogHook.DialogSettings.SaveDialogParams;
                saveParameters.Directory = MacroManager.Instance.Directories.FolderDownloads;
            }

            bool dialogClosed = false;
            // The handler is subscribed before ExecWB runs, so a close is caught even if it
            // happens before ExecWB returns. It is removed in finally so handlers do not pile up
            // across calls.
            EventHandler<DialogClosedEventArgs> handler = (sender, e) => { dialogClosed = true; };
            dialogHook.DialogClosed += handler;

            try
            {
                // ExecWB takes its input and output arguments by reference; Type.Missing passes
                // both as omitted.
                object optional = Type.Missing;
                object none = Type.Missing;

                MacroManager.Instance.WebBrowser.ExecWB(OLECMDID.OLECMDID_SAVEAS, OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref optional, ref none);

                WebBrowserWaitHelper.WaitUntil(() => dialogClosed, MacroManager.Instance.Player.TimeoutPage, false);
            }
            finally
            {
                dialogHook.DialogClosed -= handler;
            }
        }
        #endregion

        /// <summary>
        /// Resolves and creates the folder, then dispatches on the file type; a type matching none
        /// of the case labels does nothing.
        /// </summary>
        protected override void DoPlay()
        {
            string folderName = Folder;

            // The parameter value equal to DownloadParameterValue redirects output to the
            // configured downloads folder.
            if (folderName == (Properties.Resources.DownloadParameterValue))
            {
                folderName = MacroManager.Instance.Directories.FolderDownloads;
            }

            try
            {
                // CreateDirectory leaves an existing folder unchanged. Any failure, including an
                // empty or invalid path or denied access, becomes a playback error naming the
                // folder.
                DirectoryInfo directoryInfo = Directory.CreateDirectory(folderName);
            }
            catch (Exception)
            {
                throw new MacroPlaybackException(this, string.Format(Constants.MsgInvaildFolderPath, folderName));
            }
            string input = (FileType == null) ? null : FileType.ToLower();


            switch (input)
            {

                #region [ Save Current Page As ]
                case BitmapCommand.FILE_FORMAT_BITMAP:
                case BitmapCommand.FILE_FORMAT_PNG:
                    ImageFormat imageFormat = GetImageFormat(FileType);
                    // The output path combines the folder, the FILE parameter, the page-derived
                    // default name and the type used as extension.
                    string fileName = StringUtils.GetSaveAsFileName(folderName, FileName, GetFileNameFromCurrentPage(), FileType.ToLowerInvariant());

                    // Waits for the page to finish loading before the screenshot is taken.
                    WebBrowserWaitHelper.WaitUntilLoaded(MacroManager.Instance.WebBrowser);

                    // saveCurrent is true only for the built-in browser. It is passed by
                    // reference, so SaveBrowserImage may change it, but its value afterwards is
                    // not read here.
                    bool saveCurrent = (MacroManager.Instance.WebBrowserType == WebBrowserType.BuiltIn);
                    ScreenshotHelper.SaveBrowserImage(MacroManager.Instance.WebBrowser, fileName, PixelFormat.Format24bppRgb, imageFormat, ref saveCurrent);
                    break;

                case WebPageCommand.FILE_TYPE_HTML_ONLY:
                case WebPageCommand.FILE_TYPE_TEXT:
                case WebPageCommand.FILE_TYPE_WEB_ARCHIVE:
                case WebPageCommand.FILE_TYPE_COMPLETE:

                    SaveAsFormat format = GetSaveAsFileFormat(FileType);
                    // After the dialog closes, playback waits until the browser reports the page
                    // loaded before the command ends.
                    CallShowSaveAsDialog(folderName, FileName, format);
                    WebBrowserWaitHelper.WaitUntilLoaded(MacroManager.Instance.WebBrowser);
                    break;

                #endregion

                #region [ Save Extracted Data ]
                case WebPageCommand.FILE_TYPE_EXTRACT:
                    MacroPlayer player = MacroManager.Instance.Player;
                    // With nothing extracted, no file is created or touched.
                    if (player.ExtractedValues.Count > 0)
                    {
                        string extractFileName = StringUtils.GetSaveAsFileName(folderName, FileName, Constants.ExtractFileName, FileType);
                        // When appending to an existing file, a newline is written first so the
                        // new record starts on its own line.
                        if (File.Exists(extractFileName))
                        {
                            using (StreamWriter sw = new StreamWriter(extractFileName, true, Encoding.UTF8))
                            {
                                sw.Write(Environment.NewLine);
                            }
                        }
                        List<string> entry = new List<string>();
                        foreach (string item in player.ExtractedValues)
                        {
                            // Only under the scripting interface are values split into rows and
                            // columns by FormatData; otherwise each value is kept verbatim.
                            if (player.ScriptingInterface)
                            {
                                entry.Add(FormatData(item, player.UseRegionalSettings));
                            }
                            else
                            {
                                entry.Add(item);
                            }
                        }

                        // Several values are joined into one CSV line by FormatListToCsv, while a
                        // single value is written exactly as stored. For example, 'x' and 'y'
                        // become one CSV record, and a lone 'x' is written as x.
                        string data = (entry.Count > 1) ? StringUtils.FormatListToCsv(entry, player.UseRegionalSettings) : entry[0];

                        using (StreamWriter sw = new StreamWriter(extractFileName, true, Encoding.UTF8))
                        {
                            sw.Write(data);
                        }
                        // Clearing the values afterwards means each one is written once, so a
                        // later SAVEAS only sees values extracted after this point.
                        player.ExtractedValues.Clear();

                    }
                    break;
                    #endregion
            }
        }
    }
}

/*
 * Implements SAVEITEM, which copies the browser's cached copy of the current URL to the location
 * held in the download dialog's child Save dialog parameters. When playback is not enabled for
 * either the download dialog or its Save dialog, defaults are installed first: the downloads
 * folder, the default item file name and an OK result. The cache file's own name and extension
 * serve as fallbacks when the destination path is built.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;

using mshtml;
using SHDocVw;

using valdaNia.Utils.Helpers;
using valdaNia.Engine.Helpers;
using valdaNia.Engine.Exceptions;
using valdaNia.DialogManager.Logic;
using valdaNia.DialogManager.Entities.Enums;
using valdaNia.DialogManager.Entities.DialogParams;

using valdaNia.Engine.Entities.Enums;

namespace valdaNia.Engine.Logic.MacroCommands
{
    public class SaveItemCommand : Command
    {
        public static class Constants
        {
            public const string CommandName = "SAVEITEM";
            public const string MsgCannotCopySavedItem = "Cannot copy the item being saved to destination file: {0} {1}";
            public const string MsgSaveItemFileNameNotSpecified = "You should specify filename in ONDOWNLOAD command before using SAVEITEM.";
        }

        public SaveItemCommand() { }
        public SaveItemCommand(string arguments) : base(arguments) { }

        public override string Name
        {
            get { return Constants.CommandName; }
        }

        protected override Regex Regex
        {
            get
            {
                return new Regex(RegExpressions.SaveItem, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
        }

        protected override void DoPlay()
        {
            string url = MacroManager.Instance.WebBrowser.LocationURL;
            string fileLocation = HtmlDocumentHelper.GetCacheFileName(url);
            string extension = Path.GetExtension(fileLocation);
            string fileName = Path.ChangeExtension(Path.GetFileName(fileLocation), null);

            DialogHook dialogHook = MacroManager.Instance.DialogHook;
            DownloadDialogParams downloadParameters = dialogHook.DialogSettings.DownloadDialogParams;
            SaveDialogParams saveParameters = downloadParameters.ChildSaveDialogParams;

            downloadParameters.DownloadPending = false;

            // If both dialogs are already set for playback, the folder and file name set earlier
            // are kept as they are.
            if (!downloadParameters.EnablePlayback || !saveParameters.EnablePlayback)
            {
                downloadParameters.EnablePlayback = true;
                downloadParameters.AutoCloseDialog = true;
                downloadParameters.Wait = true;
                downloadParameters.DialogResult = DialogResult.OK;

                SaveDialogParams childSaveParameters = downloadParameters.ChildSaveDialogParams;
                childSaveParameters.EnablePlayback = true;
                childSaveParameters.Directory = MacroManager.Instance.Directories.FolderDownloads;
                childSaveParameters.FileName = Properties.Resources.DefaultSaveItemFileName;
                childSaveParameters.FileFormat = SaveAsFormat.PageAsText;
                childSaveParameters.DialogResult = DialogResult.OK;
            }

            // Example: a cache file named pic.png supplies "pic" and ".png" as the fallback name
            // and extension.
            string savePath = StringUtils.GetSaveAsFileName(saveParameters.Directory, saveParameters.FileName, fileName, extension);

            try
            {
                // An existing destination file is overwritten. The playback flags are reset only
                // after a successful copy, and any failure becomes a playback error naming the
                // destination and the underlying message.
                File.Copy(fileLocation, savePath, true);

                downloadParameters.EnablePlayback = false;
                saveParameters.EnablePlayback = false;
            }
            catch (Exception ex)
            {
                throw new MacroPlaybackException(this, string.Format(Properties.Resources.MsgCannotCopySavedItem, savePath, ex.Message));
            }
        }
    }
}

/*
 * Copies the browser cache file for the current URL into a save location chosen from the download
 * dialog's child save parameters. If playback is off for either the download dialog or the child
 * save dialog, both are first set to defaults: downloads folder, file "*", Mht format, OK result.
 * The copy target is built from those parameters, the cached file's name and its extension. After
 * a successful copy, playback is turned off for both dialogs.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class SaveItemCommand : Command
    {
        public override string Name
        {
            get { return @"SAVEITEM"; }
        }

        protected override Regex Regex
        {
            get
            {
                return new Regex(@"^SAVEITEM (.+)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            }
        }

        protected override void DoPlay()
        {
            var item = HtmlDocumentHelper.GetCacheFileName(MacroManager.Instance.WebBrowser.LocationURL);

            // Example: a cache file "report.pdf" gives extension ".pdf" and name "report", which
            // become the defaults for the target path.
            var extension = Path.GetExtension(item);
            var fileName = Path.ChangeExtension(Path.GetFileName(item), null);

            var download = MacroManager.Instance.DialogHook.DialogSettings.DownloadDialogParams;
            var save = download.ChildSaveDialogParams;

            // Clears any pending download flag before the copy.
            download.DownloadPending = false;

            if(MacroManager.Instance.DownloadManager != null)
                MacroManager.Instance.DownloadManager.RemoveIdle();

            // When both dialogs already have playback on, their current directory and file name
            // are used unchanged.
            if (!download.EnablePlayback ||
                !save.EnablePlayback)
            {
                download.EnablePlayback = true;
                download.AutoCloseDialog = true;
                download.Wait = true;
                download.DialogResult = DialogResult.OK;

                save.EnablePlayback = true;
                save.Directory = MacroManager.Instance.Directories.FolderDownloads;
                save.FileName = "*";
                save.FileFormat = SaveAsFormat.Mht;
                save.DialogResult = DialogResult.OK;
            }

            var saveFile = StringUtils.GetSaveAsFileName(save.Directory, save.FileName,
                MacroManager.Instance.Directories.FolderDownloads, fileName, extension);

            try
            {
                // Overwrites an existing target; any failure is reported with the target path and
                // the underlying message.
                File.Copy(item, saveFile, true);

                // Both dialogs are switched back off so later downloads are not answered
                // automatically.
                download.EnablePlayback = false;
                save.EnablePlayback = false;
            }
            catch (Exception ex)
            {
                throw new MacroPlaybackException(this, string.Format("Failed to save item {0}. {1}", saveFile, ex.Message));
            }
        }
    }
}

/*
 * Sets up how the macro handles its next file download. It parses FOLDER and FILE, plus optional
 * WAIT, ALGORITHM, CHECKSUM, CANCEL and SIZE, from the command text. If the player uses the
 * download manager, it gives the download to a Downloader. It also sets the dialog hook's shared
 * download and save-as dialog parameters, so a browser download dialog can be answered with those
 * values. DoPlay prepares everything and subscribes ProcessDownloadDialog to DialogShow; for some
 * IE dialog subtypes that handler waits in the background and then calls PerformDownload, which
 * finds the saved file, records it on the player and verifies its checksum and size. Downloader
 * events reach OnDownloadStartedHandler and OnDownloadFinishedHandler, which fill the shared
 * _downloadStarted and _downloadFinished times and run the same checks. Errors raised outside the
 * command's own call are stored in the player's DeferredException instead of being thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.IEObserver;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using Microsoft.Win32;
using JetBrains.Annotations;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Implementation of ONDOWNLOAD command which handles file download
    /// </summary>
    public partial class OnDownloadCommand : Command
    {
        public OnDownloadCommand()
        {
        }

        public OnDownloadCommand(string arguments)
            : base(arguments)
        {
        }

        /// <summary>
        /// Emmits name of current command
        /// </summary>
        [NotNull]
        public override string Name => "ONDOWNLOAD";

        /// <summary>
        /// Gets regex formatted in compliance with syntax
        /// </summary>
        [NotNull]
        protected override Regex Regex => new Regex(@"^\s*ONDOWNLOAD\s+FOLDER=(?<folder>\S+)\s+FILE=(?:\""(?<filename>.*)\""|(?<filename>\S+))(\s+(WAIT\s*=\s*(?<wait>YES|NO)))?(\s+(ALGORITHM\s*=\s*(?<algorithm>MD5|SHA-?1)))?(\s+(CHECKSUM\s*=\s*(?<checksum>\S+)))?(\s+(CANCEL\s*=\s*(?<cancel>YES|NO)))?(\s+(SIZE\s*=\s*(?<size>\S+)))?\s*?$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// Cache for the expanded folder; an empty string counts as "not yet computed", so an empty
        /// result is worked out again on each read.
        /// </summary>
        private string _folder;

        /// <summary>
        /// Folder argument value (can contain variables)
        /// </summary>
        public string Folder
        {
            get
            {
                if (string.IsNullOrEmpty(_folder))
                {
                    // Reserved characters are restored before variables are expanded; the regex
                    // requires at least one non-space character, and the value "*" is kept
                    // literally, which DoPlay reads as "use the default downloads folder".
                    _folder = GetMatches()["folder"].Value ?? string.Empty;
                    _folder = StringUtils.RestoreReservedCharacters(_folder, false);
                    _folder = MacroManager.Instance.Player.Variables.ExpandVariables(_folder, false);
                }

                return _folder;
            }
        }

        private string _fileName;

        /// <summary>
        /// Filename argument value (can contain variables)
        /// </summary>
        public string FileName
        {
            get
            {
                if (string.IsNullOrEmpty(_fileName))
                {
                    _fileName = GetMatches()["filename"].Value ?? string.Empty;
                    _fileName = StringUtils.RestoreReservedCharacters(_fileName, false);
                    _fileName = MacroManager.Instance.Player.Variables.ExpandVariables(_fileName, false);

                    // Keeps the name relative to Folder by rejecting a leading directory separator
                    // or volume separator, and rejects anything PathUtils does not accept as a
                    // file name or wildcard.
                    if (_fileName.StartsWith(Path.DirectorySeparatorChar.ToString()) || _fileName.StartsWith(Path.VolumeSeparatorChar.ToString())
                        || !PathUtils.IsValidFilenameOrWildcard(_fileName))
                    {
                        // _fileName is already assigned when this throws, so the first read raises
                        // the error and later reads return the cached value without repeating the
                        // check.
                        throw new BadParameterException(string.Format("FILE={0}", _fileName));
                    }
                }

                return _fileName;
            }
        }


        /// <summary>
        /// Make valdaNia to wait for the download to complete
        /// </summary>
        public bool Wait
        {
            get
            {
                // A missing WAIT group has an empty value, so leaving WAIT out means false; the
                // comparison ignores case, so "wait=yes" also counts.
                return StringUtils.EqualsNoCase(GetMatches()["wait"].Value, "YES");
            }
        }

        /// <summary>
        /// Whether download must be canceled at the end 
        /// </summary>
        public bool Cancel
        {
            get
            {
                return StringUtils.EqualsNoCase(GetMatches()["cancel"].Value, "YES");
            }
        }

        /// <summary>
        /// Whether download must be canceled at the end (is not empty)
        /// </summary>
        public bool IsCancel
        {
            get
            {
                // Tells "CANCEL=NO" apart from no CANCEL at all: both make Cancel false, but only
                // an explicit CANCEL makes this true and turns DoPlay into an abort.
                return !string.IsNullOrEmpty(GetMatches()["cancel"].Value);
            }
        }

        private string _algorithm;

        /// <summary>
        /// Algorithm argument value
        /// </summary>
        public string Algorithm
        {
            get
            {
                if (string.IsNullOrEmpty(_algorithm))
                {
                    _algorithm = GetMatches()["algorithm"].Value ?? string.Empty;
                }

                // Upper-cased on every read so that VerifyChecksum's switch matches "MD5", "SHA1"
                // or "SHA-1" whatever case the macro used; the regex allows only those spellings.
                return _algorithm.ToUpperInvariant();
            }
        }

        private string _checkSum;

        /// <summary>
        /// Checksum argument value
        /// </summary>
        public string CheckSum
        {
            get
            {
                if (string.IsNullOrEmpty(_checkSum))
                {
                    _checkSum = GetMatches()["checksum"].Value ?? string.Empty;
                }

                // Upper-cased because the hash computed in VerifyChecksum is uppercase hex and the
                // comparison there is case-sensitive, so a lowercase CHECKSUM still matches.
                return _checkSum.ToUpperInvariant();
            }
        }

        /// <summary>
        /// Nullable so that the result 0, meaning no SIZE was given, is cached as well.
        /// </summary>
        private long? _size;

        /// <summary>
        /// File size argument value
        /// </summary>
        public long Size
        {
            get
            {
                if (_size.HasValue == false)
                {
                    long fileSize = 0;
                    string sizeString = GetMatches()["size"].Value;
                    if (string.IsNullOrEmpty(sizeString) == false)
                    {
                        sizeString = MacroManager.Instance.Player.Variables.ExpandVariables(sizeString, false);
                        sizeString = StringUtils.RestoreReservedCharacters(sizeString, false);
                        // Example: SIZE=1024 gives 1024, while SIZE=0, SIZE=-5 or SIZE=abc throw;
                        // with no SIZE the value stays 0, and later code reads 0 as "no size
                        // check".
                        if (long.TryParse(sizeString, out fileSize) == false || fileSize <= 0)
                        {
                            throw new BadParameterException(string.Format("SIZE={0}", sizeString));
                        }
                    }

                    _size = fileSize;
                }

                return _size.Value;
            }
        }

        /// <summary>
        /// Plays the command
        /// </summary>
        protected override void DoPlay()
        {
            // Checksum and size checks need the finished file, so ALGORITHM and SIZE are rejected
            // unless WAIT=YES; reading Size here also validates its value early.
            if (!Wait)
            {
                if (!string.IsNullOrEmpty(Algorithm))
                {
                    throw new BadParameterException(string.Format("{0} without WAIT=YES", "ALGORITHM"));
                }

                if (Size != 0)
                {
                    throw new BadParameterException(string.Format("{0} without WAIT=YES", "SIZE"));
                }
            }

            DownloadManager downloadManager = MacroManager.Instance.DownloadManager;
            // When the download manager is in use, a free Downloader is reused with the new
            // target; only when none is free is a new one created.
            if (downloadManager != null && MacroManager.Instance.Player.UseDownloadManager)
            {
                if (downloadManager.Downloaders.Exists(p => p.IsFree))
                {
                    _downloader = downloadManager.Downloaders.Find(p => p.IsFree);
                    _downloader.TargetFolder = Folder;
                    _downloader.TargetFileName = FileName;
                }
                else
                {
                    _downloader = new Downloader(Folder, FileName, downloadManager);
                }

                _downloader.ShouldCancel = Cancel;
                _downloader.ShouldWait = Wait;
                // The handlers are attached every time the command plays and detached again when
                // the download finishes, so a reused downloader raises each event once.
                _downloader.DownloadStarted -= OnDownloadStartedHandler;
                _downloader.DownloadFinished -= OnDownloadFinishedHandler;
                _downloader.DownloadStarted += OnDownloadStartedHandler;
                _downloader.DownloadFinished += OnDownloadFinishedHandler;
                downloadManager.Downloaders.Add(_downloader);
            }

            var dialogHook = MacroManager.Instance.DialogHook;
            // With an explicit CANCEL the command only aborts: the dialog parameters below are
            // left unchanged and ProcessDownloadDialog is not subscribed.
            if (IsCancel)
            {
                AbortDownload(Cancel);
                return;
            }

            SaveDialogParams saveDialogParams;
            // These parameter objects belong to the dialog hook and are changed in place, so the
            // values stay in effect for the next download dialog the hook handles.
            DownloadDialogParams downloadDialogParams = dialogHook.DialogSettings.DownloadDialogParams;
            downloadDialogParams.EnablePlayback = true;
            downloadDialogParams.AutoCloseDialog = true;
            downloadDialogParams.Wait = Wait;
            downloadDialogParams.Algorithm = Algorithm;
            downloadDialogParams.Checksum = CheckSum;
            downloadDialogParams.DialogResult = DialogResult.OK;
            saveDialogParams = downloadDialogParams.ChildSaveDialogParams;
            saveDialogParams.EnablePlayback = true;
            // For any folder other than "*", the folder is created first (CreateDirectory leaves
            // an existing one alone), and a failure is reported as a bad parameter with the system
            // message.
            if (Folder != "*")
            {
                saveDialogParams.Directory = Folder;
                try
                {
                    Directory.CreateDirectory(Folder);
                    saveDialogParams.Directory = Folder;
                }
                catch (Exception ex)
                {
                    throw new BadParameterException(string.Format("Unable to create folder\n{0}", ex.Message));
                }
            }
            else
            {
                saveDialogParams.Directory = MacroManager.Instance.Directories.FolderDownloads;
            }

            saveDialogParams.FileName = FileName;
            saveDialogParams.FileFormat = SaveAsFormat.Mht;
            saveDialogParams.DialogResult = DialogResult.OK;

            // Marks a download as expected; the flag is cleared by ProcessDownloadDialog for the
            // IE9 manual and IE10 warning subtypes, or by OnDownloadStartedHandler.
            downloadDialogParams.DownloadPending = true;

            // Subscribed on every play; the handler removes itself for every dialog subtype except
            // the default and IE9 auto ones.
            dialogHook.DialogShow += ProcessDownloadDialog;
            if (dialogHook.IE9DownloadWatcher != null)
            {
                // The IE9 watcher is stopped again in ProcessDownloadDialog when a manual or
                // warning download dialog appears.
                dialogHook.IE9DownloadWatcher.StartWatching();
            }
        }

        private void ProcessDownloadDialog(object sender, DialogShowEventArgs e)
        {
            if (e.DialogType != DialogType.Download)
            {
                return;
            }

            // The default and IE9 auto subtypes keep the subscription, so a later dialog for the
            // same download still reaches this handler.
            if (e.DialogSubType != DownloadDialogHandler.SubTypeDefault && e.DialogSubType != DownloadDialogHandler.SubTypeIE9Auto)
            {
                // IE9 auto download dialog can be closed while download dialog remains
                e.DialogHook.DialogShow -= ProcessDownloadDialog;
            }

            // Only the IE9 manual and IE10 Windows 8.1 warning subtypes go on to wait and call
            // PerformDownload; the other subtypes stop here.
            if (e.DialogSubType == DownloadDialogHandler.SubTypeIE9Manual || e.DialogSubType == DownloadDialogHandler.SubTypeIE10WarningWin81)
            {
                MacroManager macroManager = e.DialogHook.MacroManager;
                if (e.DialogHook.IE9DownloadWatcher != null)
                {
                    e.DialogHook.IE9DownloadWatcher.StopWatching();
                }

                e.DialogHook.DialogSettings.DownloadDialogParams.DownloadPending = false;
                // Start time for the performance log; PerformDownload sets the finish time.
                _downloadStarted = DateTime.UtcNow;
                Logger.WriteLog("Download has been started");
                if (_downloader != null && macroManager.DownloadManager != null)
                {
                    // The browser dialog handles this download, so the command's Downloader is
                    // taken off the manager.
                    macroManager.DownloadManager.RemoveDownloader(_downloader);
                }

                // The IE10 warning subtype waits even without WAIT=YES, so PerformDownload still
                // checks the file in that case.
                if (Wait || e.DialogSubType == DownloadDialogHandler.SubTypeIE10WarningWin81)
                {
                    // The wait runs through InvokeAsync so that this dialog handler returns first.
                    // The wait ends when no dialog hook threads remain or the browser has closed,
                    // and is bounded by TimeoutDownload in milliseconds (for example, 60000 gives
                    // "60 seconds" in the message).
                    macroManager.InvokeHelper.InvokeAsync(() =>
                        {
                            Func<bool> waitFunc = () =>
                                (DialogHookThread.ThreadCount == 0 || macroManager.Player.BrowserClosed);

                            bool downloadCompleted = macroManager.WaitHelper.WaitUntil(waitFunc, macroManager.Player.TimeoutDownload, true, true, true);
                            if (!downloadCompleted)
                            {
                                // On timeout with a DownloadDialogHandler, the download is
                                // cancelled and a page timeout is deferred; with any other handler
                                // the code continues to PerformDownload with downloadCompleted
                                // false, which is logged as unsuccessful.
                                var downloadDialogHandler = e.DialogHandler as DownloadDialogHandler;

                                if (downloadDialogHandler != null)
                                {
                                    downloadDialogHandler.CancelDownload();
                                    macroManager.Player.DeferredException = new PageTimeoutException(
                                        this,
                                        string.Format("Download timeout of {0} seconds exceeded", macroManager.Player.TimeoutDownload / 1000),
                                        MacroErrorCodes.PageTimeout);

                                    return;
                                }
                            }

                            try
                            {
                                macroManager.WaitHelper.Wait(100, false);

                                if (!macroManager.Player.BrowserClosed)
                                {
                                    PerformDownload(downloadCompleted);
                                }
                            }
                            catch (Exception exception)
                            {
                                // This runs inside the async callback, so errors from
                                // PerformDownload are handed to the player as a deferred
                                // exception.
                                macroManager.Player.DeferredException = exception;
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Finds the downloaded file in one of two ways. With the IE9 watcher, it reads the name
        /// from the notification bar and copies the file from the IE default download folder.
        /// Otherwise it takes the path from the save dialog parameters, with a special case for
        /// cache files of a Firefox setting. It then records the size and name and runs the
        /// optional checks.
        /// </summary>
        private void PerformDownload(bool downloadSucceeded)
        {
            DialogHook dialogHook = MacroManager.Instance.DialogHook;
            DownloadDialogParams downloadDialogParams = dialogHook.DialogSettings.DownloadDialogParams;

            string resultFileName = null;
            _downloadFinished = DateTime.UtcNow;

            bool firefoxInPrivateCacheFile = false;
            bool firefoxInPrivateAutoName = false;

            if (dialogHook.IE9DownloadWatcher != null)
            {
                var notificationBarWrapper = new NotificationBarWrapper(dialogHook.MacroManager.WebBrowserHwnd);
                string lastDownloadFileName = notificationBarWrapper.GetIE9DownloadFileName();
                if (!string.IsNullOrEmpty(lastDownloadFileName))
                {
                    // Example: "report.pdf" becomes "report"; the base name and the extension
                    // ".pdf" are passed separately to build the final name.
                    var lastDownloadNameWithoutExtension = Path.ChangeExtension(lastDownloadFileName, null);
                    lastDownloadFileName = Path.Combine(IEUtils.GetDefaultDownloadDirectory(), lastDownloadFileName);

                    // Waits until file is saved
                    MacroPlayer macroPlayer = dialogHook.MacroManager.Player;
                    // The file may not have been written yet, so the code waits up to TimeoutStep
                    // for it to appear.
                    if (!dialogHook.MacroManager.WaitHelper.WaitUntil(() => File.Exists(lastDownloadFileName), macroPlayer.TimeoutStep, false, true, true))
                    {
                        throw new MacroPlaybackException(this, string.Format("File cannot be found\nfile path={0}", lastDownloadFileName), MacroErrorCodes.DownloadFailed);
                    }

                    var downloadsFolder = dialogHook.MacroManager.Directories.FolderDownloads;
                    var lastFileExt = Path.GetExtension(lastDownloadFileName);

                    Exception outException = null;
                    resultFileName = StringUtils.GetSaveAsFileName(Folder, FileName, downloadsFolder, lastDownloadNameWithoutExtension, lastFileExt, out outException);
                    if (outException != null)
                    {
                        Logger.WriteLog("Downloaded file is saved to {0}", lastDownloadFileName);
                        throw new MacroPlaybackException(this, string.Format("Unable to access {0} (temporary folder is {1})", outException.Message, lastDownloadFileName), MacroErrorCodes.InvalidFileName);
                    }

                    // Copying happens only when the target differs from the IE download. An
                    // existing target is deleted first because File.Copy without overwrite fails
                    // on an existing destination. The IE download itself is left in place.
                    if (!StringUtils.IsSameFileName(lastDownloadFileName, resultFileName))
                    {
                        if (File.Exists(resultFileName))
                        {
                            File.Delete(resultFileName);
                        }

                        // Copy lastDownloadFileName to resultFileName
                        try
                        {
                            File.Copy(lastDownloadFileName, resultFileName);
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLog("Failed to copy download from {0} to {1}", lastDownloadFileName, resultFileName);
                            throw new MacroPlaybackException(this, ex.Message, MacroErrorCodes.DownloadFailed);
                        }
                    }
                }
            }
            else
            {
                resultFileName = downloadDialogParams.ChildSaveDialogParams.FileName;

                // When the registry flag is set and FILE is "*" or starts with "TEMP", the content
                // may exist only as a cache file. The mask is built from the target name: for
                // C:\d\a.pdf the code looks for "a.*.tmp" in C:\d.
                if (IsFirefoxSetToSaveContentInTempFolder())
                {
                    if ((FileName == "*" || FileName.StartsWith("TEMP")))
                    {
                        firefoxInPrivateAutoName = true;

                        var dir = Path.GetDirectoryName(resultFileName);
                        var mask = Path.GetFileNameWithoutExtension(resultFileName) + ".*.tmp";

                        firefoxInPrivateCacheFile = (from f
                            in Directory.EnumerateFiles(dir, mask)
                                                     select f).Any();
                    }
                }
            }

            // When no cache file was found, the flag falls back to whether resultFileName exists,
            // so from here it means "some form of the file exists".
            firefoxInPrivateCacheFile = !firefoxInPrivateCacheFile ? File.Exists(resultFileName) : firefoxInPrivateCacheFile;

            // Check if exists
            if (!firefoxInPrivateCacheFile)
            {
                throw new MacroPlaybackException(this, string.Format("File cannot be found\nfile path={0}", resultFileName), MacroErrorCodes.DownloadFailed);
            }

            // Store file size and log performance
            long fileSize = firefoxInPrivateAutoName ? 0 : GetFileSize(resultFileName);

            // An auto-named cache file records a size of 0, because resultFileName itself may not
            // exist; no remote URI is passed in this path.
            PerformanceLogger.WriteDownloadPerformance(null, resultFileName, fileSize, _downloadStarted, _downloadFinished, downloadSucceeded);

            Logger.WriteLog("Downloaded file is saved to {0}", resultFileName);
            // The player gets the name and size before verification, so they are set even if a
            // check below throws.
            dialogHook.MacroManager.Player.DownloadedBytes = fileSize;
            dialogHook.MacroManager.Player.DownloadedFileName = resultFileName;

            // Verify checksum
            if (!string.IsNullOrEmpty(Algorithm))
            {
                // If ALGORITHM is given without CHECKSUM, CheckSum is empty and never equals the
                // computed hash, so verification fails.
                VerifyChecksum(resultFileName, Algorithm, CheckSum);
            }

            // Verify file size
            if (Size > 0)
            {
                VerifyFileSize(resultFileName);
            }
        }

        /// <summary>
        /// Length in bytes of an existing file; a missing file throws FileDoesNotExist.
        /// </summary>
        private long GetFileSize(string path)
        {
            if (!File.Exists(path))
            {
                throw new MacroPlaybackException(this, string.Format("File cannot be found\nfile path={0}", path), MacroErrorCodes.FileDoesNotExist, false);
            }

            var fileInfo = new FileInfo(path);
            return fileInfo.Length;
        }

        private void VerifyFileSize(string path)
        {
            if (!File.Exists(path))
            {
                throw new MacroPlaybackException(this, string.Format("File cannot be found\nfile path={0}", path), MacroErrorCodes.FileDoesNotExist, false);
            }

            var fileInfo = new FileInfo(path);
            // Requires an exact byte match: SIZE=1024 fails for a 1023-byte file, and the message
            // reports the actual length.
            if (fileInfo.Length != Size)
            {
                throw new MacroPlaybackException(this, string.Format("File size does not match expected.\nfile path={0}, actual size={1}", path, fileInfo.Length), MacroErrorCodes.FileDoesNotExist, false);
            }
        }

        /// <summary>
        /// Hashes the file with the named algorithm and compares the hex string with the expected
        /// checksum. It returns without checking when the algorithm or the path is empty.
        /// </summary>
        private void VerifyChecksum(string path, string algorithm, string checksum)
        {
            if (string.IsNullOrEmpty(algorithm) || string.IsNullOrEmpty(path))
            {
                return;
            }

            byte[] calculatedSum = null;
            string hexSum = null;

            if (!File.Exists(path))
            {
                throw new MacroPlaybackException(this, string.Format("File cannot be found\nfile path={0}", path), MacroErrorCodes.FileDoesNotExist, false);
            }

            try
            {
                // The file is opened with FileMode.Open only, and any failure to open or hash it
                // is reported as "failed to open file".
                using (var fs = new FileStream(path, FileMode.Open))
                {
                    switch (algorithm)
                    {
                        case "MD5":
                            calculatedSum = MD5.Create().ComputeHash(fs);
                            break;
                        case "SHA1":
                        case "SHA-1":
                            calculatedSum = SHA1.Create().ComputeHash(fs);
                            break;
                    }

                    // BitConverter gives "D4-1D-8C-..."; removing the dashes gives uppercase hex
                    // such as "D41D8C...", the form CheckSum is upper-cased to.
                    hexSum = BitConverter.ToString(calculatedSum).Replace("-", string.Empty);
                }
            }
            catch (Exception)
            {
                throw new MacroPlaybackException(this, string.Format("Verification failed.\nfailed to open file={0}", path), MacroErrorCodes.FileDoesNotExist, false);
            }

            // Exact, case-sensitive string comparison; the computed hash is put in the mismatch
            // message.
            if (hexSum != checksum)
            {
                throw new MacroPlaybackException(this, string.Format("Verification failed.\nfile={0}, checksum mismatch: {1}", path, hexSum), MacroErrorCodes.FileDoesNotExist, false);
            }
        }

        /// <summary>
        /// Reads the SkipDownload value under the current user's PDF MIME-handling key; when the
        /// key is absent the answer is false.
        /// </summary>
        private bool IsFirefoxSetToSaveContentInTempFolder()
        {
            using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(
                @"SOFTWARE\velneLin\valdaNia\Data\Firefox\MimeHandling\application\pdf"))
            {
                if (registryKey == null)
                {
                    return false;
                }

                return (int)registryKey.GetValue("SkipDownload") == 1;
            }
        }

        /// <summary>
        /// Downloader chosen in DoPlay; ProcessDownloadDialog removes it from the manager when a
        /// browser dialog takes over the download.
        /// </summary>
        private Downloader _downloader;

        /// <summary>
        /// ONDOWNLOAD CANCEL=YES|NO on its own: the downloads still running are told to stop (YES)
        /// or to go on (NO), and a download dialog that is still to come is answered with Cancel.
        /// </summary>
        private void AbortDownload(bool cancel)
        {
            var downloadManager = MacroManager.Instance.DownloadManager;
            if (downloadManager != null)
            {
                // Only busy downloaders that have not completed get the new flag; free or finished
                // ones are left alone.
                foreach (var downloader in downloadManager.Downloaders.Where(d => !d.IsFree && !d.IsComplete))
                    downloader.ShouldCancel = cancel;
            }

            var downloadDialogParams = MacroManager.Instance.DialogHook.DialogSettings.DownloadDialogParams;
            // With CANCEL=NO, playback is switched off while the result is still set to Cancel;
            // with CANCEL=YES both are active.
            downloadDialogParams.EnablePlayback = cancel;
            downloadDialogParams.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Set by ProcessDownloadDialog or from a downloader event time, and read when the
        /// performance log is written.
        /// </summary>
        private DateTime _downloadStarted;

        /// <summary>
        /// Set by PerformDownload or from the downloader's finish event.
        /// </summary>
        private DateTime _downloadFinished;

        private void OnDownloadStartedHandler(object sender, DownloadEventArgs args)
        {
            _downloadStarted = args.EventTime;
            // Clears the pending flag in the same way that ProcessDownloadDialog does for the
            // dialog path.
            MacroManager.Instance.DialogHook.DialogSettings.DownloadDialogParams.DownloadPending = false;
        }

        private void OnDownloadFinishedHandler(object sender, DownloadEventArgs args)
        {
            _downloadFinished = args.EventTime;

            var downloader = sender as Downloader;
            if (downloader != null)
            {
                downloader.DownloadStarted -= OnDownloadStartedHandler;
                downloader.DownloadFinished -= OnDownloadFinishedHandler;
            }

            // Check whether download finished successfully
            bool downloadSucceed = !args.IsCanceled && args.DownloadedBytes == args.DownloadSize;

            // Success already requires that the download was not cancelled and that the bytes
            // received equal the expected size (1000 of 1000 passes, 500 of 1000 does not). A
            // downloader exception, or a missing target file, also marks the download as failed
            // and defers an error.
            if (downloader.ThrownException != null)
            {
                MacroManager.Instance.Player.DeferredException = new MacroPlaybackException(this, string.Format("Unable to access {0} (temporary folder is {1})", downloader.ThrownException.Message, downloader.TempPath), MacroErrorCodes.FileAccessDenied);
                downloadSucceed = false;
            }
            else if (!File.Exists(args.TargetPath))
            {
                MacroManager.Instance.Player.DeferredException = new MacroPlaybackException(this, string.Format("File cannot be found\nfile path={0}", args.TargetPath), MacroErrorCodes.DownloadFailed);
                downloadSucceed = false;
            }

            PerformanceLogger.WriteDownloadPerformance(args.RemoteUri, args.TargetPath, args.DownloadedBytes, _downloadStarted, _downloadFinished, downloadSucceed);

            // The player's download result is updated only for WAIT=YES.
            if (Wait)
            {
                MacroManager.Instance.Player.DownloadedBytes = args.DownloadedBytes;
                MacroManager.Instance.Player.DownloadedFileName = args.TargetPath;
            }

            // Checks run only after a successful download and are queued through InvokeAsync; any
            // error is deferred to the player instead of thrown.
            if (downloadSucceed)
            {
                // Do verification within UI - implementation promised to do so
                MacroManager.Instance.InvokeHelper.InvokeAsync(() =>
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(Algorithm))
                        {
                            VerifyChecksum(args.TargetPath, Algorithm, CheckSum);
                        }

                        // Verify file size
                        if (Size > 0)
                        {
                            VerifyFileSize(args.TargetPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        MacroManager.Instance.Player.DeferredException = ex;
                    }
                });
            }

            // Set after the other deferred errors in this handler, so a timeout replaces them.
            if (args.IsTimedout)
            {
                MacroManager.Instance.Player.DeferredException = new PageTimeoutException(
                    this,
                    string.Format("Download timeout of {0} seconds exceeded", MacroManager.Instance.Player.TimeoutDownload / 1000),
                    MacroErrorCodes.PageTimeout);
            }
        }
    }
}

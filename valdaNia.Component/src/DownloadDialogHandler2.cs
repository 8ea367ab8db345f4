/*
 * Handles a download script command: it reads the type, target folder or file, expected hash and
 * hash type from the matched line and primes the dialog hook so the next download and save dialogs
 * are answered without user input. Execute fills the download parameters and their nested save
 * parameters, storing the hash type in the file-name slot and the expected hash in the URL slot,
 * where CheckDownloadedFile reads them back. For type page HookOnDialogShow is subscribed; on
 * result code 1 or 3 it waits for dialogs to close, then CheckDownload locates the saved file and
 * verifies its hash.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;

internal sealed partial class DownloadDialogHandler2 : PageStep
{
    /// <summary>
    /// Each cache is filled from the match on first use; because the test is for empty rather than
    /// null, an empty value is read again on every call.
    /// </summary>
    private String folderCache;
    private String fileCache;
    private String hashtypeCache;
    private String hashCache;

    public override String GetName()
    {
        return "DOWNLOAD";
    }

    protected override System.Text.RegularExpressions.Regex CreatePattern()
    {
        // Accepts type page, pdf, jpeg, bmp or png, then either file-dest or folder with an
        // optional file (both fill the folder group), then optional hash and hashtype in that
        // order, values quoted. Example: download type=page folder="out" file="a.mht"
        // hashtype="md5".
        return new System.Text.RegularExpressions.Regex(@"^download\s+type\s*=\s*(?'type'page|pdf|jpeg|bmp|png)((\s+file-?dest\s*=\s*(""(?'folder'[^""]+)""|'(?'folder'[^']+)'))?|(\s+folder\s*=\s*(""(?'folder'[^""]+)""|'(?'folder'[^']+)')(\s+file\s*=\s*(""(?'file'[^""]+)""|'(?'file'[^""]+)'))?)?)(\s+hash\s*=\s*(""(?'hash'[^""]+)""|'(?'hash'[^']+)'))?(\s+hashtype\s*=\s*(""(?'hashtype'md5|sha1)""|'(?'hashtype'md5|sha1)'))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
    }

    public String GetTargetDirectory()
    {
        if (String.IsNullOrEmpty(folderCache))
        {
            folderCache = this.GetMatchGroups()["folder"].Value ?? String.Empty;
            // Escapes are decoded before variables are substituted, so text inserted by a variable
            // is not decoded.
            folderCache = StringExtensions.DecodeRegexPattern(folderCache, false);
            folderCache = MacroHost.GetInstance().GetAutomationHost().GetVariables().Substitute(folderCache, false);
        }
        return folderCache;
    }

    public String GetValidatedPath()
    {
        if (String.IsNullOrEmpty(fileCache))
        {
            fileCache = this.GetMatchGroups()["file"].Value ?? String.Empty;
            fileCache = StringExtensions.DecodeRegexPattern(fileCache, false);
            fileCache = MacroHost.GetInstance().GetAutomationHost().GetVariables().Substitute(fileCache, false);
            // A leading directory or volume separator or an invalid path character is rejected,
            // keeping the name relative to the chosen folder.
            if (fileCache.StartsWith(System.IO.Path.DirectorySeparatorChar.ToString()) || fileCache.StartsWith(System.IO.Path.VolumeSeparatorChar.ToString()) || StringExtensions.HasInvalidPathChars(fileCache))
            {
                throw new ScriptException(String.Format("Invalid file name {0}", this.fileCache));
            }
        }
        return fileCache;
    }

    public Boolean HasDownloadOption()
    {
        // When this group has text, Execute hands the step to Download instead of configuring the
        // dialog hook.
        return !String.IsNullOrEmpty(this.GetMatchGroups()["ExactSize"].Value);
    }

    public Boolean IsAutoSave()
    {
        return StringExtensions.EqualsIgnoreCase(this.GetMatchGroups()["type"].Value, "page");
    }

    public Boolean IsSilentMode()
    {
        return StringExtensions.EqualsIgnoreCase(this.GetMatchGroups()["ExactSize"].Value, "page");
    }

    public String GetMimeType()
    {
        if (String.IsNullOrEmpty(this.hashCache))
        {
            this.hashCache = GetMatchGroups()["hash"].Value ?? String.Empty;
        }
        // Upper-cased so it can equal the upper-case hex digest built in CheckDownloadedFile.
        return this.hashCache.ToUpperInvariant();
    }

    public String GetFileType()
    {
        if (String.IsNullOrEmpty(this.hashtypeCache))
        {
            this.hashtypeCache = GetMatchGroups()["hashtype"].Value ?? String.Empty;
        }
        // Upper-cased hash type, or empty when none was given; empty skips hash verification.
        return hashtypeCache.ToUpperInvariant();
    }

    protected override void Execute()
    {
        if (this.HasDownloadOption())
        {
            Download(this.IsSilentMode());
            return;
        }
        DialogHook hook = MacroHost.GetInstance().GetDialogHook();
        DownloadDialogParams hookParams = hook.DialogSettings.GetDownloadParams();
        hookParams.SetHandled(true);
        hookParams.SetAutoConfirm(true);
        hookParams.SetKeepOpen(this.IsAutoSave());
        // These slots carry the hash type and expected hash, not a file name and URL.
        hookParams.SetFileName(this.GetFileType());
        hookParams.SetUrl(this.GetMimeType());
        hookParams.SetResult(DialogResult.OK);
        // The check runs after the hook parameters are set, so they stay changed when it throws.
        if (!String.IsNullOrEmpty(this.GetFileType()) && !this.IsAutoSave())
        {
            throw new ScriptException("Invalid download type");
        }
        SaveDialogParams saveDialogParameters = hookParams.GetSaveParams();
        saveDialogParameters.SetHandled(true);
        // A folder other than USER_FILE is created if needed; otherwise the save goes to the event
        // log's data source folder.
        if (this.GetTargetDirectory() != USER_FILE)
        {
            saveDialogParameters.SetFolder(this.GetTargetDirectory());
            try
            {
                System.IO.Directory.CreateDirectory(this.GetTargetDirectory());
                saveDialogParameters.SetFolder(this.GetTargetDirectory());
            }
            catch (Exception ex)
            {
                throw new ScriptException(String.Format("Cannot specify directory {0}", ex.Message));
            }
        }
        else
        {
            saveDialogParameters.SetFolder(MacroHost.GetInstance().GetEventLog().GetDataSourceFolder());
        }
        saveDialogParameters.SetFileName(this.GetValidatedPath());
        saveDialogParameters.SetFormat(SaveAsFormat.Mht);
        saveDialogParameters.SetResult(DialogResult.OK);
        // Only the page type watches dialog events; HookOnDialogShow clears the elevated flag set
        // here.
        if (this.IsAutoSave())
        {
            hookParams.SetElevated(true);
            hook.DialogShow += HookOnDialogShow;
        }
        if (hook.IE9DownloadWatcher != null)
            hook.IE9DownloadWatcher.EnableTrack();
    }

    private void HookOnDialogShow(object sender, DialogEventArgs e)
    {
        if (e.GetDialogType() != DialogType.Download)
        {
            return;
        }
        // Any code other than 0 or 4 ends the subscription, so one subscription acts on at most
        // one such notification; only codes 1 and 3 go on to verify the file.
        if (e.GetResultCode() != 4 && e.GetResultCode() != 0)
        {
            e.GetDialogHook().DialogShow -= HookOnDialogShow;
        }
        if (e.GetResultCode() != 1 && e.GetResultCode() != 3)
        {
            return;
        }
        var macroManager = e.GetDialogHook().MacroManager;
        if (e.GetDialogHook().IE9DownloadWatcher != null)
            e.GetDialogHook().IE9DownloadWatcher.DisableTrack();
        DownloadDialogParams param = e.GetDialogHook().DialogSettings.GetDownloadParams();
        param.SetElevated(false);
        macroManager.GetTabManager().Run(delegate()
            {
                // Waits until no dialog watcher is active or the run is cancelled, for at most the
                // download timeout.
                var dlgResult = macroManager.GetEventRouter().WaitUntil(
                    () => DialogWatcher.GetActiveCount() == 0 || macroManager.GetAutomationHost().IsCancelled(),
                    macroManager.GetAutomationHost().GetDownloadTimeout(), true, true);

                // On timeout with a DownloadDialogHandler owner, that handler is reset and an
                // error reported; with any other owner the check still goes ahead.
                if (!dlgResult)
                {
                    DownloadDialogHandler handler = e.GetOwner() as DownloadDialogHandler;
                    if (handler != null)
                    {
                        handler.HandleInitialState();
                        macroManager.GetAutomationHost().ReportError(new AlertMessage(this, String.Format("Timeout during file downloading occurred after {0}ms", macroManager.GetAutomationHost().GetDownloadTimeout() / 1000), ErrorCode.DownloadTimeout));
                        return;
                    }
                }

                macroManager.GetEventRouter().WaitFor(100d, false);

                if (macroManager.GetAutomationHost().IsCancelled())
                    return;

                // Failures are passed to ReportError instead of propagating out of the delegate.
                try
                {
                    this.CheckDownload();
                }
                catch (Exception ex)
                {
                    macroManager.GetAutomationHost().ReportError(ex);
                }
            }
        );
    }

    private static void SetFlagWhenFileExists(bool exists, ref bool returnedFromExists)
    {
        returnedFromExists = true;
    }

    private void CheckDownload()
    {
        DialogHook hook = MacroHost.GetInstance().GetDialogHook();
        DownloadDialogParams param = hook.DialogSettings.GetDownloadParams();
        String pathToSave = null;
        // With an IE9 watcher the file is found through the browser's shell window and copied to
        // the requested place; otherwise the save dialog's folder and file name give the path.
        if (hook.IE9DownloadWatcher != null)
        {
            ShellWindowLocator locator = new ShellWindowLocator(hook.MacroManager.GetBrowserHandle());
            var oldFilePath = locator.GetUrl();
            if (!String.IsNullOrEmpty(oldFilePath))
            {
                String filename = Path.ChangeExtension(oldFilePath, null);
                // Path.Combine returns the located path unchanged when it is already rooted.
                oldFilePath = Path.Combine(Environment.ExpandEnvironmentVariables(CLIENT_DEFAULTLOCATION_IE_IE6), oldFilePath);
                ExecutionContext context = hook.MacroManager.GetAutomationHost();
                var monitor = hook.MacroManager.GetEventRouter();
                var dlgResult = monitor.WaitUntil(() => File.Exists(oldFilePath), context.GetStepTimeout(), false, true);
                if (!dlgResult)
                {
                    throw new EngineException2(String.Format(CORE_STRING_TABLE.INVALID_FILE_PATH, oldFilePath));
                }
                var path = hook.MacroManager.GetEventLog().GetDataSourceFolder();
                var extension = Path.GetExtension(oldFilePath);
                pathToSave = StringExtensions.BuildOutputPath(this.GetTargetDirectory(), this.GetValidatedPath(), path, filename, extension);
                if (StringExtensions.IsSameFile(oldFilePath, pathToSave) == false)
                {
                    // File.Copy does not overwrite, so an existing target is deleted first;
                    // copying is skipped when both paths name the same file.
                    if (File.Exists(pathToSave)) File.Delete(pathToSave);
                    File.Copy(oldFilePath, pathToSave);
                }
            }
        }
        else
        {
            pathToSave = Path.Combine(param.GetSaveParams().GetFolder(), param.GetSaveParams().GetFileName());
        }
        // If the watcher gave no path, pathToSave stays null and CheckDownloadedFile reports the
        // file as missing.
        if (!String.IsNullOrEmpty(param.GetFileName()))
        {
            CheckDownloadedFile(pathToSave, param);
        }
    }
    private void CheckDownloadedFile(String path, DownloadDialogParams param)
    {
        String hashType = param.GetFileName();
        String hashCode = param.GetUrl();
        Byte[] hashbytes = null;
        String hashresult = null;
        if (!File.Exists(path))
        {
            throw new SaveAsException(this, String.Format(CORE_STRING_TABLE.INVALID_FILE_PATH, path), -1420, false);
        }
        try
        {
            using (FileStream fs = new FileStream(path, FileMode.Open))
            {
                // An unrecognised hash type leaves hashbytes null, so BitConverter.ToString throws
                // and the catch reports the file as unopenable.
                switch (hashType)
                {
                    case HASH_TYPE.MD5:
                        hashbytes = (new MD5CryptoServiceProvider()).ComputeHash((System.IO.Stream)fs);
                        break;
                    case HASH_TYPE.SHA1:
                        hashbytes = (new SHA1CryptoServiceProvider()).ComputeHash((System.IO.Stream)fs);
                        break;
                    default:
                        break;
                }
                hashresult = BitConverter.ToString(hashbytes).Replace(CORE_TYPE_TABLE.HYPHEN_CHAR, String.Empty);
            }
        }
        catch (Exception)
        {
            throw new SaveAsException(this, String.Format(CORE_STRING_TABLE.FILE_COULD_NOT_OPEN, path), -1420, false);
        }

        // Ordinal comparison: BitConverter renders bytes 0xAB, 0x12 as AB-12, and with the
        // separator removed this matches an expected hash given as ab12.
        if (hashresult != hashCode)
        {
            throw new SaveAsException(this, String.Format(CORE_STRING_TABLE.DOWNLOAD_FAILED_HASHCODE, path, hashresult), -1420, false);
        }
    }
}

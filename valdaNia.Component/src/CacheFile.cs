/*
 * Handles a DeleteFormScriptAction tag. The regex captures the scriptFileName value, and
 * GetFullPath turns it into a path under the folder returned by bgl(). Execute deletes that file
 * only after checking that it lies inside that folder and exists, and it maps failures from
 * File.Delete to ScriptException or SaveAsException.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Security;

internal sealed class CacheFile : PageStep
{
    private string fullPath;
    public override string GetName() { return "DeleteFormScriptAction"; }
    protected override Regex CreatePattern() { return new Regex("<DeleteFormScriptAction\\s+scriptFileName\\s*=\\s*\"([^\"]+)\"\\s*/>", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant); }
    public string GetFullPath()
    {
        if ((null == fullPath))
        {
            // Group 1 is the quoted scriptFileName value. The finished path is cached in fullPath,
            // so later calls skip the matching and resolving.
            fullPath = GetMatchGroups()[1].Value;
            fullPath = StringExtensions.DecodeRegexPattern(fullPath, false);
            fullPath = MacroHost.GetInstance().GetAutomationHost().akc().afp(fullPath, false);
            // Path.Combine returns the second argument unchanged when it is rooted, so an absolute
            // value is not placed under the folder here. Execute's IsInsideFolder check is what
            // confines it.
            fullPath = Path.Combine(MacroHost.GetInstance().GetEventLog().bgl(), fullPath);
        }
        return fullPath;
    }
    protected override void Execute()
    {
        Exception error;
        string path = GetFullPath();
        if (!IsInsideFolder(path, MacroHost.GetInstance().GetEventLog().bgl()))
            throw new ScriptException(string.Format("error_delete_file_not_allowed", path, string.Empty));
        if (!File.Exists(path))
            throw new FileNotFoundException((string.Format("error_file_not_found", path)), path);
        try
        {
            File.Delete(path);
        }
        catch (Exception caught)
        {
            error = caught;
            if (((error is PathTooLongException)))
                throw new ScriptException(string.Format("error_delete_file_not_allowed", path, error.Message));
            if (((((error is NotSupportedException)) || ((error is ArgumentException)))))
                throw new ScriptException(string.Format("error_delete_file_not_allowed", path, error.Message));
            if (((((error is IOException)) || ((error is SecurityException)) || ((error is UnauthorizedAccessException)))))
                throw new SaveAsException(this, (string.Format("error_delete_file_failed", path, error.Message)), ErrorCode.DeleteFileFailed);
        }
    }
    private static bool IsInsideFolder(string path, string folder)
    {
        try
        {
            // The trailing separator keeps a sibling with a longer name from matching: for folder
            // C:\Macros the root is C:\Macros\, so C:\MacrosOld\a.iim fails StartsWith. An empty
            // folder means the current directory, and any path error yields false.
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            return false;
        }
    }
}

/*
 * Implements a page step that saves a browser screenshot, taking its settings from named groups of
 * the step's regex match. Execute passes a fixed image type, OutputFolder, TemplateFolder and
 * FileSuffix to SaveScreenshot. There the third value serves as the file name and the fourth as
 * the capture mode. SaveScreenshot builds the output path, waits for the browser, then captures
 * either the window or the browser by mode. Each accessor reads its group once, expands variables
 * and caches the result; an empty result is recomputed on the next call.
 */
using System;
using System.Text.RegularExpressions;
using SHDocVw;

sealed class ScreenshotSaver : PageStep
{
    string com;
    string con;
    string coo;

    public override string GetName()
    {
        return StringTable.Get(-1313141750);
    }

    protected override System.Text.RegularExpressions.Regex CreatePattern()
    {
        return new Regex(StringTable.Get(-1313141733), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }

    public string FileSuffix()
    {
        if (string.IsNullOrEmpty(this.com))
        {
            this.com = this.GetMatchGroups()[StringTable.Get(-1313118972)].Value ?? string.Empty;

            this.com = MacroHost.GetInstance().GetAutomationHost().GetExpander().Expand(this.com, false); // normalize
            // Upper-cased after expansion, so SaveScreenshot compares an upper-case mode.
            this.com = this.com.ToUpperInvariant(); // in uppercase
        }
        return this.com;
    }

    /// <summary>
    /// Gets the specified folder; creates one if needed
    /// </summary>
    /// <returns></returns>
    public string OutputFolder()
    {
        if (string.IsNullOrEmpty(this.con))
        {
            this.con = GetMatchGroups()[StringTable.Get(-1313143394)].Value ?? string.Empty;

            this.con = StringExtensions.DecodeRegexPattern(this.con, false);

            this.con = MacroHost.GetInstance().GetAutomationHost().GetExpander().Expand(this.con, false); // normalize

            // An empty folder, or one equal to a particular table string, falls back to the event
            // log folder.
            if (this.con == string.Empty || this.con == StringTable.Get(-1313127842))
                this.con = MacroHost.GetInstance().GetEventLog().GetFolder();

            // An existing folder is accepted as is. Any failure to create it is reported as
            // SaveAsException naming the folder.
            try { System.IO.Directory.CreateDirectory(this.con); }
            catch (Exception) { throw new SaveAsException(this, string.Format(StringTable.Get(-1313141458), this.con)); }
        }
        return this.con;
    }

    public string TemplateFolder()
    {
        if (string.IsNullOrEmpty(this.coo))
        {
            this.coo = GetMatchGroups()[StringTable.Get(-1313143405)].Value ?? string.Empty;
            this.coo = StringExtensions.DecodeRegexPattern(this.coo, false);
            this.coo = MacroHost.GetInstance().GetAutomationHost().GetExpander().Expand(this.coo, false); // normalize

            // Values containing invalid path characters throw ScriptException.
            if (StringExtensions.HasInvalidPathChars(this.coo)) // does file name has invalid chars?
            {
                throw new ScriptException(string.Format(StringTable.Get(-1313143450), this.coo));
            }
        }
        return this.coo;
    }

    static System.Drawing.Imaging.ImageFormat GetImageFormat(string fileType)
    {
        // Only two type strings are accepted, compared case-sensitively. Null or anything else
        // throws ScriptException.
        if (fileType != null)
        {
            if (fileType == StringTable.Get(-1313141632))
                return System.Drawing.Imaging.ImageFormat.Bmp;

            if (fileType == StringTable.Get(-1313119732))
                return System.Drawing.Imaging.ImageFormat.Png;
        }

        throw new ScriptException(StringTable.Get(-1313141510));
    }

    internal static void SaveScreenshot(string fileType, string folder, string fileName, string mode)
    {
        SHDocVw.WebBrowserClass browser = MacroHost.GetInstance().GetBrowser();

        var format = GetImageFormat(fileType);

        // Combines folder, name, the event log folder, the page title and the lower-cased type.
        // This relies on the line above having already thrown for a null fileType.
        fileName = StringExtensions.BuildOutputPath(folder, fileName, MacroHost.GetInstance().GetEventLog().GetFolder(), BrowserDocuments.GetPageTitle(browser), fileType.ToLowerInvariant());

        MacroHost.GetInstance().GetEventRouter().WaitForBrowser(browser);

        // The browser wait happens before the mode check, so a null or unknown mode still waits
        // but saves nothing.
        if (mode == null)
            return;

        if (mode == StringTable.Get(-1313140866))
        {
            BrowserScreenshots.SaveWindowScreenshot(fileName, System.Drawing.Imaging.PixelFormat.Format24bppRgb, format);
        }
        else if (mode == StringTable.Get(-1313141656))
        {
            // The flag passed by ref is true only for the browser and component product kinds.
            bool rv = MacroHost.GetProductKind() == BrowserKind.valdaNiaBrowser ||
                MacroHost.GetProductKind() == BrowserKind.valdaNiaComponent;

            BrowserScreenshots.SaveBrowserScreenshot(browser, fileName, System.Drawing.Imaging.PixelFormat.Format24bppRgb, format, ref rv);
        }
    }

    protected override void Execute()
    {
        // This is the same string GetImageFormat maps to Png, so Execute always saves PNG.
        string format = StringTable.Get(-1313119732);

        SaveScreenshot(format, OutputFolder(), TemplateFolder(), FileSuffix());
    }
}

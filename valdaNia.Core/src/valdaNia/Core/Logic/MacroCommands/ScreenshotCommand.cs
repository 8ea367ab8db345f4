/*
 * Captures the browser window or the whole page as an image. The Regex accepts only TYPE=page or
 * browser, and the three properties expand variables in the parsed values, validate them and cache
 * them. DoPlay passes those values to TakeScreenShot. SaveAsCommand also calls TakeScreenShot for
 * its BMP and PNG types. TakeScreenShot resolves the image format, then builds the target path,
 * then waits for the page to load, and only then writes the image.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using SHDocVw;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Saves a PNG of the browser window or the whole page; SAVEAS TYPE=BMP/PNG also uses
    /// TakeScreenShot.
    /// </summary>
    public class ScreenshotCommand : Command
    {
        public static class Constants
        {
            public const string CommandName = "SCREENSHOT";

            public const string MsgInvaildFolderPath = "Cannot create or access directory {0}.";
            public const string MsgInvalidFileParam = "File name {0} contains one or more invalid characters";
        }

        #region Fields

        private string screenshotType;

        private string folder;

        private string fileName;
        #endregion

        #region Constructors

        public ScreenshotCommand()
        {
        }

        /// <summary>
        /// A page screenshot into the given file (folder and name), as the host's Save Page action records it.
        /// </summary>
        public ScreenshotCommand(string location)
            : base(string.Format("TYPE=PAGE FOLDER={0} FILE={1}", Path.GetDirectoryName(location), Path.GetFileName(location)))
        {
        }

        #endregion

        #region Properties

        public override string Name
        {
            get { return Constants.CommandName; }
        }

        protected override Regex Regex
        {
            get
            {
                // TYPE accepts only page or browser; any other value fails to parse. The groups are
                // named as the properties read them.
                return new Regex(@"^SCREENSHOT TYPE\s*=\s*(?<TYPE>page|browser)(?:\s+FOLDER\s*=\s*(?<FOLDER>.+?))?(?:\s+FILE\s*=\s*(?<FILE>.+?))?$",
                    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            }
        }

        public string ScreenshotType
        {
            get
            {
                // The value is cached after the first read, but an empty result is worked out
                // again on every access because the test is IsNullOrEmpty.
                if (string.IsNullOrEmpty(screenshotType))
                {
                    screenshotType = Parameters["TYPE"].Value ?? string.Empty;
                    screenshotType = MacroManager.Instance.Player.Variables.ExpandVariables(screenshotType, false);
                    // Uppercased here; TakeScreenShot lowercases again before switching, so case
                    // has no effect.
                    screenshotType = screenshotType.ToUpperInvariant();
                }

                return screenshotType;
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

                    // Unlike SAVEAS, an empty FOLDER also falls back to the downloads folder.
                    if (folder == string.Empty || folder == "*")
                        folder = MacroManager.Instance.Directories.FolderDownloads;

                    try
                    {
                        // The folder can no longer be empty at this point, so the directory is
                        // always created or confirmed to exist before TakeScreenShot writes into
                        // it.
                        Directory.CreateDirectory(folder);
                    }
                    catch (Exception)
                    {
                        // Any failure, whether a bad path, denied access or a name that is too
                        // long, is reported as the same playback error naming the folder.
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

                    // Wildcards pass this check, and GetSaveAsFileName later replaces them with a
                    // name built from the page's document name.
                    if (!PathUtils.IsValidFilenameOrWildcard(fileName))
                        throw new BadParameterException(string.Format(Constants.MsgInvalidFileParam, fileName));
                }

                return fileName;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only lowercase keys match; DoPlay passes "png" and SAVEAS passes its lowercased TYPE, so
        /// both callers reach a case.
        /// </summary>
        private static ImageFormat GetImageFormat(string type)
        {
            switch (type)
            {
                case "bmp": return ImageFormat.Bmp;
                case "png": return ImageFormat.Png;
            }

            throw new BadParameterException(SaveAsCommand.Constants.MsgInvaildFileFormat);
        }

        #endregion

        /// <summary>
        /// fileType must be bmp or png, or GetImageFormat throws; any screenshotType other than
        /// browser or page saves nothing.
        /// </summary>
        internal static void TakeScreenShot(string fileType, string folder, string fileName, string screenshotType)
        {
            var browser = MacroManager.Instance.WebBrowser;

            // The format is resolved first, so an unsupported type throws before the wait or any
            // file work happens.
            var format = GetImageFormat(fileType);
            // The parameter is replaced by the full target path; the extension comes from
            // fileType, and FolderDownloads and the document name serve as fallbacks.
            fileName = StringUtils.GetSaveAsFileName(folder, fileName, 
                MacroManager.Instance.Directories.FolderDownloads,
                IEUtils.GetDocumentName(browser), fileType.ToLowerInvariant());

            // The wait comes before the capture so that a page which is still loading is not saved
            // half drawn.
            MacroManager.Instance.WaitHelper.WaitUntilLoaded(browser);

            // A null screenshotType is treated as empty and matches no case, so nothing is written
            // and no error is raised.
            switch ((screenshotType ?? string.Empty).ToLowerInvariant())
            {
                case "browser":
                    ScreenshotHelper.SaveBrowserWindowImage(fileName, PixelFormat.Format24bppRgb, format);
                    break;
                
                case "page":
                    // These host types give the page capture its headless handling.
                    var isHeadless = MacroManager.HostAppType == HostAppType.valdaNiaBrowser ||
                        MacroManager.HostAppType == HostAppType.valdaNiaComponent ||
                        MacroManager.HostAppType == HostAppType.valdaNiaSidebar;

                    // isHeadless is a local variable passed by ref, so any change the helper makes
                    // to it stays inside this call.
                    ScreenshotHelper.SaveBrowserPageImage(browser, fileName, PixelFormat.Format24bppRgb,
                        format, ref isHeadless);
                    break;
            }
        }

        protected override void DoPlay()
        {
            // SCREENSHOT always writes PNG; the file type here also sets the extension
            // GetSaveAsFileName gives the name.
            TakeScreenShot("png", Folder, FileName, ScreenshotType);
        }
    }
}

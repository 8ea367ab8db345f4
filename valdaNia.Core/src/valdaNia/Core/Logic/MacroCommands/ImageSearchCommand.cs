/*
 * Finds a picture file inside a screenshot of the current browser page and stores the matching
 * point in the player's ImagePos. DoPlay takes the screenshot, reads the POS, IMAGE, CONFIDENCE
 * and ALGORITHM settings on the calling thread, and works out an optional search rectangle from
 * the player's TopLeft and BottomRight. The match runs on a BackgroundWorker through DoWork, which
 * dispatches to RunAlgorithmA or RunAlgorithmB and hands back either a point or the exception
 * raised. The caller waits up to ImageCheckTimeout, rethrows failures, and deletes the screenshot
 * once the search has been started.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class ImageSearchCommand : Command
    {
        public static class Constants
        {
            public const string CommandName = "IMAGESEARCH";
            /// <summary>
            /// MsgErrorLevel1 to MsgErrorLevel5 are the messages RunAlgorithmA picks by the native
            /// result code; the first one takes the confidence as {0}.
            /// </summary>
            public const string MsgErrorLevel1 = "No Match found with specified accuracy of {0}";
            public const string MsgErrorLevel2 = "Only .PNG & .BMP files are supported";
            public const string MsgErrorLevel3 = "Could not load image";
            public const string MsgErrorLevel4 = "Count not find gdiplus.dll";
            public const string MsgErrorLevel5 = "Wrong image format";
            public const string MsgErrorLevel6 = "Search image is larger than source image";

            public const string MsgInvalidPosParam = "POS parameter must be positive integer number";
            public const string MsgInvalidConfidenceParam = "CONFIDENCE must be between 1 and 100";
            public const string MsgInvalidFileName = "The specified file \"{0}\" doesn't exist";

            public const string MsgImageSearchTimeA = "ImageSearch A completed in {0} milliseconds, result: ({1}, {2}), error code: {3}";
            public const string MsgImageSearchTimeB = "ImageSearch B completed in {0} milliseconds, result: ({1}, {2}) with confidence {3}. Error: {4}";
            public const string MsgImageNotFound = "No Match for image {0} found with specified accuracy of {1}";
            public const string MsgImageCheckTimeoutExceeded = "Image check timeout exceeded. Please, contact support.";
            public const string MsgCannotLoadImage = "Image file could not be loaded. {0}";
            public const string MsgIllegalImageSize = "Search image must be smaller than source image";
            public const string MsgIllegalSubRegion = "Illegal image search subregion size. {0}";
            public const string MsgInternalError = "ImageRecognition error: {0}";
            public const string MsgBadSubregion = "Region parameters do not define a rectangle with !REGION_RIGHT > !REGION_LEFT and !REGION_BOTTOM > !REGION_TOP";

            public const int ImageCheckTimeout = 10000; // image check timeout per try
        }

        #region Constructors

        public ImageSearchCommand() : base()
        {
        }

        public ImageSearchCommand(string arguments) : base(arguments)
        {
        }
        #endregion

        #region Command Base Members

        public override string Name
        {
            get { return Constants.CommandName; }
        }

        protected override Regex Regex
        {
            get
            {
                // The properties below read POS, IMAGE, CONFIDENCE and ALGORITHM as Parameters[1]
                // to [4]. ALGORITHM accepts B or any token containing A. CONFIDENCE accepts 0 to
                // 100 here, while the Confidence property narrows it to 1 to 100.
                return new Regex(@"(IMAGESEARCH)(\x20+POS=[0-9]+)?(\x20+IMAGE=[^{DELIMITER}]+)(\x20+CONFIDENCE=((100)|(0?[0-9]?[0-9])))?(\x20+ALGORITHM=((B)|([^\x20]*A[^\x20]*)))?", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            }
        }

        /// <summary>
        /// Gets | sets screenshot file path on hard drive on which image recognition will be performed
        /// </summary>
        protected string ScreenshotFileName { get; set; }
        #endregion

        #region Settings

        /// <summary>
        /// Search rectangle in screenshot pixels. DoPlay sets it before the worker starts, and
        /// DoWork reads it for algorithm B only. Rectangle.Empty means the whole screenshot.
        /// </summary>
        private System.Drawing.Rectangle subRegion;

        private int? pos = null;
        /// <summary>
        /// Expanded, parsed and cached on the first read. An empty, non-numeric, zero or negative
        /// value throws BadParameterException. The value is one-based: RunAlgorithmB turns Pos 2
        /// into index 1 of the matches.
        /// </summary>
        public int Pos
        {
            get
            {
                if (pos == null)
                {
                    string expandPos = Parameters[1].Value ?? "";
                    expandPos = MacroManager.Instance.Player.Variables.ExpandVariables(expandPos);

                    int posValue;
                    if (!int.TryParse(expandPos, out posValue) || posValue <= 0)
                        throw new BadParameterException(Constants.MsgInvalidPosParam);
                    pos = posValue;
                }
                return pos ?? 1;
            }
            set
            {
                pos = value;
            }
        }


        private string imageFile;
        /// <summary>
        /// The joined path is stored back into the field, so the rooted check passes on later reads
        /// and the data source folder is never prepended twice. For example, logo.png becomes
        /// logo.png inside FolderDataSources. A value set through the setter skips expansion but
        /// gets the same rooting.
        /// </summary>
        public string ImageFile
        {
            get
            {
                if (string.IsNullOrEmpty(imageFile))
                {
                    imageFile = Parameters[2].Value ?? string.Empty;
                    imageFile = StringUtils.RestoreReservedCharacters(imageFile, false);
                    imageFile = MacroManager.Instance.Player.Variables.ExpandVariables(imageFile);
                }

                //make sure the image file is a full path - if the the image name 
                //comes as a relative path, assume it's in the datasource folder
                if (!Path.IsPathRooted(imageFile))
                    imageFile = Path.Combine(MacroManager.Instance.Directories.FolderDataSources, imageFile);
                
                return imageFile;
            }
            set
            {
                imageFile = value;
            }
        }


        private int? confidence = null;
        /// <summary>
        /// Cached after the first read. Anything outside 1 to 100 after variable expansion,
        /// including an empty value, throws BadParameterException.
        /// </summary>
        public int Confidence
        {
            get
            {
                if (confidence == null)
                {
                    var expandCondifence = Parameters[3].Value ?? "";
                    expandCondifence = MacroManager.Instance.Player.Variables.ExpandVariables(expandCondifence);

                    int condifenceValue;
                    if (!int.TryParse(expandCondifence, out condifenceValue) || condifenceValue <= 0 || condifenceValue > 100)
                        throw new BadParameterException(Constants.MsgInvalidConfidenceParam);
                    confidence = condifenceValue;
                }
                return confidence ?? 0;
            }
            set
            {
                confidence = value;
            }
        }


        private ImageSearchAlgorithm? algorithm = null;
        /// <summary>
        /// Only the text B, in any case, selects algorithm B. Every other value, including an empty
        /// one, selects A, and the choice is cached.
        /// </summary>
        public ImageSearchAlgorithm Algorithm
        {
            get
            {
                if (algorithm == null)
                {
                    var expandValue = Parameters[4].Value ?? "";
                    expandValue = MacroManager.Instance.Player.Variables.ExpandVariables(expandValue);
                    algorithm = expandValue.ToUpperInvariant() == "B" ? ImageSearchAlgorithm.B : ImageSearchAlgorithm.A;
                }
                return algorithm ?? ImageSearchAlgorithm.B;
            }
            set
            {
                algorithm = value;
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Checks that both files exist, then times a single ImageSearchV3 call. The coordinates
        /// are read and logged even when the result code is an error. ERRORLEVEL_ERROR, meaning no
        /// match at the given confidence, becomes a MacroPlaybackException with code -1800, and the
        /// other listed codes become ImageSearchException.
        /// </summary>
        private Point RunAlgorithmA(string screenshotFilename, string imageFilename, int confidence, int pos)
        {
            if (!File.Exists(screenshotFilename))
                throw new FileNotFoundException(String.Format(Constants.MsgInvalidFileName, screenshotFilename));
            if (!File.Exists(imageFilename))
                throw new FileNotFoundException(String.Format(Constants.MsgInvalidFileName, imageFilename));

            Stopwatch sw = new Stopwatch();

            sw.Start();
            var resultCode = ImageRecognitionApi.ImageSearchV3(screenshotFilename, imageFilename, confidence, pos);
            sw.Stop();

            Point point = new Point((int)ImageRecognitionApi.getFinalXV3(), (int)ImageRecognitionApi.getFinalYV3());
            Logger.WriteDebug(String.Format(Constants.MsgImageSearchTimeA, sw.ElapsedMilliseconds, point.X, point.Y, resultCode));

            switch (resultCode)
            {
                case ImageSearchErrorCodes.ERRORLEVEL_NONE:
                    return point;
                case ImageSearchErrorCodes.ERRORLEVEL_ERROR:
                    throw new MacroPlaybackException(this, String.Format(Constants.MsgErrorLevel1, confidence), -1800);
                case ImageSearchErrorCodes.ERRORLEVEL_ERROR2:
                    throw new ImageSearchException(Constants.MsgErrorLevel2);
                case ImageSearchErrorCodes.ERRORLEVEL_ERROR3:
                    throw new ImageSearchException(Constants.MsgErrorLevel3);
                case ImageSearchErrorCodes.ERRORLEVEL_ERROR4:
                    throw new ImageSearchException(Constants.MsgErrorLevel4);
                case ImageSearchErrorCodes.ERRORLEVEL_ERROR5:
                    throw new ImageSearchException(Constants.MsgErrorLevel5);
                default:
                    throw new ArgumentException();
            }
        }


        /// <summary>
        /// Reads the outcome from the callback's captured variables right after Execute returns, so
        /// it relies on the callback having run by then. Pos picks a match one-based, so Pos 1
        /// takes Data[0]. localMatchData starts empty, so the log line still has values when no
        /// data came back.
        /// </summary>
        private Point RunAlgorithmB(string screenshotFilename, string imageFilename, int confidence, int pos, System.Drawing.Rectangle subRegion)
        {
            if (!File.Exists(screenshotFilename))
                throw new FileNotFoundException(String.Format(Constants.MsgInvalidFileName, screenshotFilename));
            if (!File.Exists(imageFilename))
                throw new FileNotFoundException(String.Format(Constants.MsgInvalidFileName, imageFilename));

            ImageMatchResult localResult = null;
            ImageMatchData localMatchData = new ImageMatchData();
            Opencv.Execute(screenshotFilename, imageFilename, confidence, subRegion, ImageSearchAlgorithm.B,
                new Opencv.OnSearchComplete((ImageMatchResult result) =>
                {
                    localResult = result;
                    if (result.Data != null)
                        localMatchData = result.Data[pos - 1];
                }));

            Logger.WriteDebug(Constants.MsgImageSearchTimeB, localResult.Duration.TotalMilliseconds, localMatchData.X, localMatchData.Y, localMatchData.ConfidenceLevel, localResult.Message);

            // NotFound uses MacroErrorCodes.ImageNotFound. File and region failures get codes
            // -1820 and -1830. Size and internal errors become ImageSearchException, and any other
            // status throws ArgumentException.
            switch (localResult.Status)
            {
                case ImageMatchStatus.Found:
                    return new Point(localMatchData.X, localMatchData.Y);
                case ImageMatchStatus.NotFound:
                    throw new MacroPlaybackException(this, String.Format(Constants.MsgImageNotFound, imageFilename, confidence), MacroErrorCodes.ImageNotFound);
                case ImageMatchStatus.FileNotFound:
                    throw new MacroPlaybackException(this, String.Format(Constants.MsgCannotLoadImage, localResult.Message), -1820, false);
                case ImageMatchStatus.RegionMoreImage:
                case ImageMatchStatus.RegionLessQuery:
                case ImageMatchStatus.RegionNotRectangle:
                    throw new MacroPlaybackException(this, String.Format(Constants.MsgIllegalSubRegion, localResult.Message), -1830, false);
                case ImageMatchStatus.IllegalImageSize:
                    throw new ImageSearchException(Constants.MsgIllegalImageSize);
                case ImageMatchStatus.InternalError:
                    throw new ImageSearchException(String.Format(Constants.MsgInternalError, localResult.Message));
                default:
                    throw new ArgumentException();
            }
        }

        #endregion Helper Methods

        #region Execution

        protected override void DoPlay()
        {
            var saveCompletePage = (DirectScreenApi.BrowserType == BrowserType.BuiltIn);
            DoPlay(saveCompletePage);
        }

        protected virtual void DoPlay(bool saveCompletePage)
        {
            var macroPlayer = MacroManager.Instance.Player;

            // saveCompletePage is passed by ref, so the helper may change it. The file it returns
            // is the one searched and later deleted.
            ScreenshotFileName = ScreenshotHelper.GetScreenshotFilename(MacroManager.Instance.WebBrowser, ref saveCompletePage);
            // Reading the settings here, on the calling thread, raises parameter errors before the
            // worker starts. Each value is also cached, so DoWork's later reads of the same
            // properties return these values without expanding variables again.
            string imageFilePath = ImageFile;
            int offset = Pos;
            ImageSearchAlgorithm algorithm = Algorithm;
            int confidence = Confidence;

            // Both corners at (0,0) mean no region was set, so the whole screenshot is searched.
            if (macroPlayer.TopLeft == Point.Empty && macroPlayer.BottomRight == Point.Empty)
            {
                this.subRegion = System.Drawing.Rectangle.Empty; // full screen
            }
            else
            {
                // determine the rectangle
                using (var bitmap = new Bitmap(ScreenshotFileName))
                {
                    this.subRegion = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                }
                // Any zero coordinate falls back to the matching edge of the screenshot. For an
                // 800x600 screenshot with TopLeft (100,0) and BottomRight (0,400), dx1=100, dy1=0,
                // dx2=800 and dy2=400, giving X=100, Y=0, Width=700 and Height=400.
                int dx1 = macroPlayer.TopLeft.X == 0 ? subRegion.Left : macroPlayer.TopLeft.X;
                int dy1 = macroPlayer.TopLeft.Y == 0 ? subRegion.Top : macroPlayer.TopLeft.Y;
                int dx2 = macroPlayer.BottomRight.X == 0 ? subRegion.Right : macroPlayer.BottomRight.X;
                int dy2 = macroPlayer.BottomRight.Y == 0 ? subRegion.Bottom : macroPlayer.BottomRight.Y;
                // set result
                subRegion.X = dx1;
                subRegion.Y = dy1;
                // Reversed corners would give a negative width or height, so they are rejected
                // before the size is set.
                if (dx2 < dx1 || dy2 < dy1)
                    throw new BadParameterException(Constants.MsgBadSubregion);
                subRegion.Width = dx2 - dx1;
                subRegion.Height = dy2 - dy1;
            }

            try
            {
                //set the time limit for the image check
                using (var workerThread = new BackgroundWorker())
                {
                    // The RunWorkerCompleted handler fills this with the found Point or the
                    // Exception that DoWork stored. It stays null if no result arrives during the
                    // wait.
                    object result = null;
                    workerThread.WorkerSupportsCancellation = true;
                    workerThread.DoWork += new DoWorkEventHandler(DoWork);
                    workerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                delegate (object o, RunWorkerCompletedEventArgs args)
                {
                    result = args.Result;
                });

                    workerThread.RunWorkerAsync(this);
                    MacroManager.Instance.WaitHelper.WaitUntil(() => !workerThread.IsBusy, Constants.ImageCheckTimeout, true);

                    // A worker still running after the wait is asked to cancel. The missing result
                    // is then reported below as a timeout.
                    if (workerThread.IsBusy)
                        workerThread.CancelAsync();

                    // get point returned from thread (or throw an exception if it what we got)
                    if (result is Exception)
                        throw (Exception)result;
                    // No result means the wait ran out. It is reported with code -1800, the same
                    // code algorithm A uses for no match.
                    if (result == null)
                        throw new MacroPlaybackException(this, Constants.MsgImageCheckTimeoutExceeded, -1800);
                    macroPlayer.ImagePos = (Point)result;
                }
            }
            finally
            {
                // Runs after success, failure and timeout alike, so each search removes its own
                // screenshot.
                File.Delete(ScreenshotFileName);
            }
        }

        /// <summary>
        /// Runs on the worker thread and stores every outcome in e.Result, exceptions included.
        /// DoPlay can therefore rethrow them on its own thread. A missing or wrongly typed argument
        /// yields an ArgumentNullException result rather than a throw.
        /// </summary>
        private static void DoWork(object sender, DoWorkEventArgs e)
        {
            // work in separate thread
            var command = e.Argument as ImageSearchCommand;
            if (command == null)
            {
                e.Result = new ArgumentNullException("Command argument should not be null");
                return;
            }

            try
            {
                // we have selected IMAGESEARCH algorithm
                switch (command.Algorithm)
                {
                    case ImageSearchAlgorithm.A:
                        e.Result = command.RunAlgorithmA(command.ScreenshotFileName, command.ImageFile, command.Confidence, command.Pos);
                        break;
                    case ImageSearchAlgorithm.B:
                        e.Result = command.RunAlgorithmB(command.ScreenshotFileName, command.ImageFile, command.Confidence, command.Pos, command.subRegion);
                        break;
                }
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }
        }
        #endregion
    }
}

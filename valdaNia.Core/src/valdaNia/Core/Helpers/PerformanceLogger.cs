/*
 * Collects per-macro profiling data as an XML fragment in memory and later merges it into an XML
 * results file. The first profiled WriteCommandPerformance call of a run opens a static XmlWriter
 * over a StringBuilder, starting with an outer Action element for the macro. Each command then
 * adds a child Action element and each download adds a Download element. WriteMacroEnd writes the
 * totals and final status, closes the outer element and closes the writer. WritePerformanceLogger
 * then appends the buffered fragment under the Actions root of the file named by PerformanceFile.
 * All methods share one static writer and buffer.
 */
namespace valdaNia.Core.Helpers
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    using valdaNia.Core.Exceptions;
    using valdaNia.Core.Logic;
    using valdaNia.Core.Logic.MacroCommands;

    /// <summary>
    /// Handler of macro performance profiling.
    /// </summary>
    public static class PerformanceLogger
    {
        #region Fields

        /// <summary>
        /// Xml writer for performance profiling.
        /// </summary>
        static XmlWriter xmlWriter;

        /// <summary>
        /// String builder used by xmlWriter.
        /// </summary>
        static StringBuilder xmlMacroPerformance;

        /// <summary>
        /// Start time of macro playing.
        /// </summary>
        private static DateTime macroStartTime;

        /// <summary>
        /// Computed once when the type is initialized, from UTC time, so every default file name
        /// produced in one process carries the same stamp.
        /// </summary>
        private static readonly string currentDateTime = DateTime.UtcNow.ToString(
            "yyyyMMdd_HHmmss.fffffff", CultureInfo.InvariantCulture);

        /// <summary>
        /// Whether local paths should be hidden in profiling file. 
        /// (it raises ability to create deployment images because file names are just constants).
        /// </summary>
        private static bool hideLocalPaths = false;

        #endregion

        #region Properties

        /// <summary>
        /// Gets macro performance data collected till that moment.
        /// </summary>
        public static string MacroPerformance
        {
            get 
            {
                // The buffer stays null until the first profiled command creates it, so callers
                // get an empty string before any data exists.
                if (xmlMacroPerformance == null)
                    return String.Empty;
                return xmlMacroPerformance.ToString(); 
            }
        }

        /// <summary>
        /// Gets file where performance should be saved.
        /// </summary>
        public static string PerformanceFile
        {
            get
            {
                string folderDownloads = MacroManager.Instance.Directories.FolderDownloads;
                MacroPlayer player = MacroManager.Instance.Player;
                // An empty result means no file is written: there is no current macro, profiling
                // is off for it, or the log file setting equals "none" as compared by
                // StringUtils.EqualsNoCase.
                if (player.CurrentMacro == null)
                    return String.Empty;
                if (!player.CurrentMacro.Profiling ||
                    StringUtils.EqualsNoCase(player.PerformanceLogFile, "none"))
                    return String.Empty;
                string file = player.PerformanceLogFile;
                // Without a configured name, the file goes into the downloads folder as
                // PLAYBACKCONSOLE_<stamp>.xml; that folder is not created here.
                if (String.IsNullOrEmpty(file))
                    file = Path.Combine(
                        folderDownloads, String.Format("PLAYBACKCONSOLE_{0}.xml", currentDateTime));
                else
                {
                    // A relative setting is resolved against the downloads folder, so
                    // "perf\run.xml" becomes "<downloads>\perf\run.xml".
                    if (!Path.IsPathRooted(file))
                        file = Path.Combine(folderDownloads, file);
                    // A setting that ends in a directory separator has no file name part, so it is
                    // treated as a folder and the default name is added inside it.
                    if (String.IsNullOrEmpty(Path.GetFileName(file)))
                        file = Path.Combine(file, String.Format("PLAYBACKCONSOLE_{0}.xml", currentDateTime));
                    // Creates the target folder so the later XmlWriter.Create in
                    // WritePerformanceLogger can open a file there.
                    if (!Directory.Exists(Path.GetDirectoryName(file)))
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                }
                return file;
            }
        }

        /// <summary>
        /// Gets or sets whether local paths should be hidden in profiling file. 
        /// (it raises ability to create deployment images because file names are just constants).
        /// </summary>
        public static bool HideLocalPaths
        {
            get { return hideLocalPaths; }
            set { hideLocalPaths = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Write performance of executing command.
        /// </summary>
        /// <param name="cmd">Command.</param>
        /// <param name="line">Executed line.</param>
        /// <param name="startTime">Start time of command executing.</param>
        /// <param name="endTime">End time of command executing.</param>
        /// <param name="exception">Exception which occured while executing command.</param>
        /// <param name="exCode">Error code of exception occured while executing command.</param>
        public static void WriteCommandPerformance(Command cmd, int line,
            DateTime startTime, DateTime endTime, Exception exception, int exCode)
        {
            // Nothing is recorded outside playback, or when the current macro does not have
            // profiling enabled.
            if (MacroManager.Instance.Mode != Entities.Enums.PlayRecordMode.Playing ||
                    !MacroManager.Instance.Player.CurrentMacro.Profiling)
                return;

            // A null or closed writer marks the first command of a new profiling run. The start
            // time must be stored before initialization because the header comment prints it.
            // Replacing the buffer drops any data that WritePerformanceLogger has not yet saved.
            if (xmlWriter == null || xmlWriter.WriteState == WriteState.Closed)
            {
                macroStartTime = startTime;
                InitializeXmlMacroPerformance(cmd.Macro.Name);                
            }

            string actionString = cmd.ToString();
            string errorIgnoredString = 
                MacroManager.Instance.Player.IgnoreErrors ? "True" : "False";
            // Comment commands are always marked "true"; all other commands carry the player's
            // IgnoreErrors flag as "True" or "False".
            string isCommentString = cmd is CommentCommand ? "true" : errorIgnoredString;

            /// Check whether the Error code and Error message will be printed for the current command
            bool printErrorMessage = 
                    cmd is UrlCommand || cmd is TagCommand || cmd is SearchCommand ||
                    cmd is ImageClickCommand || cmd is ImageSearchCommand;

            double secondsElapsed = (endTime - startTime).TotalSeconds;

            /// Defaults
            int errorCode = 1;
            // These values are recorded when no exception is given: error code 1 and a fixed
            // description marker.
            string exceptionStr = "#EANF#";

            /// Exception and error code
            if (exception != null)
            {
                exceptionStr = exception.Message;
                // A MacroPlaybackException supplies its own ErrorCode; any other exception uses
                // the exCode passed by the caller.
                MacroPlaybackException macroPlaybackException = exception as MacroPlaybackException;
                errorCode = 
                    (macroPlaybackException != null) ? 
                    macroPlaybackException.ErrorCode : exCode;
            }

            xmlWriter.WriteStartElement("Action");
            xmlWriter.WriteAttributeString("IsComment", isCommentString);

            // This set of command types only decides whether the timeout-usage attribute is
            // written; error code and description below are written for every command.
            if (printErrorMessage)
            {
                double timeout = 0;
                // URL commands are measured against the page timeout, and all other commands in
                // this group against the step timeout.
                if (cmd is UrlCommand)
                    timeout = MacroManager.Instance.Player.TimeoutPage;
                else
                    timeout = MacroManager.Instance.Player.TimeoutStep;

                // A zero or negative timeout skips the attribute, which also avoids dividing by
                // zero.
                if (timeout > 0)
                {
                    var span = endTime - startTime;
                    // Elapsed milliseconds as a share of the timeout, truncated by the int cast:
                    // 1500 ms against a timeout of 3000 gives 50, and a step that overruns gives
                    // more than 100.
                    var percent = (int)((span.TotalMilliseconds / timeout) * 100);
                    xmlWriter.WriteAttributeString("TimeoutPercentUsagePerStep", XmlConvert.ToString(percent));
                }
            }

            xmlWriter.WriteElementString("Description", actionString);
            xmlWriter.WriteElementString("LogicalLine", XmlConvert.ToString(line));
            xmlWriter.WriteElementString("StartTime", XmlConvert.ToString(startTime, "O"));
            xmlWriter.WriteElementString("EndTime", XmlConvert.ToString(endTime, "O"));
            // Seconds with up to twelve decimals, trailing zeros dropped and a dot separator
            // regardless of culture, so 1.25 s is written as "1.25".
            xmlWriter.WriteElementString("Duration", secondsElapsed.ToString("0.############", CultureInfo.InvariantCulture));
            xmlWriter.WriteElementString("ErrorCode", XmlConvert.ToString(errorCode));
            xmlWriter.WriteElementString("ErrorDescription", exceptionStr);
            xmlWriter.WriteEndElement();
        }

        // <summary>
        // Write performace of download operation.
        // </summary>
        // <param name="remoteUri">Uri of remote file.</param>
        // <param name="target">Local file name.</param>
        // <param name="size">Number of downloaded bytes.</param>
        // <param name="startTime">Start time of download opertaion.</param>
        // <param name="endTime">End time of download operation.</param>
        // <param name="success">Was download operation complete successfully or not.</param>
        public static void WriteDownloadPerformance(Uri remoteUri, string target,
            long size, DateTime startTime, DateTime endTime, bool success)
        {
            // Unlike WriteCommandPerformance, this also checks for a missing current macro; it
            // writes to the writer opened by the first profiled command.
            if (MacroManager.Instance.Mode != Entities.Enums.PlayRecordMode.Playing || 
                MacroManager.Instance.Player.CurrentMacro == null ||
                !MacroManager.Instance.Player.CurrentMacro.Profiling)
                return;
            string uriStr = (remoteUri != null) ? 
                remoteUri.ToString() : "File URL was not defined.";

            xmlWriter.WriteStartElement("Download");
            xmlWriter.WriteAttributeString("Address", uriStr);

            double timeout = MacroManager.Instance.Player.TimeoutDownload;

            if (timeout > 0)
            {
                var span = endTime - startTime;
                var percent = (int)((span.TotalMilliseconds / timeout) * 100);
                xmlWriter.WriteAttributeString("TimeoutPercentUsagePerStep", XmlConvert.ToString(percent));
            }

            var duration = endTime - startTime;
            double secondsElapsed = duration.TotalSeconds;
            xmlWriter.WriteElementString("Address", uriStr);
            // With HideLocalPaths set, only the file name is kept, so "C:\dl\a.zip" becomes
            // "a.zip".
            string downloadPathStr = HideLocalPaths ? Path.GetFileName(target) : target;
            xmlWriter.WriteElementString("FileName", downloadPathStr);
            xmlWriter.WriteElementString("FileSize", XmlConvert.ToString(size));
            xmlWriter.WriteElementString("StartTime", XmlConvert.ToString(startTime, "O"));
            xmlWriter.WriteElementString("EndTime", XmlConvert.ToString(endTime, "O"));
            xmlWriter.WriteElementString("Duration", secondsElapsed.ToString("0.############", CultureInfo.InvariantCulture));
            xmlWriter.WriteElementString("DownloadSucceeded", XmlConvert.ToString(success));
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes macro end into performance log.
        /// </summary>
        public static void WriteMacroEnd()
        {
            if (MacroManager.Instance.Mode != Entities.Enums.PlayRecordMode.Playing || 
                MacroManager.Instance.Player.CurrentMacro == null ||
                !MacroManager.Instance.Player.CurrentMacro.Profiling)
                return;

            // The macro duration runs from the start time of the first profiled command to the
            // current UTC time.
            DateTime endTime = DateTime.UtcNow;
            DateTime startTime = macroStartTime;
            double secondsElapsed = (endTime - startTime).TotalSeconds;
            xmlWriter.WriteElementString("StartTime", XmlConvert.ToString(startTime, "O"));
            xmlWriter.WriteElementString("EndTime", XmlConvert.ToString(endTime, "O"));
            xmlWriter.WriteElementString("Duration", secondsElapsed.ToString("0.############", CultureInfo.InvariantCulture));

            xmlWriter.WriteStartElement("FinalStatus");
            xmlWriter.WriteElementString("ErrorCode", XmlConvert.ToString(MacroManager.Instance.Player.ErrorCode));
            xmlWriter.WriteElementString("ErrorDescription", MacroManager.Instance.Player.ErrorText);
            xmlWriter.WriteEndElement();
            // This second end closes the outer Action opened in InitializeXmlMacroPerformance.
            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            // Closing leaves the buffer readable through MacroPerformance and makes the next
            // profiled command start a new buffer.
            xmlWriter.Close();
        }

        /// <summary>
        /// Save performance xml data to file.
        /// </summary>
        public static void WritePerformanceLogger()
        {
            // PerformanceFile is read outside the try, so an exception from it, such as a failed
            // folder creation, reaches the caller instead of being logged.
            string fileName = PerformanceFile;
            try
            {
                if (String.IsNullOrEmpty(fileName) ||
                    MacroManager.Instance.Mode != Entities.Enums.PlayRecordMode.Playing)
                    return;

                // A new file gets a stylesheet processing instruction and an empty Actions root,
                // so each run's fragment can be appended under it.
                if (!File.Exists(fileName))
                {
                    var writerSetings = new XmlWriterSettings();
                    writerSetings.Indent = true;
                    writerSetings.Encoding = Encoding.UTF8;
                    var tmpXmlWriter = XmlWriter.Create(fileName, writerSetings);
                    tmpXmlWriter.WriteStartDocument();
                    tmpXmlWriter.WriteProcessingInstruction(
                        "xml-stylesheet", @"type=""text/xsl"" href=""./PlaybackConsoleResults.xsl""");
                    tmpXmlWriter.WriteStartElement("Actions");
                    tmpXmlWriter.WriteEndDocument();
                    tmpXmlWriter.Close();
                }
                var doc = new XmlDocument();
                // With no resolver set, loading does not fetch external resources referenced by
                // the file.
                doc.XmlResolver = null;
                doc.Load(fileName);
                XmlDocumentFragment tmpDoc = doc.CreateDocumentFragment();
                // The fragment text is parsed here, so it must be well-formed; an unclosed outer
                // Action makes this throw, and the failure is only logged. Each save appends the
                // run after the runs already in the file.
                tmpDoc.InnerXml = PerformanceLogger.MacroPerformance;
                doc.DocumentElement.AppendChild(tmpDoc);
                doc.Save(fileName);
            }
            catch (Exception ex)
            {
                Logger.WriteLog(
                    "Unable to create or write into file \"{0}\" data: {1}.",
                    fileName, ex.Message);
            }
        }

        /// <summary>
        /// Initializes xml performance data.
        /// </summary>
        /// <param name="macroName">Macro name to save into xml.</param>
        private static void InitializeXmlMacroPerformance(string macroName)
        {
            xmlMacroPerformance = new StringBuilder();
            var xmlWriterSetings = new XmlWriterSettings();
            xmlWriterSetings.Indent = true;
            xmlWriterSetings.Encoding = Encoding.UTF8;
            // Fragment conformance lets the buffer hold a leading comment followed by elements,
            // with no document root.
            xmlWriterSetings.ConformanceLevel = ConformanceLevel.Fragment;
            xmlWriterSetings.CloseOutput = false;
            xmlWriter = XmlWriter.Create(xmlMacroPerformance, xmlWriterSetings);
            // The header comment uses macroStartTime, which the caller sets just before this call.
            xmlWriter.WriteComment(String.Format(
                "DEP_REL={0}, StartedAt={1}Z, the following data is expected to vary on different execution of this macro",
                VersionHelper.CoreVersion, macroStartTime.ToString("yyyy-MM-ddTHH:mm:ss.sss", CultureInfo.InvariantCulture)));
            // This element stays open: command elements nest inside it until WriteMacroEnd closes
            // it.
            xmlWriter.WriteStartElement("Action");
            xmlWriter.WriteElementString("Description", macroName);
        }

        #endregion
    }
}

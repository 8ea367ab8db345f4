namespace valdaNia.Core.Helpers
{
    using System;
    using System.Diagnostics;
    using System.Text;
    using System.IO;
    using System.Text.RegularExpressions;

    using valdaNia.Core.Properties;
    using valdaNia.Core.Exceptions;
    using valdaNia.Core.Logic;

    /// <summary>
    /// Class which logs string messages.
    /// </summary>
    public static class Logger
    {
        #region Fields

        /// <summary>
        /// Path to file where log should be stored.
        /// </summary>
        private static string instanceLogFileName;

        /// <summary>
        /// Static log file name.
        /// </summary>
        private static string logFileName;

        #endregion

        #region Properties

        /// <summary>
        /// Gets whether events should be taken in the logs.
        /// </summary>
        public static bool UseLogFile 
        {
            // Read on every call, so a change to the LogEvents setting applies to the next
            // WriteLog.
            get { return Settings.Default.LogEvents; } 
        }

        /// <summary>
        /// Gets or sets instance log file name.
        /// Path is provided by instance to allow different instances save logs into different files. 
        /// (In case valdaNia is launched in multiply child processes (browsers), each of which uses the same settings).
        /// </summary>
        public static string InstanceLogFileName
        {
            get
            {
                // Lazily defaults to log.txt in the logs folder. An empty string counts as unset
                // and is replaced the same way.
                if (String.IsNullOrEmpty(instanceLogFileName))
                    instanceLogFileName = Path.Combine(
                        MacroManager.Instance.Directories.FolderLogs, "log.txt");
                return Logger.instanceLogFileName;
            }
            set
            {
                try
                {
                    // Relative names are resolved against the logs folder. Combine or IsPathRooted
                    // throws on invalid characters, which is reported as BadParameterException.
                    if (!Path.IsPathRooted(value))
                        value =
                            Path.Combine(MacroManager.Instance.Directories.FolderLogs, value);
                    instanceLogFileName = value;
                }
                catch (Exception)
                {
                    // The format string has no placeholder, so the escaped value is not included
                    // in the message.
                    throw new BadParameterException(
                        String.Format(
                            "{{!ERRORIGNORE LOGLOGGING}}",
                            Regex.Escape(value)));
                }
            }
        }

        /// <summary>
        /// Gets or sets instance or static log file name.
        /// E.g. path is provided by instance to allow different instances save logs into different files.
        /// (In case valdaNia is launched in multiply child processes (browsers), each of which uses the same settings).
        /// </summary>
        public static string LogFileName 
        {
            get 
            {
                // Falls back to the instance file name. Once copied here, later changes to
                // InstanceLogFileName no longer affect this property.
                if (String.IsNullOrEmpty(logFileName))
                    logFileName = InstanceLogFileName;
                return Logger.logFileName; 
            }
            set
            {
                try
                {
                    // Resolved against the logs folder with the same rules as InstanceLogFileName.
                    if (!Path.IsPathRooted(value))
                        value =
                            Path.Combine(MacroManager.Instance.Directories.FolderLogs, value);
                    logFileName = value;
                }
                catch (Exception)
                {
                    throw new BadParameterException(
                        String.Format(
                            "{{!ERRORIGNORE LOGLOGGING}}",
                            Regex.Escape(value)));
                }
            }
        }

        #endregion

        /// <summary>
        /// Write message in log.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="arg">Aruments.</param>
        [Conditional("DEBUG")]
        public static void WriteDebug(string message, params object[] arg)
        {
            // Debug messages are formatted but never written to the file.
            WriteLogMessage(message, false, arg);       
        }

        /// <summary>
        /// Write message in log.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="arg">Aruments.</param>
        [Conditional("TRACE")]
        public static void WriteLog(string message, params object[] arg)
        {
            // Written to the file only when the LogEvents setting is on. Calls are compiled out
            // unless TRACE is defined.
            WriteLogMessage(message, UseLogFile, arg);
        }

        /// <summary>
        /// Write message in log.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="writeIntoFile">Is write message into file.</param>
        /// <param name="arg">Aruments.</param>
        [Conditional("DEBUG")]
        [Conditional("TRACE")]
        private static void WriteLogMessage(
            string message, bool writeIntoFile, object[] arg)
        {
            // Formatting is skipped when no arguments are given, so a message containing literal
            // braces is safe without arguments. With arguments it must be a valid format string.
            if (arg.Length > 0)
                message = String.Format(message, arg);

            // Example: "[05.03.2024 14:07:09] 1234 - text", that is the local time, the process
            // id, then the message.
            string logVal = (String.Format(
                "[{0:dd.MM.yyyy HH:mm:ss}] {1} - {2}",
                DateTime.Now,
                Process.GetCurrentProcess().Id,
                message));

            if (writeIntoFile)
            {
                try
                {
                    // Opens in append mode per message, so several processes can share one file
                    // between writes. Any I/O failure is swallowed, so logging never throws.
                    using (StreamWriter logFileWriter = 
                        new StreamWriter(Logger.LogFileName, true, Encoding.UTF8))
                    {
                        logFileWriter.WriteLine(logVal);
                        logFileWriter.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

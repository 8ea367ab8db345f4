/*
 * Appends timestamped lines to a UTF-8 log file whose path defaults to the macro manager's logs
 * folder. WriteLog and WriteDebug both build the line in WriteMessage, which formats the message
 * and prefixes the local time and the current process id. WriteMessage writes only when its enable
 * flag is true, and WriteLog passes the LogEvents setting as that flag.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Text ;
using System.Text.RegularExpressions ;
using System.Diagnostics ;

using valdaNia.Engine.Entities.Macro;
using valdaNia.Engine;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Logic ;

namespace valdaNia.Engine.Helpers
{
    public static class Logger
    {
        // Default FileName for log
        public static class Constants
        {
            public const string DefaultLogFileName = "valdaNia.log";
            public const string MsgInvalidFolderLogs = "The specified log filename is not valid:\n{0}";
        }
        private static string _LogFileName;

        /// <summary>
        /// Gets the current enable state of log
        /// </summary>
        public static bool UseLogFile
        {
            get
            {
                return Properties.Settings.Default.LogEvents ;
            }
        }
        /// <summary>
        /// Gets or sets full path to logfile. (the 'Logs' folder uses by default). 
        /// Parameter Value changes before assign.
        /// Required
        /// </summary>
        public static string LogFileName
        {
            get
            {
                // Resolved on first read, or after an empty value was assigned, as FolderLogs
                // combined with "valdaNia.log".
                if(String.IsNullOrEmpty(_LogFileName))
                {
                    _LogFileName = Path.Combine(MacroManager.Instance.Directories.FolderLogs, Logger.Constants.DefaultLogFileName);
                }
                return _LogFileName;
            }
            set
            {
                try
                {
                    // A relative value such as "run.log" is placed under FolderLogs; a rooted path
                    // is stored unchanged.
                    if (!Path.IsPathRooted(value))
                    {
                        value = Path.Combine(MacroManager.Instance.Directories.FolderLogs, value);
                    }
                    _LogFileName = value;
                }
                catch (Exception)
                {
                    // Any failure while building the path is reported as a BadParameterException
                    // carrying the offending value.
                    throw new BadParameterException(string.Format(Constants.MsgInvalidFolderLogs, Regex.Escape(value)));
                }
            }
        }

        /// <summary>
        /// Adds message to log-file
        /// </summary>
        /// <param name="message">Message to add</param>
        public static void WriteDebug(string message, params Object[] arg)
        {
            WriteMessage(message, false, arg);
        }
        /// <summary>
        /// Adds message to log-file
        /// </summary>
        /// <param name="message">Message to add</param>
        public static void WriteLog(string message, params Object[] arg)
        {
            WriteMessage(message, UseLogFile, arg);
        }

        private static void WriteMessage(string message, bool isEnabled, params Object[] arg)
        {
            // String.Format runs only when arguments are given, so a message with braces but no
            // arguments is written as is; "Saved {0}" with 3 gives "Saved 3".
            if (arg.Length > 0) message = String.Format(message, arg);
            string text = String.Format("{0} [{1}]: {2}", DateTime.Now, System.Diagnostics.Process.GetCurrentProcess().Id, message);
            if (isEnabled)
            {
                try
                {
                    // Opens the file in append mode, creating it if needed; errors from opening or
                    // writing it are swallowed rather than passed to the caller.
                    using (StreamWriter stream = new StreamWriter(LogFileName, true, Encoding.UTF8))
                    {
                        stream.WriteLine(text);
                        stream.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

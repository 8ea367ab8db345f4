using System;
using System.IO;
using System.Text.RegularExpressions;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Deletes a file, with relative paths resolved against the downloads folder.
    /// </summary>
    public class FileDeleteCommand : Command
    {
        #region Members
        private string fileName;//For PARAMETER1
        #endregion
        #region inner types
        public static class Constants
        {
            public const string CommandName = "FILEDELETE";
            public const string MsgBadFileName = "{0} is not a valid path. {1}";
            public const string MsgAccessDenied = "Access to file {0} was denied by the system. {1}";
            public const string MsgFileNotFound = "Cannot find file {0}.\nPlease make sure to specify full path, or a path relative to valdaNia Downloads directory";
        }
        #endregion

        #region Ctor's
        public FileDeleteCommand()
        {
        }

        public FileDeleteCommand(string arguments)
            : base(arguments)
        {
        }
        #endregion

        #region public members

        public override string Name { get { return Constants.CommandName; } }
        protected override Regex Regex { get { return new Regex(@"^(?:FILE=(.*))$", RegexOptions.IgnoreCase | RegexOptions.Compiled); } }

        public string FileName
        {
            get
            {
                // Path.Combine returns the second path unchanged when it is absolute, so a full
                // path is used as written.
                return fileName ?? (fileName =
                    Path.Combine(MacroManager.Instance.Directories.FolderDownloads, MacroManager.Instance.Player.Variables.ExpandVariables(StringUtils.RestoreReservedCharacters(Parameters[1].Value, false))));
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// executes this FILEDELETE command
        /// </summary>
        protected override void DoPlay()
        {
            string file = FileName;
            // A missing file raises FileNotFoundException, which Play reports with code -1230
            // unless errors are ignored.
            if (!File.Exists(file))
            {
                throw new FileNotFoundException(string.Format(Constants.MsgFileNotFound, file), FileName);
            }
            else
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    // Path-format errors become bad parameters and stop playback even when errors
                    // are ignored.
                    if (ex is System.IO.PathTooLongException || ex is System.NotSupportedException || ex is ArgumentException)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgBadFileName, file, ex.Message));
                    }
                    else if (ex is System.IO.IOException || ex is System.Security.SecurityException || ex is System.UnauthorizedAccessException)
                    {
                        throw new MacroPlaybackException(this, string.Format(Constants.MsgAccessDenied, file, ex.Message), MacroErrorCodes.FileAccessDenied);
                    }
                }
            }
        }
        #endregion
    }
}

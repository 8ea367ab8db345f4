/*
 * Implements the SET macro command, which assigns either a built-in setting, named with a leading
 * '!', or a user variable on the shared macro player. The regex splits the line into a name and a
 * value. VarName upper-cases the name, and VarValue expands variables in the value; both are
 * cached after the first non-empty read. DoPlay switches on the name, turns the value into a
 * number or flag through VarIntValue or GetBooleanValue where needed, and writes the result onto
 * MacroManager.Instance.Player, its directories, the logger or the clipboard. Invalid values and
 * unknown '!' names raise BadParameterException before that case writes anything.
 */
using System;
using System.Windows;
using valdaNia.Engine.Entities.Enums;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Helpers;
using valdaNia.Engine.Internal;
using valdaNia.Utils.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
    public class SetCommand : Command
    {
        /// <summary>
        /// Message templates. Those with {0} are completed with string.Format using the upper-cased
        /// VarName, and MsgDeprecated is passed to Logger.WriteLog together with the old variable
        /// name.
        /// </summary>
        public static class Constants
        {
            public const string CommandName = "SET";

            public const string MsgInvalidReplaySpeedParam = "!REPLAYSPEED can be SLOW|MEDIUM|FAST";
            public const string MsgInvalidEncryptionMode = "!ENCRYPTION can be NO|TMPKEY|STOREDKEY";
            public const string MsgInvalidScreenshotMethod = "Allowed values for !X_V7_SCREENSHOT_METHOD are DEFAULT|GDI|JAVA";
            public const string MsgNotExistingSystemVariable = "System variable {0} does not exist";
            public const string MsgInvalidYesNoParam = "{0} can be YES|NO";
            public const string MsgInvalidPositiveIntParam = "{0} must be positive integer";
            public const string MsgInvalidLoopParam = "!LOOP must be less or equal to maximum loop counter." +
													  "Try using \"Play loop\" instead of Play";
            public const string MsgDeprecated = "The variable {0} is deprecated and is going to be removed in later versions. " +
                "Please refer to http://wiki.example/Command_Reference";
			public const string MsgUaNotSupportedInTrial = "!USERAGENT is only available in the full version";
		}

        /// <summary>
        /// Caches for VarName and VarValue. An empty string counts as not yet read, so an empty
        /// result is computed again on every access.
        /// </summary>
        private string varName;
        private string varValue;

        public SetCommand()
        {
        }

        public SetCommand(string arguments)
            : base(arguments)
        {
        }

        // ==============================================================================
        public override string Name
        {
            get { return SetCommand.Constants.CommandName; }
        }

        // ==============================================================================
        protected override System.Text.RegularExpressions.Regex Regex
        {
            get
            {
                // Group 1 is the name, with an optional leading '!' and no whitespace; group 2 is
                // the rest of the line, spaces included. For "SET !TIMEOUT 60", name is
                // "!TIMEOUT" and value is "60".
                return new System.Text.RegularExpressions.Regex(
                    Constants.CommandName + @"\s+(!?\S+)\s+(.+)",
                    System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
        }

        // ==============================================================================
        public string VarName
        {
            get
            {
                if (string.IsNullOrEmpty(varName))
                {
                    // A null parameter becomes empty. Upper-casing here lets DoPlay match
                    // "!timeout" against "!TIMEOUT", and user variables are stored under the
                    // upper-cased name, so "SET myVar 1" writes "MYVAR".
                    varName = Parameters["VarName"].Value ?? string.Empty;
                    varName = varName.ToUpperInvariant();
                }
                
                return varName;
            }
        }

        // ==============================================================================
        public string VarValue
        {
            get
            {
                if (string.IsNullOrEmpty(varValue))
                {
                    varValue = Parameters["VarValue"].Value ?? string.Empty;
                	// Variables are expanded before reserved characters are restored, so text
                	// produced by the expansion also passes through the restore step.
                	// StopwatchCommand applies these two steps in the opposite order.
                	varValue = MacroManager.Instance.Player.Variables.ExpandVariables(varValue);
					varValue = StringUtils.RestoreReservedCharacters(varValue, false);
                }

            	return varValue;
            }
        }

        // ==============================================================================
        public int VarIntValue
        {
            // Parses VarValue again on each access, with no caching. "60" gives 60, while "abc" or
            // an empty value throws BadParameterException naming the variable. Negative numbers
            // parse, so cases that need a range check make it themselves.
            get
            {
                int varint;
                if (int.TryParse(VarValue, out varint))
                {
                    return varint;
                }

                throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, VarName));
            }
        }

        // ==============================================================================
        protected override void DoPlay()
        {
            MacroPlayer player = MacroManager.Instance.Player;

            // VarName is already upper case, so macro authors may write the name in any case.
            switch (VarName.ToUpperInvariant())
            {
                // !TIMEOUT and !TIMEOUT_STEP both set TimeoutStep, converting seconds to
                // milliseconds, so 60 becomes 60000.
                case "!TIMEOUT":
                    player.TimeoutStep = VarIntValue * 1000;
                    break;
                // Zero is accepted here and for !TIMEOUT_PAGE, while !TIMEOUT_MACRO below requires
                // at least 1.
                case "!TIMEOUT_STEP":
                    if (VarIntValue < 0)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, VarName));
                    }

                    player.TimeoutStep = VarIntValue * 1000;
                    break;
                case "!TIMEOUT_PAGE":
                    if (VarIntValue < 0)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, VarName));
                    }

                    player.TimeoutPage = VarIntValue * 1000;
                    break;
                case "!TIMEOUT_MACRO":
                    if (VarIntValue <= 0)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, VarName));
                    }

                    player.TimeoutMacro = VarIntValue * 1000;
                    break;
                case "!REPLAYSPEED":
                    // The value match ignores case, so "fast" selects PlaybackSpeed.Fast. Any
                    // other word throws and leaves the speed unchanged.
                    switch (VarValue.ToUpperInvariant())
                    {
                        case "SLOW":
                            player.PlaybackSpeed = PlaybackSpeed.Slow;
                            break;
                        case "MEDIUM":
                            player.PlaybackSpeed = PlaybackSpeed.Medium;
                            break;
                        case "FAST":
                            player.PlaybackSpeed = PlaybackSpeed.Fast;
                            break;
                        default:
                            throw new BadParameterException(Constants.MsgInvalidReplaySpeedParam);
                    }

                    break;
                case "!ERRORIGNORE":
                    player.IgnoreErrors = GetBooleanValue();
                    break;
                case "!EXTRACT":
                    // The literal NULL, in any case, empties ExtractedValues instead of being
                    // stored as text. Any other value goes to ExtractedText.
                    if (VarValue.ToUpperInvariant() == "NULL")
                    {
                        player.ExtractedValues.Clear();
                    }
                    else
                    {
                        player.ExtractedText = VarValue;
                    }

                    break;
                case "!EXTRACT_TEST_POPUP":
                    player.ExtractTestPopup = GetBooleanValue();
                    break;
                case "!EXTRACT_TEST_DIALOG":
                    player.ExtractDialog = GetBooleanValue();
                    break;
                case "!ENDOFPAGE":
                    player.EndOfPage = VarIntValue;
                    break;
                // The value must be at least 1 and, when RepeatCount is positive, no larger than
                // it. With RepeatCount 5, "SET !LOOP 6" throws and 5 passes, while a RepeatCount
                // of 0 skips that upper bound.
                case "!LOOP":
                    if (VarIntValue <= 0)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, VarName));
                    }

                    if (player.RepeatCount > 0 && VarIntValue > player.RepeatCount)
                    {
                        throw new BadParameterException(Constants.MsgInvalidLoopParam);
                    }

                    // LoopCounter is replaced only while it equals 1. When the counter already
                    // differs from 1, the value is still validated but nothing changes.
                    if (player.LoopCounter == 1)
                    {
                        player.LoopCounter = VarIntValue;
                    }

                    break;
                case "!ENCRYPTION":
                    switch (VarValue.ToUpperInvariant())
                    {
                        case "NO":
                            player.EncryptionPasswordMode = EncryptionPasswordMode.No;
                            break;
                        case "TMPKEY":
                            player.EncryptionPasswordMode = EncryptionPasswordMode.Tmpkey;
                            break;
                        case "STOREDKEY":
                            player.EncryptionPasswordMode = EncryptionPasswordMode.Storedkey;
                            break;
                        default:
                            throw new BadParameterException(Constants.MsgInvalidEncryptionMode);
                    }

                    break;
                case "!DATASOURCE":
                    player.CsvDataProvider.FileName = VarValue;
                    break;
                // These three names all set the same data source folder.
                case "!DATASOURCE_DIR":
                case "!DSDIR":
                case "!FOLDER_DATASOURCE":
                    MacroManager.Instance.Directories.FolderDataSources = VarValue;
                    break;
                case "!FOLDER_STOPWATCH":
                    MacroManager.Instance.Directories.FolderStopwatch = VarValue;
                    break;
                // Both names set StopwatchFile, just as !ERRORLOGFILE and !LOG below both set
                // Logger.LogFileName.
                case "!STOPWATCHTIME":
                case "!STOPWATCH_TIME_FROM_ID":
                    player.StopwatchFile = VarValue;
                    break;
                case "!ERRORLOGFILE":
                case "!LOG":
                    Logger.LogFileName = VarValue;
                    break;
                case "!SINGLESTEP":
                    player.SingleStep = GetBooleanValue();
                    break;
                case "!SINGLESTEP_HEADER":
                    // The flag is inverted: YES sets OmitHeader to false and NO sets it to true.
                    StopwatchLogger.OmitHeader = !GetBooleanValue();
                    break;
                case "!DATASOURCE_LINE":
                    // The index gets one less than the value, so 1 stores 0 and 0 stores -1.
                    player.CsvDataProvider.CurrentRecordIndex = VarIntValue - 1;
                    break;
                case "!FOLDER_DOWNLOAD":
                    // Deprecated names only log the deprecation message and change no setting. The
                    // same holds for !USE_DEBUG_WINDOW below.
                    Logger.WriteLog(Constants.MsgDeprecated, "!FOLDER_DOWNLOAD");
                    break;
                case "!LINEJUMP":
                    player.LineNumberDelta = VarIntValue;
                    break;
                case "!X_V7_SCREENSHOT_METHOD":
                    switch (VarValue.ToUpperInvariant())
                    {
                        case "DEFAULT":
                            player.ScreenshotMethod = ScreenshotMethod.Default;
                            break;
                        case "GDI":
                            player.ScreenshotMethod = ScreenshotMethod.Gdi;
                            break;
                        case "JAVA":
                            player.ScreenshotMethod = ScreenshotMethod.Java;
                            break;
                        default:
                            throw new BadParameterException(Constants.MsgInvalidScreenshotMethod);
                    }

                    // UseDxCapture follows the method just chosen. It is true only for GDI and
                    // false for DEFAULT and JAVA.
                    player.UseDxCapture = player.ScreenshotMethod == valdaNia.Engine.Entities.Enums.ScreenshotMethod.Gdi;
                    break;
                case "!USE_DEBUG_WINDOW":
                    Logger.WriteLog(Constants.MsgDeprecated, "!USE_DEBUG_WINDOW");
                    break;
                case "!ENABLE_J":
                    player.ConnectJ(GetBooleanValue());
                    break;
                case "!CLIPBOARD":
                    // This uses the WPF clipboard from System.Windows, which must be called on an
                    // STA thread.
                    Clipboard.SetText(VarValue);
                    break;
                case "!USERAGENT":
                    // A trial licence rejects the command with CommandNotSupportedException before
                    // UserAgent is touched.
                    if (MacroManager.Instance.Licensor.IsTrial)
                    {
                    	throw new CommandNotSupportedException(this, Constants.MsgUaNotSupportedInTrial);
                    }

					player.UserAgent = VarValue;
                    break;
                case "!SCREENSHOT_CLIP_X":
                    // MAX takes the matching edge of ScreenshotHelper.GetVisbleRectangle().
                    // Otherwise the value must be a non-negative integer, and text other than MAX
                    // that is not numeric already throws inside VarIntValue. All four clip cases
                    // follow this pattern.
                    if (VarValue.ToUpperInvariant() == "MAX")
                    {
                        player.TopLeft.X = ScreenshotHelper.GetVisbleRectangle().Left;
                    }
                    else if (VarIntValue >= 0)
                    {
                        player.TopLeft.X = VarIntValue;
                    }
                    else
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, VarName));
                    }

                    break;
                case "!SCREENSHOT_CLIP_Y":
                    if (VarValue.ToUpperInvariant() == "MAX")
                    {
                        player.TopLeft.Y = ScreenshotHelper.GetVisbleRectangle().Top;
                    }
                    else if (VarIntValue >= 0)
                    {
                        player.TopLeft.Y = VarIntValue;
                    }
                    else
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, VarName));
                    }

                    break;
                // W and H are written to BottomRight.X and BottomRight.Y, and MAX gives the
                // rectangle's Right and Bottom edges. So these are stored as corner coordinates,
                // not as a width or height added to TopLeft.
                case "!SCREENSHOT_CLIP_W":
                    if (VarValue.ToUpperInvariant() == "MAX")
                    {
                        player.BottomRight.X = ScreenshotHelper.GetVisbleRectangle().Right;
                    }
                    else if (VarIntValue >= 0)
                    {
                        player.BottomRight.X = VarIntValue;
                    }
                    else
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, VarName));
                    }

                    break;
                case "!SCREENSHOT_CLIP_H":
                    if (VarValue.ToUpperInvariant() == "MAX")
                    {
                        player.BottomRight.Y = ScreenshotHelper.GetVisbleRectangle().Bottom;
                    }
                    else if (VarIntValue >= 0)
                    {
                        player.BottomRight.Y = VarIntValue;
                    }
                    else
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, VarName));
                    }

                    break;
                case "!MARK_OBJECT":
                    player.MarkObject = GetBooleanValue();
                    break;
                case "!VAR0":
                    // !VAR0 to !VAR2 write slots 0 to 2 of Variables.Vars directly instead of
                    // going through the named indexer.
                    player.Variables.Vars[0] = VarValue;
                    break;
                case "!VAR1":
                    player.Variables.Vars[1] = VarValue;
                    break;
                case "!VAR2":
                    player.Variables.Vars[2] = VarValue;
                    break;
                default:
                    // Any other name that begins with '!' is an unknown system variable and
                    // throws, as does an empty name. A name without '!' becomes a user variable,
                    // so "SET total 5" stores "5" under "TOTAL".
                    if (string.IsNullOrEmpty(VarName) || VarName[0] == '!')
                    {
                        throw new BadParameterException(string.Format(Constants.MsgNotExistingSystemVariable, VarName));
                    }

                    player.Variables[VarName] = VarValue;
                    break;
            }
        }

        /// <summary>
        /// Accepts YES or NO in any case, so "yes" gives true. Anything else, including "true" or
        /// "1", throws BadParameterException naming the variable.
        /// </summary>
        private bool GetBooleanValue()
        {
            switch (VarValue.ToUpperInvariant())
            {
                case "YES":
                    return true;
                case "NO":
                    return false;
                default:
                    throw new BadParameterException(string.Format(Constants.MsgInvalidYesNoParam, VarName.ToUpperInvariant()));
            }
        }
    }
}

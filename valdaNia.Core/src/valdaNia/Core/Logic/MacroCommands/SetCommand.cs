/*
 * Runs the SET macro command, which parses "SET <name> <value>", applies the value to a player
 * setting, a helper setting or a variable, and rejects bad values with BadParameterException. A
 * case-insensitive regex shared by all instances splits the text into a name and a value. VarName
 * uppercases the name, and VarValue expands variables in the value; each caches its result once it
 * is non-empty. DoPlay switches on the uppercase name, and several alias names share one branch.
 * Names that match no case are stored either as numbered !VARn slots or as user-defined variables.
 */
namespace valdaNia.Core.Logic.MacroCommands
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using Exceptions;
    using Entities.Enums;
    using Helpers;

    using WinApi.Declarations;

    /// <summary>
    /// Represents SET macro command
    /// </summary>
    public class SetCommand : Command
    {
        public SetCommand()
        {
        }

        /// <summary>
        /// The argument text goes to Command, and VarName and VarValue later read their groups from
        /// RegexMatch.
        /// </summary>
        public SetCommand(string arguments)
            : base(arguments)
        {
        }

        /// <summary>
        /// Static, so every SetCommand uses the one instance that the Regex getter builds on first
        /// access.
        /// </summary>
        private static Regex fieldCommandRegex;
        /// <summary>
        /// Holds the uppercase variable name after the first read. An empty string means the name
        /// has not been read yet.
        /// </summary>
        private string varName;
        /// <summary>
        /// Holds the expanded value after the first read. Caching depends on the value being
        /// non-empty, so an empty expansion is read and expanded again on every access.
        /// </summary>
        private string varValue;

        /// <summary>
        /// Holds the error and log texts. The {0} placeholders take the variable name, or the !VARn
        /// limit in MsgLimitedVariables.
        /// </summary>
        protected static class Constants
        {
            public const string CommandName = "SET";

            public const string MsgInvalidReplaySpeedParam = "!REPLAYSPEED can be SLOW|MEDIUM|FAST";
            public const string MsgInvalidEncryptionMode = "!ENCRYPTION can be NO|TMPKEY|STOREDKEY";
            public const string MsgInvalidScreenshotMethod = "Allowed values for !X_V7_SCREENSHOT_METHOD are DEFAULT|GDI|JAVA";
            public const string MsgInvalidWindowBehavior = "Allowed values for !X_PERM_NEW_WINDOW_BEHAVIOR  are TABS|TABS_CONNECTED|TABS_DISCONNECTED|POPUPS";
            public const string MsgNotExistingSystemVariable = "System variable {0} does not exist";
            public const string MsgReadOnlySystemVariable = "{0} system variable is a read only variable.";
            public const string MsgNotAllowedVariable = "Variable {0} not allowed.";
            public const string MsgInvalidYesNoParam = "{0} can be YES|NO";
            public const string MsgInvalidPositiveIntParam = "{0} must be positive integer";
            public const string MsgInvalidPositiveParam = "{0} must be positive or zero";
            public const string MsgInvalidLoopParam = "!LOOP must be less or equal to maximum loop counter.Try using \"Play loop\" instead of Play";
            public const string MsgDeprecated = "The variable {0} is deprecated and is going to be removed in later versions. Please refer to http://docs.example/Command_Reference";
            public const string MsgResetLogger = "Log messages will be written in {0}";
            /// <summary>
            /// The {0} placeholder receives player.Variables.InternalVarsCount from the !VARn
            /// branch of DoPlay.
            /// </summary>
            public const string MsgLimitedVariables = "This valdaNia Edition is limited to {0} !VARn variables and {0} columns data sources. Besides that, no user-defined variables are available in this edition. Please upgrade to any of our business editions to use these powerful features.";
        }

        /// <summary>
        /// Syntax: SET &lt;variable&gt; &lt;value&gt;
        /// </summary>
        public override string Name => Constants.CommandName;

        /// <summary>
        /// Value determines the parameters of the command defined by the regular expression. 
        /// </summary>
        protected override Regex Regex
        {
            get
            {
                if (fieldCommandRegex == null)
                {
                    // Group 1 is the command word, group 2 is an optional '!' followed by word
                    // characters, and group 3 is the rest with trailing blanks trimmed. For
                    // example, "  set !timeout 30  " gives group 2 "!timeout" and group 3 "30".
                    fieldCommandRegex = new Regex(@"^\s*(" + this.Name + @")\s+(!?\w+)\s+(.+?)\s*$",
                                                  RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                }

                return fieldCommandRegex;
            }
        }

        public string VarName
        {
            get
            {
                if (string.IsNullOrEmpty(this.varName))
                {
                    // The name is uppercased with invariant rules, so the exact-case switch in
                    // DoPlay matches whatever case the macro used. For example, "!loop" becomes
                    // "!LOOP".
                    this.varName = this.RegexMatch.Groups[2].Value ?? string.Empty;
                    this.varName = this.varName.ToUpperInvariant();
                }

                return this.varName;
            }
        }

        public string VarValue
        {
            get
            {
                if (string.IsNullOrEmpty(this.varValue))
                {
                    // Expansion happens on the first read and the result is cached. A variable
                    // that changes afterwards is not seen again by this command instance.
                    this.varValue = this.RegexMatch.Groups[3].Value ?? string.Empty;
                    this.varValue = MacroManager.Instance.Player.Variables.ExpandVariables(this.varValue, false);
                    this.varValue = StringUtils.RestoreReservedCharacters(this.varValue, false);
                }

                return this.varValue;
            }
        }

        public int VarIntValue
        {
            get
            {
                int varIntValue;
                // TryParse accepts negative numbers, so each caller checks its own range. Text
                // such as "abc" or "1.5" fails here and throws the positive-integer message.
                if (int.TryParse(this.VarValue, out varIntValue))
                {
                    return varIntValue;
                }

                throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, this.VarName));
            }
        }

        /// <summary>
        /// Each case reads VarValue, VarIntValue or GetYesNoValue only as it needs them, so a parse
        /// error appears only for settings that expect that kind of value.
        /// </summary>
        protected override void DoPlay()
        {
            var player = MacroManager.Instance.Player;

            // Timeout Settings
            string tmpName;
            // VarName is already uppercase, so each case label must be written in uppercase to
            // match.
            switch (tmpName = this.VarName.ToUpperInvariant())
            {
                case "!TIMEOUT":
                case "!TIMEOUT_PAGE":
                    if (this.VarIntValue < 0)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, this.VarName));
                    }

                    // Seconds become milliseconds, so 30 gives 30000. Zero is allowed for the page
                    // and step timeouts.
                    player.TimeoutPage = this.VarIntValue * 1000;
                    break;

                case "!TIMEOUT_STEP":
                case "!TIMEOUT_TAG":
                    if (this.VarIntValue < 0)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, this.VarName));
                    }
                    player.TimeoutStep = this.VarIntValue * 1000;
                    break;

                case "!TIMEOUT_MACRO":
                    // Unlike the page and step timeouts, the macro and download timeouts reject
                    // zero.
                    if (this.VarIntValue <= 0)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, this.VarName));
                    }
                    player.TimeoutMacro = this.VarIntValue * 1000;
                    break;
                
                case "!TIMEOUT_DOWNLOAD":
                    if (this.VarIntValue <= 0)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, this.VarName));
                    }
                    player.TimeoutDownload = this.VarIntValue * 1000;
                    break;

                case "!FOLDER_PAGES":
                    MacroManager.Instance.WaitHelper.IsWaitingPageComplete = this.GetYesNoValue();
                    break;

                case "!ERRORIGNORE":
                    // The chained assignment gives IgnoreErrors and IgnoreLoadErrors the same
                    // YES/NO result.
                    player.IgnoreErrors = player.IgnoreLoadErrors = this.GetYesNoValue();
                    break;

                case "!FOLDER_ALLPAGES":
                    MacroManager.Instance.WaitHelper.FailOnAllNavigateErrors = this.GetYesNoValue();
                    break;

                case "!EXTRACT":
                    // Both branches clear ExtractedValues. Only a value other than "NULL" is also
                    // stored as ExtractedText.
                    if (this.VarValue.ToUpperInvariant() == "NULL")
                    {
                        player.ExtractedValues.Clear();
                    }
                    else
                    {
                        player.ExtractedValues.Clear();
                        player.ExtractedText = this.VarValue;
                    }
                    break;

                case "!EXTRACT_TEST_POPUP":
                    player.ExtractTestPopup = this.GetYesNoValue();
                    break;

                case "!EXTRACT_DIALOG":
                    player.ExtractDialog = this.GetYesNoValue();
                    break;

                case "!ERRORIGNORE_EOF":
                    // Any integer is accepted here, including negative numbers and zero.
                    player.EndOfPage = this.VarIntValue;
                    break;

                case "!LOOP":
                    if (this.VarIntValue <= 0)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, this.VarName));
                    }
                    // A positive RepeatCount caps the value. With RepeatCount 5, "SET !LOOP 7"
                    // throws, and with RepeatCount 0 the cap is not checked.
                    if (player.RepeatCount > 0 && this.VarIntValue > player.RepeatCount)
                    {
                        throw new BadParameterException(Constants.MsgInvalidLoopParam);
                    }
                    // The counter is assigned only while LoopCounter is 1 or less. Once it has
                    // moved past 1, this SET leaves it unchanged.
                    if (player.LoopCounter <= 1)
                    {
                       player.LoopCounter = this.VarIntValue;
                    }
                    break;

                case "!LOOPFILE":
                    player.CsvDataProvider.FileName = this.VarValue;
                    break;

                case "!LOOPFROM":
                    // The macro gives a one-based record number and the provider uses a zero-based
                    // index, so "SET !LOOPFROM 3" gives index 2.
                    player.CsvDataProvider.CurrentRecordIndex = this.VarIntValue - 1;
                    break;

                case "!INCLUDE_DEBUG":
                    // The value is ignored and only a deprecation message is logged.
                    Logger.WriteLog(Constants.MsgDeprecated, new object[] { "!INCLUDE_DEBUG" });
                    break;

                case "!FOLDER_STOPWATCH":
                    MacroManager.Instance.Directories.FolderStopwatch = this.VarValue;
                    break;

                case "!STOPWATCH_FILE":
                case "!FILE_STOPWATCH":
                    player.StopwatchFile = this.VarValue;
                    break;

                case "!INCLUDE_DEBUG_FILE":
                case "!LOG_FILE":
                    // The message is written before LogFileName changes, so the notice goes to the
                    // log that was active before the switch.
                    Logger.WriteLog(Constants.MsgResetLogger, this.VarValue);
                    Logger.LogFileName = this.VarValue;
                    break;

                case "!INCLUDE_PERFLOG_FILE":
                case "!PERFLOG_FILE":
                    player.PerformanceLogFile = this.VarValue;
                    // Setting a performance log file also turns on profiling for the macro that is
                    // running now.
                    player.CurrentMacro.Profiling = true;
                    break;

                case "!INCLUDE_PERFLOG_OMIT_HEADER":
                    // The flag is inverted: YES gives OmitHeader false and NO gives true.
                    StopwatchLogger.OmitHeader = !this.GetYesNoValue();
                    break;

                case "!FOLDER_DATASOURCE":
                case "!FOLDER_DATASOURCES":
                case "!DATASOURCE_FOLDER":
                case "!DATASOURCES_FOLDER":
                    MacroManager.Instance.Directories.FolderDataSources = this.VarValue;
                    break;

                case "!FOLDER_DOWNLOAD":
                case "!FOLDER_DOWNLOADS":
                    MacroManager.Instance.Directories.FolderDownloads = this.VarValue;
                    break;

                case "!FOLDER_LOG":
                case "!FOLDER_LOGS":
                    MacroManager.Instance.Directories.FolderLogs = this.VarValue;
                    break;

                case "!SINGLESTEP":
                    player.SingleStep = this.GetYesNoValue();
                    // After the flag changes, the window message loop is pumped with PM_NOREMOVE,
                    // the Win32 PeekMessage option that leaves messages in the queue.
                    WaitHelper.RunMessageLoop(PeekMessageOption.PM_NOREMOVE);
                    break;

                case "!REPLAYSPEED":
                    // Only SLOW, MEDIUM and FAST are accepted, in any case. Any other text throws
                    // MsgInvalidReplaySpeedParam.
                    switch (this.VarValue.ToUpperInvariant())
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

                case "!EXTRACT_TEST_POPUP_BOOST":
                    player.Boost = this.GetYesNoValue();
                    break;
                
                case "!DELAY":
                    // The speed is switched to Custom before the delay is checked, so a value that
                    // fails validation still leaves PlaybackSpeed at Custom.
                    player.PlaybackSpeed = PlaybackSpeed.Custom;
                    double playbackDelayValue;
                    // Parsing uses en-US with AllowDecimalPoint only. "1.5" parses, but "1,5" and
                    // "-1" both fail and throw the positive-or-zero message.
                    if (!double.TryParse(this.VarValue, NumberStyles.AllowDecimalPoint, new CultureInfo("en-US"), out playbackDelayValue) || playbackDelayValue < 0)
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveParam, this.VarName));
                    }
                    // Seconds become milliseconds and the fraction is cut off, so 1.5 gives 1500
                    // and 0.0015 gives 1.
                    player.PlaybackDelay = (int) (playbackDelayValue*1000);
                    break;

                case "!WINX":
                    // SYSTEM takes the matching edge of ScreenshotHelper.GetScreenRectangle().
                    // Otherwise the value must parse as a non-negative integer, and non-numeric
                    // text throws inside VarIntValue.
                    if (this.VarValue.ToUpperInvariant() == "SYSTEM")
                    {
                        player.TopLeft.X = ScreenshotHelper.GetScreenRectangle().Left;
                    }
                    else if (this.VarIntValue >= 0)
                    {
                        player.TopLeft.X = this.VarIntValue;
                    }
                    else
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, this.VarName));
                    }
                    break;

                case "!WINY":
                    if (this.VarValue.ToUpperInvariant() == "SYSTEM")
                    {
                        player.TopLeft.Y = ScreenshotHelper.GetScreenRectangle().Top;
                    }
                    else if (this.VarIntValue >= 0)
                    {
                        player.TopLeft.Y = this.VarIntValue;
                    }
                    else
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, this.VarName));
                    }
                    break;

                case "!WINW":
                    if (this.VarValue.ToUpperInvariant() == "SYSTEM")
                    {
                        // WINW stores the screen rectangle's Right edge, or the given number,
                        // directly as BottomRight.X. The same pattern holds for WINH and
                        // BottomRight.Y.
                        player.BottomRight.X = ScreenshotHelper.GetScreenRectangle().Right;
                    }
                    else if (this.VarIntValue >= 0)
                    {
                        player.BottomRight.X = this.VarIntValue;
                    }
                    else
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, this.VarName));
                    }
                    break;

                case "!WINH":
                    if (this.VarValue.ToUpperInvariant() == "SYSTEM")
                    {
                        player.BottomRight.Y = ScreenshotHelper.GetScreenRectangle().Bottom;
                    }
                    else if (this.VarIntValue >= 0)
                    {
                        player.BottomRight.Y = this.VarIntValue;
                    }
                    else
                    {
                        throw new BadParameterException(string.Format(Constants.MsgInvalidPositiveIntParam, this.VarName));
                    }
                    break;

                case "!TAG_MARK_ELEMENT":
                    player.MarkObject = this.GetYesNoValue();
                    break;

                case "!VAR_CLIPBOARD":
                    // The regex needs at least one character, but expansion can still yield an
                    // empty string. In that case the clipboard is cleared instead of set.
                    if (string.IsNullOrEmpty(this.VarValue))
                    {
                        Clipboard.Clear();
                    }
                    else
                    {
                        Clipboard.SetText(this.VarValue);
                    }
                    break;

                case "!ENCRYPTION":
                    // Only NO, TMPKEY and STOREDKEY, in any case, map to EncryptionPasswordMode.
                    // Anything else throws MsgInvalidEncryptionMode.
                    switch (this.VarValue.ToUpperInvariant())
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

                case "!LINE_DELTA":
                    // Any integer is stored without a range check, including negative numbers.
                    player.LineNumberDelta = this.VarIntValue;
                    break;

                case "!USE_DOWNLOADMANAGER":
                    player.UseDownloadManager = this.GetYesNoValue();
                    break;

                case "!CUSTOM_USERAGENT":
                    player.UserAgent = this.VarValue;
                    break;

                case "!FILESTOPWATCH":
                    // This name goes through SetStopwatchFile, while !STOPWATCH_FILE and
                    // !FILE_STOPWATCH assign StopwatchFile directly.
                    player.SetStopwatchFile(this.VarValue);
                    break;
                
                case "!FOLDER_PERFLOG":
                    // The YES/NO result sets PerformanceLogger.HideLocalPaths; no folder path is
                    // stored.
                    PerformanceLogger.HideLocalPaths = this.GetYesNoValue();
                    break;

                case "!IGNORE_LOAD_ERRORS":
                    player.IgnoreLoadErrors = this.GetYesNoValue();
                    break;

                case "!ERRORCONTINUE":
                    player.IgnoreErrors = this.GetYesNoValue();
                    break;

                case "!RUNONLY":
                    // Value of this SET should be ignored!
                    Logger.WriteLog(Constants.MsgDeprecated, new object[] { "!RUNONLY" });
                    break;
                 
                case "!SCREENSHOT_METHOD":
                    switch (this.VarValue.ToUpperInvariant())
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

                    // The player is told whether GDI screenshots are in use. DEFAULT and JAVA both
                    // pass false.
                    player.UseGdiScreenshot(player.ScreenshotMethod == ScreenshotMethod.Gdi);
                    break;

                case "!PERM_NEW_WINDOW_BEHAVIOR":
                    // Each accepted value maps one-to-one onto a NewWindowBehavior member through
                    // SetNewWindowBehavior. An unknown value throws MsgInvalidWindowBehavior.
                    switch (this.VarValue.ToUpperInvariant())
                    {
                        case "TABS":
                            player.SetNewWindowBehavior(NewWindowBehavior.Tabs);
                            break;

                        case "TABS_CONNECTED":
                            player.SetNewWindowBehavior(NewWindowBehavior.TabsConnected);
                            break;

                        case "TABS_DISCONNECTED":
                            player.SetNewWindowBehavior(NewWindowBehavior.TabsDisconnected);
                            break;

                        case "POPUPS":
                            player.SetNewWindowBehavior(NewWindowBehavior.Popups);
                            break;

                        default:
                            throw new BadParameterException(Constants.MsgInvalidWindowBehavior);
                    }
                    break;

                case "!USE_STRICT":
                    // The YES/NO result is passed to EnableStrictVariables.
                    player.EnableStrictVariables(this.GetYesNoValue());
                    break;

                case "!DIRECT_SCREEN_AUTOSCROLL":
                    player.DirectScreenAutoScroll = this.GetYesNoValue();
                    break;

                case "!CONTINUE_LOADING_AFTER_STOP":
                    player.ContinueLoadingAfterStop = this.GetYesNoValue();
                    break;

                case "!PREFER_ATTRIBUTE_NODE_SELECTION":
                case "!X_PREFER_ATTRIBUTE_NODE_SELECTION":
                    // Both names set one static flag on HtmlElementHelper.
                    HtmlElementHelper.PreferAttributeNode = this.GetYesNoValue();
                    break;

                default:
                    // The pattern is not anchored. Besides "!VAR3", a name such as "!VAR3_X" also
                    // matches, with number 3.
                    var regex = new Regex(@"!VAR(\d+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                    var match = regex.Match(this.VarName);

                    if (match.Success)
                    {
                        var limit = player.Variables.InternalVarsCount;
                        int number;

                        // Only numbers from 0 to InternalVarsCount minus 1 are stored in Vars.
                        // With a limit of 10, !VAR9 is stored.
                        if (int.TryParse(match.Groups[1].Value, out number) && number >= 0 && number < limit)
                        {
                            player.Variables.Vars[number] = this.VarValue;
                        }

                        // With a limit of 10, !VAR10 or anything higher throws. In a limited
                        // edition it throws MsgLimitedVariables, and otherwise it throws
                        // MsgNotExistingSystemVariable.
                        if (number >= limit)
                        {
                            if (player.Variables.IsLimitedVariables)
                            {
                                throw new BadParameterException(string.Format(Constants.MsgLimitedVariables, limit));
                            }

                            throw new BadParameterException(string.Format(Constants.MsgNotExistingSystemVariable, this.VarName));
                        }
                    }
                    else
                    {
                        // Deny to set a user-defined variable that try to replace macro variables.
                        if (string.IsNullOrEmpty(this.VarName) || this.VarName[0] == '!')
                        {
                            // A '!' name that is not a numbered slot is refused. The message
                            // depends on IsMacroVariable: known macro variables are reported as
                            // read only, and any other '!' name as not allowed.
                            throw new BadParameterException(string.Format(Variables.IsMacroVariable(this.VarName) ? Constants.MsgReadOnlySystemVariable : Constants.MsgNotAllowedVariable, this.VarName));
                        }

                        // A name without '!' is stored as a user-defined variable under its
                        // uppercase form, so "myVar" and "MYVAR" refer to the same entry.
                        player.Variables[this.VarName] = this.VarValue;
                    }
                    break;
            }
        }

        /// <summary>
        /// Parse the YES|NO value.
        /// </summary>
        /// <returns>The yes|no value</returns>
        private bool GetYesNoValue()
        {
            // Only YES and NO, in any case, are accepted. "Y", "TRUE" or "1" throw
            // MsgInvalidYesNoParam with the variable name.
            switch (this.VarValue.ToUpperInvariant())
            {
                case "YES":
                    return true;

                case "NO":
                    return false;

                default:
                    throw new BadParameterException(string.Format(Constants.MsgInvalidYesNoParam, this.VarName.ToUpperInvariant()));
            }
        }
    }
}

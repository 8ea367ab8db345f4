/*
 * Base class for every macro command: it turns a macro line into a command object, matches the
 * arguments against the subclass pattern, and runs the command with error handling. FromString
 * looks the command type up by name in MacroManager's command table, creates it and stores the raw
 * arguments. The regex match happens later, on the first GetGroups call, and stays cached until
 * SetCommandText clears it. Play wraps DoPlay in a retry loop that maps each exception type to an
 * error code and chooses whether to rethrow, retry or ignore it. It also updates the status text
 * and writes at most one profiling entry per run.
 */
using System;
using System.Text.RegularExpressions;
using valdaNia.Core.Entities;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    public abstract class Command
    {
        private string _name;
        private string _arguments;
        /// <summary>
        /// Holds the groups from the first successful match; null means not matched yet, so
        /// SetGroups(null) forces a rematch.
        /// </summary>
        private GroupCollection _cachedGroupCollection;
        private Regex _cachedRegex;
        private Macro _macro;
        /// <summary>
        /// Retry counter compared against the player's MaxReplayCount; Play increments it before
        /// each retry.
        /// </summary>
        private int _replayCount;
        /// <summary>
        /// Per-run state set at the start of Play: the start time, whether profiling is on, and
        /// whether this run's log entry has been written.
        /// </summary>
        private DateTime _startTime;
        private bool _exceptionLogged;
        private bool _withProfiling;

        protected abstract void DoPlay();

        protected Command()
        {
        }

        protected Command(string arguments)
        {
            Parse(arguments);
        }

        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal string GetArguments()
        {
            return _arguments;
        }

        /// <summary>
        /// Only stores the text; matching waits until GetGroups, so a bad argument surfaces at
        /// first use rather than here.
        /// </summary>
        internal void Parse(string arguments)
        {
            _arguments = arguments;
        }

        internal GroupCollection GetGroups()
        {
            // Groups are matched once and cached; empty arguments are matched as the bare command.
            if (_cachedGroupCollection == null)
            {
                var match = RegexMatch;
                if (match.Success)
                    _cachedGroupCollection = match.Groups;
                else
                    throw new MacroLoadException(string.Format(Properties.Resources.CommandInvalidArguments, this, Index + 1 + MacroManager.Instance.Player.LineNumberDelta));
            }
            return _cachedGroupCollection;
        }

        internal void SetGroups(GroupCollection groups)
        {
            _cachedGroupCollection = groups;
        }

        /// <summary>
        /// The parsed argument groups, under the names the commands use for them.
        /// </summary>
        protected GroupCollection Parameters => GetGroups();

        protected GroupCollection Matches => GetGroups();

        protected GroupCollection GetParameters() => GetGroups();

        protected GroupCollection GetMatches() => GetGroups();

        /// <summary>
        /// The subclass Regex matched against the arguments, or, as most patterns begin with the
        /// command's keyword, against the whole line.
        /// </summary>
        protected Match RegexMatch
        {
            get
            {
                var arguments = GetArguments() ?? string.Empty;
                var match = Regex.Match(arguments);
                // Example for ADD with arguments "!VAR1 5": the pattern starts with ^ADD, so the
                // arguments alone don't match, and the second try on "ADD !VAR1 5" succeeds.
                return match.Success ? match : Regex.Match(arguments.Length == 0 ? Name : Name + " " + arguments);
            }
        }

        protected Match Match => RegexMatch;

        /// <summary>
        /// Replaces the command text (as built by the recorder) and drops the parsed groups.
        /// </summary>
        protected void SetCommandText(string text)
        {
            Parse(text);
            SetGroups(null);
        }

        protected virtual Regex Regex
        {
            get { return _cachedRegex; }
            set { _cachedRegex = value; }
        }

        public Macro Macro
        {
            get { return _macro; }
            set { _macro = value; }
        }

        public int ReplayCount
        {
            get { return _replayCount; }
            set { _replayCount = value; }
        }

        /// <summary>
        /// Returns current zero-based index of this Command
        /// </summary>
        public int Index
        {
            get
            {
                // Gives -1 without a macro or when the command is not in its list. IndexOf scans
                // the whole list, so each call takes time in proportion to the macro's length.
                if (Macro == null) return -1;
                return Macro.Commands.IndexOf(this);
            }
        }

        public override string ToString()
        {
            return string.Format("Command '{0}', parameter '{1}'", Name, GetArguments());
        }

        public virtual void Play(bool ignoreErrors)
        {
            MacroAbortException maex = null;
            MacroLoadException macmdex = null;

            var player = MacroManager.Instance.Player;
            _startTime = DateTime.UtcNow;
            _exceptionLogged = false;
            // Profiling is on only when the command belongs to a macro with Profiling set.
            _withProfiling = Macro != null && Macro.Profiling;

            bool flag;
            // The loop repeats only when the general catch below schedules a retry; every other
            // path leaves it after one pass.
            do
            {
                flag = false;
                // The player's last element is saved so that a retry starts again from the element
                // the failed attempt began with.
                var currentElementBeforeExecutingCommand = MacroManager.Instance.Player.LastElement;
                // Abort, load, not-supported, bad-parameter and dialog-abort errors are always
                // rethrown whatever ignoreErrors says, and StringUtilsException is rethrown as
                // BadParameterException. The clauses after those rethrow only when errors are not
                // ignored.
                try
                {
                    DoPlay();
                }
                catch (MacroAbortException ex)
                {
                    maex = ex;
                    PrintException(maex);
                    _exceptionLogged = WritePerformanceLogEntry(maex, (int) maex.ErrorCode);
                    throw;
                }
                catch (MacroLoadException ex) // catch it separately to prevent endless loop when ignoreErrors true
                {
                    macmdex = ex;
                    PrintException(macmdex);
                    _exceptionLogged = WritePerformanceLogEntry(macmdex, (int) MacroError.ErrMacroSyntax);
                    throw;
                }
                catch (CommandNotSupportedException ex)
                {
                    PrintException(ex);
                    _exceptionLogged = WritePerformanceLogEntry(ex, (int) ex.ErrorCode);
                    throw;
                }
                catch (StringUtilsException ex)
                {
                    PrintException(ex);
                    _exceptionLogged = WritePerformanceLogEntry(ex, (int) MacroError.ErrMacroInvalid);
                    throw new BadParameterException(ex.Message);
                }
                catch (BadParameterException ex)
                {
                    PrintException(ex);
                    _exceptionLogged = WritePerformanceLogEntry(ex, (int) MacroError.ErrMacroInvalid);
                    throw;
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    // With ignoreErrors set, file, eval, version, image-search, macro-timeout and
                    // CSV errors are only shown in the status text. The loop then ends as if the
                    // command had succeeded.
                    PrintException(ex);
                    if (!ignoreErrors)
                    {
                        _exceptionLogged = WritePerformanceLogEntry(ex, (int) MacroError.ErrFileNotFound); // assume file not found (external csv data)
                        throw new MacroPlaybackException(this, ex.Message, (int) MacroError.ErrFileNotFound, ex);
                    }
                }
                catch (EvalException ex)
                {
                    PrintException(ex);
                    if (!ignoreErrors)
                    {
                        _exceptionLogged = WritePerformanceLogEntry(ex, (int) ex.ErrorCode);
                        throw new MacroPlaybackException(this, ex.Message, (int) ex.ErrorCode, false);
                    }
                }
                catch (VersionException ex)
                {
                    PrintException(ex);
                    if (!ignoreErrors)
                    {
                        _exceptionLogged = WritePerformanceLogEntry(ex, (int) MacroError.ErrVersionError);
                        throw;
                    }
                }
                catch (ImageSearchException ex)
                {
                    PrintException(ex);
                    if (!ignoreErrors)
                    {
                        _exceptionLogged = WritePerformanceLogEntry(ex, (int) MacroError.ErrImageNotFound);
                        throw;
                    }
                }
                catch (PageTimeoutException ex)
                {
                    PrintException(ex);
                    // Page timeouts follow the player's IgnoreLoadErrors setting rather than the
                    // ignoreErrors argument.
                    if (!player.IgnoreLoadErrors)
                    {
                        _exceptionLogged = WritePerformanceLogEntry(ex, ex.ErrorCode);
                        throw;
                    }
                }
                catch (MacroTimeoutException ex)
                {
                    PrintException(ex);
                    if (!ignoreErrors)
                    {
                        _exceptionLogged = WritePerformanceLogEntry(ex, ex.ErrorCode);
                        throw;
                    }
                }
                catch (valdaNia.IO.Csv.Exceptions.MalformedCsvException ex) // invalid data source (for example external, non-existing CSV file)
                {
                    PrintException(ex);
                    if (!ignoreErrors)
                    {
                        _exceptionLogged = WritePerformanceLogEntry(ex, (int) MacroError.ErrFileNotFound);
                        throw new MacroPlaybackException(this, ex.Message, (int) MacroError.ErrFileNotFound, ex);
                    }
                }
                catch (Core.DialogManager.Exceptions.DialogManagerAbortException ex)
                {
                    PrintException(ex);
                    _exceptionLogged = WritePerformanceLogEntry(ex, (int)MacroError.ErrAbortedByUser);
                    throw;
                }
                catch (Exception ex)
                {
                    PrintException(ex);
                    // Any other exception may be retried, but only when replay is on and
                    // TimeoutStep is positive. A MacroPlaybackException can block the retry
                    // through its ReplayEnabled flag.
                    bool replayEnabled = player.ReplayEnabled && player.TimeoutStep > 0;
                    if (ex is MacroPlaybackException) // playback exception may disable replay
                        replayEnabled = replayEnabled && ((MacroPlaybackException)ex).ReplayEnabled;
                    if (ex is System.Runtime.InteropServices.COMException) // don't replay when connection is lost
                        replayEnabled = replayEnabled && ((ex as System.Runtime.InteropServices.COMException).ErrorCode != -2147418094);

                    if (replayEnabled)
                    {
                        // The counter is incremented before the check, so with MaxReplayCount 3
                        // the command is retried three times. The fourth failure falls through to
                        // the error handling below.
                        if (++this.ReplayCount <= player.MaxReplayCount)
                        {
                            PrintReplayingStatus(this.ReplayCount, player.MaxReplayCount);

                            // wait and retry
                            MacroManager.Instance.WaitHelper.WaitDocReadiness(1000, this.ReplayCount - 1, player.TimeoutStep);
                            flag = true;
                            player.LastElement = currentElementBeforeExecutingCommand;
                            // In a do-while, continue jumps to the while test, where flag is true,
                            // so DoPlay runs again.
                            continue;
                        }
                    }

                    _exceptionLogged = WritePerformanceLogEntry(ex, -1000);

                    // A failed TAG or SEARCH with EXTRACT leaves the not-found text as the
                    // extracted value.
                    var isTagType = this is TagCommand && !string.IsNullOrEmpty(((TagCommand)this).Extract);
                    var isSearchType = this is SearchCommand && !string.IsNullOrEmpty(((SearchCommand)this).Extract);
                    if (isTagType || isSearchType)
                        player.ExtractedText = Properties.Resources.NotFound;

                    if (ex is MacroPlaybackException) // when Tag/SEARCH command runs with SKIP 0
                    {
                        // For such extraction commands a playback error shows the not-found text
                        // and ends the command without an error, even when ignoreErrors is false.
                        if (isTagType || isSearchType)
                        {
                            player.ShowExtractedText();
                            break;
                        }
                        if (!ignoreErrors)
                            throw; // rethrow original exception
                    }
                    // Other errors are wrapped with code -1000 unless ignored; with ignoreErrors
                    // set, the loop simply ends.
                    if (!ignoreErrors)
                        throw new MacroPlaybackException(this, ex.Message, -1000, ex);

                }
            } while (flag);

            // Records success with code 1, but only if no entry was written earlier in this run,
            // so after a logged failure that was ignored this call writes nothing.
            _exceptionLogged = WritePerformanceLogEntry(null, 1);
        }

        /// <summary>
        /// lineNumber is zero-based. With -1 the unknown-command error leaves out the line number;
        /// otherwise it reports lineNumber + 1.
        /// </summary>
        public static Command FromString(string commandStr, int lineNumber = -1)
        {
            // Comment lines are detected before command lookup so any text after '#' is kept
            // verbatim; an empty line is an empty comment, so line numbers stay those of the file.
            var regCmt = new Regex(@"^\s*(?:#(.*))?$");
            var matchCmt = regCmt.Match(commandStr);
            if (matchCmt.Success)
                return new CommentCommand(matchCmt.Groups[1].Value);

            // The first non-blank token is the command name, and everything after the following
            // spaces or tabs is its parameter text. For example, "TAG POS=1 TYPE=A" gives "TAG"
            // and "POS=1 TYPE=A".
            var match = Regex.Match(commandStr, @"(\S+)(?:[ \t]+(.*))?");
            if (!match.Success)
                throw new MacroLoadException(string.Format(Properties.Resources.CommandInvalidLine, commandStr)); // Invalid command line

            // The name is uppercased before lookup, so "tag" and "TAG" find the same entry.
            var commandName = match.Groups[1].Value.ToUpper();
            var commandParams = match.Groups[2].Value;
            Type commandType;
            if (!MacroManager.Instance.MacroCommandTypes.TryGetValue(commandName, out commandType))
            {
                if (lineNumber >= 0)
                    throw new MacroLoadException(string.Format(Properties.Resources.CommandInvalidLineNum, commandName, (lineNumber + 1)));
                else
                    throw new MacroLoadException(string.Format(Properties.Resources.CommandInvalidLineNoNum, commandName));
            }

            // Commands are built with their parameterless constructor, as the command table does.
            var command = (Command)Activator.CreateInstance(commandType);
            command.Parse(commandParams);
            return command;
        }

        /// <summary>
        /// Shows the error against the player's current command and turns CRLF line breaks into
        /// spaces. Nothing is shown without a current macro and command, or when the macro's
        /// HideEncrypted is set.
        /// </summary>
        private static void PrintException(Exception exception)
        {
            var player = MacroManager.Instance.Player;
            if (player.CurrentMacro != null && player.CurrentCommand != null && !player.CurrentMacro.HideEncrypted)
                MacroManager.Instance.StatusText = string.Format(Properties.Resources.CommandStatusError, player.CurrentMacro.Name, (player.CurrentCommand.Index + 1 + player.LineNumberDelta), Regex.Replace(exception.Message, @"\r\n", " ").Trim());
        }

        /// <summary>
        /// Writes at most one entry per Play run, and only when profiling is on. It returns the
        /// updated logged flag, which callers store back into _exceptionLogged.
        /// </summary>
        private bool WritePerformanceLogEntry(Exception exception, int errorCode)
        {
            if (_withProfiling && !_exceptionLogged)
            {
                _exceptionLogged = true;
                PerformanceLogger.WriteCommandPerformance(this, Index + 1 + MacroManager.Instance.Player.LineNumberDelta, _startTime, DateTime.UtcNow, exception, errorCode);
            }
            return _exceptionLogged;
        }

        /// <summary>
        /// The status shows the running-command text, shortened to 60 characters by
        /// StringUtils.ShortenString, followed by the replay counter text.
        /// </summary>
        private static void PrintReplayingStatus(int currentReplayCount, int maxReplayCount)
        {
            var player = MacroManager.Instance.Player;
            if (player.CurrentMacro == null || player.CurrentCommand == null || player.CurrentMacro.HideEncrypted)
                return;

            var append = string.Format(Properties.Resources.CommandStatusReplay, currentReplayCount, maxReplayCount);
            var prefix = StringUtils.ShortenString(string.Format(Properties.Resources.CommandStatusRunning, player.CurrentMacro.Name, player.CurrentCommand), 60);
            MacroManager.Instance.StatusText = prefix + append;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
using valdaNia.Engine.Entities;
using valdaNia.Engine.Entities.Enums;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Helpers;
using valdaNia.Engine.Integration;
using valdaNia.Engine.Properties;
using valdaNia.DialogManager.Exceptions;
using valdaNia.IO.Csv.Exceptions;
using valdaNia.Utils.Exceptions;
using valdaNia.Utils.Extensions;
using valdaNia.Utils.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
    /// <summary>
    /// Base class for one line of a macro script. A subclass names itself through Name and parses
    /// its own arguments through Regex, and DoPlay holds the actual action.
    /// </summary>
    public abstract class Command
    {
        /// <summary>
        /// ThreadStatic gives each thread its own lock and its own name-to-type map. Commands
        /// registered on one thread are therefore not visible to FromString on another thread.
        /// </summary>
        [ThreadStatic]
        private static object commandTypesLock;
        [ThreadStatic]
        private static Dictionary<string, Type> macroCommandTypes;

        #region fields and properties
        private GroupCollection parameters;
        private string name;
        private string arguments;
        private Regex regex;
        private Macro macro;
        private int replayCount;
        #endregion

        /// <summary>
        /// The map is created lazily on first access, so it is never null when read. Keys are the
        /// Name values that RegisterCommand collects.
        /// </summary>
        public static Dictionary<string, Type> MacroCommandTypes
        {
            get
            {
                if (commandTypesLock == null)
                    commandTypesLock = new object();

                lock (commandTypesLock)
                {
                    if (macroCommandTypes == null)
                        macroCommandTypes = new Dictionary<string, Type>();

                    return macroCommandTypes;
                }
            }
        }

        #region ctors
        protected Command()
        {
        }
        protected Command(string arguments)
        {
            this.Arguments = arguments;
        }
        #endregion

        #region public members
        public virtual string Name { get { return name; } set { name = value; } }
        protected string Arguments { get { return arguments; } set { arguments = value; } }
        /// <summary>
        /// The arguments are matched once, on first access, and the groups are cached. If there are
        /// no arguments, this returns null and no match is attempted. A failed match stops loading
        /// and reports the script line, which is the one-based index plus the player's line offset.
        /// </summary>
        protected GroupCollection Parameters
        {
            get
            {
                if (parameters == null && !string.IsNullOrEmpty(Arguments))
                {
                    var m = this.Regex.Match(Arguments);
                    if (!m.Success)
                        throw new MacroLoadException(string.Format("Bad command {0} at line {1}", this, Index + 1 + MacroManager.Instance.Player.LineNumberDelta));
                    parameters = m.Groups;
                }
                return parameters;
            }
            set { parameters = value; }
        }

        protected virtual Regex Regex { get { return regex; } set { regex = value; } }

        public Macro Macro { get { return macro; } set { macro = value; } }
        public int ReplayCount { get { return replayCount; } set { replayCount = value; } }

        /// <summary>
        /// This is -1 when the command belongs to no macro. Otherwise it is the command's position
        /// in the macro's list, found by a linear search on each call.
        /// </summary>
        public int Index
        {
            get
            {
                return this.Macro == null ? -1 : this.Macro.Commands.IndexOf(this);
            }
        }

        /// <summary>
        /// Prints name and arguments of a Command
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0} {1}", Name, Arguments);
        }

        /// <summary>
        /// Runs DoPlay and retries it after a wait while the player allows replays. Abort, load,
        /// unsupported-command, bad-parameter and dialog-abort errors are always rethrown. File,
        /// version, image-search, timeout and CSV errors are swallowed when the player ignores
        /// errors.
        /// </summary>
        public virtual void Play(bool ignoreErrors)
        {
            bool replayRequired;
            MacroPlayer player = MacroManager.Instance.Player;
            do
            {
                replayRequired = false;
                // The current node is saved before each attempt so that a replay restarts from the
                // same place in the page.
                HtmlXPathNavigator nav = MacroManager.Instance.Player.LastNode;
                try
                {
                    this.DoPlay();
                }
                catch (MacroAbortException ex)
                {
                    Command.HandleException(ex);
                    throw;
                }
                catch (MacroLoadException ex)
                {
                    Command.HandleException(ex);
                    throw;
                }
                catch (CommandNotSupportedException ex)
                {
                    Command.HandleException(ex);
                    throw;
                }
                catch (StringUtilsException ex)
                {
                    // String helper failures are shown to the caller as bad parameters.
                    Command.HandleException(ex);
                    throw new BadParameterException(ex.Message);
                }
                catch (BadParameterException ex)
                {
                    Command.HandleException(ex);
                    throw;
                }
                catch (FileNotFoundException ex)
                {
                    Command.HandleException(ex);
                    if (!player.IgnoreErrors)
                        throw new MacroPlaybackException(this, ex.Message, -1230, ex);
                }
                catch (VersionException ex)
                {
                    Command.HandleException(ex);
                    if (!player.IgnoreErrors)
                        throw;
                }
                catch (ImageSearchException ex)
                {
                    Command.HandleException(ex);
                    if (!player.IgnoreErrors)
                        throw;
                }
                catch (MacroTimeoutException ex)
                {
                    Command.HandleException(ex);
                    if (!player.IgnoreErrors)
                        throw;
                }
                catch (MalformedCsvException ex)
                {
                    Command.HandleException(ex);
                    if (!player.IgnoreErrors)
                        throw new MacroPlaybackException(this, ex.Message, -1230, ex);
                }
                catch (DialogManagerAbortException ex)
                {
                    Command.HandleException(ex);
                    throw;
                }
                catch (Exception ex)
                {
                    Command.HandleException(ex);

                    // Regardless of other settings, we should ignore the error
                    // and continue playback for this tag content
                    if ((this is TagCommand) && StringUtils.EqualsNoCase(((TagCommand)this).Content, "!EXTRACT_TEST_POPUP"))
                        break;

                    // Replay needs both the setting and a positive TimeoutStep. A
                    // MacroPlaybackException can also disable replay for itself.
                    bool shouldReplay = player.ReplayEnabled && player.TimeoutStep > 0;
                    var pex = ex as MacroPlaybackException;
                    if (pex != null)
                        shouldReplay = shouldReplay && pex.ReplayEnabled;

                    if (shouldReplay)
                    {
                        // ReplayCount is never reset here, so it keeps counting across later Play
                        // calls on the same command. For example, with MaxReplayCount 3, the
                        // fourth failure falls through to error handling.
                        if (++this.ReplayCount <= player.MaxReplayCount)
                        {
                            Logger.WriteDebug("Will replay: sleeping {0} milliseconds before command: {1}", 1000, this);
                            Command.ShowReplayMessage(this.ReplayCount, player.MaxReplayCount);
                            // The previous count is passed, so the wait can grow with each
                            // attempt.
                            WebBrowserWaitHelper.WaitUntilLoadCheckInterval(1000, this.ReplayCount - 1, player.TimeoutStep);
                            replayRequired = true;
                            player.LastNode = nav;
                            continue;
                        }
                    }

                    // A failed TAG with EXTRACT stores the not-found marker instead of leaving the
                    // old extracted text.
                    bool shouldShowExtract = (this is TagCommand) && !string.IsNullOrEmpty(((TagCommand)this).Extract);
                    if (shouldShowExtract)
                        player.ExtractedText = "#EANF#";
                    if (ex is MacroPlaybackException)
                    {
                        // If the TAG had an extract, the marker is shown and playback continues
                        // even when errors are not ignored.
                        if (shouldShowExtract)
                        {
                            player.ShowExtractedText();
                            break;
                        }

                        if (!player.IgnoreErrors)
                            throw;
                    }

                    // Other exceptions are wrapped with code -1000, or dropped when errors are
                    // ignored.
                    if (!player.IgnoreErrors)
                        throw new MacroPlaybackException(this, ex.Message, -1000, ex);
                }
            }
            while (replayRequired);
        }
        #endregion

        #region static members

        /// <summary>
        /// Parses one script line. A line whose first non-space character is an apostrophe becomes
        /// a comment. Otherwise the first word, optionally with a leading '!', is the name, and
        /// everything after the first whitespace character is the arguments. The name is looked up
        /// in upper case, so registered names must be upper case to match. The line number is
        /// zero-based and is shown one-based.
        /// </summary>
        public static Command FromString(string commandStr, int lineNumber = -1)
        {
            Regex commentRegex = new Regex(@"^\s*'\s*(.*)$");
            Match commentMatch = commentRegex.Match(commandStr);
            if (commentMatch.Success)
                return new CommentCommand(commentMatch.Groups[1].Value);

            Match splitCommandMatch = Regex.Match(commandStr, @"^(!?\w+)(?:\s(.*))?$");
            if (!splitCommandMatch.Success)
                throw new MacroLoadException(string.Format("Cannot split command string '{0}'", commandStr));

            string commandName = splitCommandMatch.Groups[1].Value.ToUpper();
            string arguments = splitCommandMatch.Groups[2].Value;

            Type commandType;
            if (!Command.MacroCommandTypes.TryGetValue(commandName, out commandType))
            {
                if (lineNumber >= 0)
                    throw new MacroLoadException(string.Format("Unsupported macro command {0} at {1}", commandName, lineNumber + 1));
                else throw new MacroLoadException(string.Format("Unsupported macro command {0}", commandName));
            }

            // The command type must have a public constructor that takes one string.
            return (Command)Activator.CreateInstance(commandType, arguments);
        }

        /// <summary>
        /// Must run before FromString on the same thread. A second call on that thread throws,
        /// because adding a name that is already in the map fails.
        /// </summary>
        public static void RegisterCommands()
        {
            var commandTypes = new Type[]{
                typeof(CommentCommand), typeof(UrlCommand), typeof(FrameCommand), typeof(TagCommand), typeof(WaitCommand), typeof(VersionCommand),
                typeof(TabCommand), typeof(RefreshCommand), typeof(PauseCommand), typeof(PromptCommand), typeof(BackCommand), typeof(ClearCommand),
                typeof(AddCommand), typeof(SetCommand), typeof(SizeCommand), typeof(SaveAsCommand), typeof(PrintCommand), typeof(StopwatchCommand),
                typeof(DSCommand), typeof(TrayCommand), typeof(ImageSearchCommand), typeof(ImageClickCommand), typeof(OnDialogCommand),
                typeof(OnPrintCommand), typeof(OnCertificateDialogCommand), typeof(OnDownloadCommand), typeof(OnErrorDialogCommand),
                typeof(OnLoginCommand), typeof(OnSecurityDialogCommand), typeof(OnWebPageDialogCommand),
                typeof(SearchCommand), typeof(ProxyCommand), typeof(FilterCommand), typeof(ClickCommand), typeof(SaveItemCommand),
                typeof(FileDeleteCommand) };

            RegisterCommandTypes(commandTypes);
        }

        private static void RegisterCommandTypes(Type[] commandTypes)
        {
            Array.ForEach<Type>(commandTypes, RegisterCommand);
        }

        private static void RegisterCommand(Type t)
        {
            // A throwaway instance is built only to read its Name, so each type also needs a
            // parameterless constructor.
            Command cmd = (Command)Activator.CreateInstance(t);
            Command.MacroCommandTypes.Add(cmd.Name, t);
        }

        /// <summary>
        /// Reports the error in the status text with the macro name and the one-based line number.
        /// Tabs and line breaks are removed so the message stays on one line. Nothing is shown when
        /// no macro or command is current.
        /// </summary>
        static void HandleException(Exception ex)
        {
            MacroPlayer player = MacroManager.Instance.Player;
            if (player.CurrentMacro != null && player.CurrentCommand != null)
            {
                string message = string.Format("{0} at line {1}: {2}",
                    player.CurrentMacro.Name,
                    player.CurrentCommand.Index + 1 + player.LineNumberDelta,
                    Regex.Replace(ex.Message, @"[\t\n\r]", "").Trim());

                MacroManager.Instance.StatusText = message;
            }
        }

        static void ShowReplayMessage(int replayCount, int maxReplayCount)
        {
            MacroPlayer player = MacroManager.Instance.Player;
            string msg = string.Format("{0} of {1}", replayCount, maxReplayCount);
            // The description is cut to 60 characters, and the count, such as "2 of 3", is
            // appended directly after it.
            string msgCommand = StringUtils.ShortenString(string.Format("{0} is waiting after {1}", player.CurrentMacro.Name, player.CurrentCommand), 60);
            MacroManager.Instance.StatusText = msgCommand + msg;
        }
        #endregion

        /// <summary>
        /// Executes this command.
        /// </summary>
        protected abstract void DoPlay();
    }
}

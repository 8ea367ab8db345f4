/*
 * Builds a lookup from command name to command class. The constructor registers a fixed list of
 * command types, creating one instance of each only to read its Name, which becomes the key for
 * that Type. Because registration runs during construction, a new instance is already filled when
 * callers receive it.
 */
using System;
using System.Collections.Generic;
using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.Core.Entities
{
    /// <summary>
    /// A dictionary holding all supported commands
    /// </summary>
    public class MacroCommandTypes : Dictionary<string, Type>
    {
        #region Constructors
        public MacroCommandTypes()
        {
            // Runs at construction, so lookups never see an empty map unless construction itself
            // throws.
            Register();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Register all macro commands
        /// </summary>
        private void Register()
        {
            // A command is only reachable by name if its type appears in this array.
            Register(new[]
            {
                typeof(CommentCommand),
                typeof(UrlCommand),
				typeof(FrameCommand),
                typeof(TagCommand),
				typeof(WaitCommand),
                typeof(VersionCommand),
				typeof(TabCommand),
                typeof(RefreshCommand),
				typeof(PauseCommand),
                typeof(PromptCommand),
                typeof(BackCommand),
                typeof(ForwardCommand),
                typeof(ClearCommand),
                typeof(AddCommand),
                typeof(SetCommand),
                typeof(SizeCommand),
                typeof(SaveAsCommand),
                typeof(ScreenshotCommand),
                typeof(PrintCommand),
                typeof(StopwatchCommand),
				typeof(DSCommand),
                typeof(TrayCommand),
                typeof(ImageSearchCommand),
                typeof(ImageClickCommand),
                typeof(OnDialogCommand),
                typeof(OnPrintCommand),
                typeof(OnCertificateDialogCommand),
                typeof(OnDownloadCommand),
                typeof(OnErrorDialogCommand),
                typeof(OnScriptErrorCommand),
                typeof(OnLoginCommand),
                typeof(OnSecurityDialogCommand),
                typeof(OnInsecureConnectionCommand),
                typeof(OnWebPageDialogCommand),
                typeof(SearchCommand),
                typeof(EventCommand),
                typeof(EventsCommand),
                typeof(ProxyCommand),
                typeof(FilterCommand),
                typeof(ClickCommand),
                typeof(SaveItemCommand),
                typeof(FileDeleteCommand),
                typeof(DisplayCommand)
            });
        }

        /// <summary>
        /// For each macro command add it to this list
        /// </summary>
        /// <param name="types"> A list of macro commands to register</param>
        private void Register(Type[] types)
        {
            Array.ForEach(types, t =>
            {
                // Each listed type must derive from Command and have a public parameterless
                // constructor, or CreateInstance or the cast throws and the whole dictionary fails
                // to build.
                var cmd = (Command)Activator.CreateInstance(t);
                // Add throws on a key already present, so two commands reporting the same Name
                // stop construction; keys compare case-sensitively with the default string
                // comparer.
                Add(cmd.Name, t);
            });
        }
        #endregion
    }
}

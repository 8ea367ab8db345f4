using System;
using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Implements command 'PROMPT'
    /// </summary>
    public class PromptCommand : Command
    {
        private string _promptText;
        private string _varName;
        private string _defaultValue;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PromptCommand()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PromptCommand"/> class.
        /// </summary>
        /// <param name="arguments">The unparsed command arguments.</param>
        public PromptCommand(string arguments)
            : base(arguments)
        {

        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get { return Constants.CommandName; }
        }

        /// <summary>
        /// Gets the regular expression that defines the syntax of the command.
        /// </summary>
        protected override Regex Regex
        {
            // TEXT is required. An optional second token starting with $ is the variable, and a
            // further token is the default. "PROMPT Hi $VAR1 x" stores the answer in VAR1 with
            // default "x". "PROMPT Hi x" has no variable, so "x" becomes the default and only an
            // alert is shown. The outer groups do not capture, so TEXT, VAR and DEFAULT are groups
            // 1, 2 and 3, as the properties read them.
            get { return new Regex(@"^PROMPT\s+(?<TEXT>\S+)(?:\s+(?<VAR>\$\S+))?(?:\s+(?<DEFAULT>\S+))?$", RegexOptions.IgnoreCase | RegexOptions.Compiled); }
        }

        /// <summary>
        /// Gets the dialog box prompt text.
        /// </summary>
        public string PromptText
        {
            get
            {
                // Cached only when non-empty, so an empty value is recomputed on each access.
                if (string.IsNullOrEmpty(_promptText))
                {
                    _promptText = Parameters[1].Value ?? string.Empty;
                    // Expanded before reserved characters are restored, the reverse of
                    // DefaultValue, so restoration also acts on text a variable supplies.
                    _promptText = MacroManager.Instance.Player.Variables.ExpandVariables(_promptText);
                    _promptText = StringUtils.RestoreReservedCharacters(_promptText, false);
                }
                return _promptText;
            }
        }

        /// <summary>
        /// Gets the variable name.
        /// </summary>
        public string VarName
        {
            get
            {
                if (string.IsNullOrEmpty(_varName))
                {
                    _varName = Parameters[2].Value ?? string.Empty;
                    _varName = _varName.ToUpperInvariant();
                }
                return _varName;
            }
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                if (string.IsNullOrEmpty(_defaultValue))
                {
                    _defaultValue = Parameters[3].Value ?? string.Empty;
                    _defaultValue = StringUtils.RestoreReservedCharacters(_defaultValue, false);
                    _defaultValue = MacroManager.Instance.Player.Variables.ExpandVariables(_defaultValue);
                }
                return _defaultValue;
            }
        }

        /// <summary>
        /// Invokes the command.
        /// </summary>
        protected override void DoPlay()
        {
            MacroPlayer player = MacroManager.Instance.Player;
            
            // Dialog hook should be suspended
            // otherwise the alert box will be closed immediately.
            var suspended = MacroManager.Instance.DialogHook.IsSuspended;
            // The previous state is saved and restored rather than reset to false, so a hook that
            // was already suspended stays suspended.
            MacroManager.Instance.DialogHook.IsSuspended = true;

            // With no variable, the text is only shown to the user and the answer is ignored.
            if (!string.IsNullOrEmpty(VarName))
            {
                // The host answers through the player's PromptRequested event, as 004's copy of
                // this command asks it.
                var promptArgs = new PromptRequestedEventArgs(PromptText, DefaultValue, true);
                player.OnPromptRequested(this, promptArgs);
                string value = promptArgs.Value;
                // Only $VAR1 to $VAR3 are mapped, to the slots {{!VAR1}} to {{!VAR3}} read. Any
                // other name discards the answer.
                switch (VarName.ToUpperInvariant())
                {
                    case "$VAR1":
                        player.Variables.Vars[1] = value;
                        break;
                    case "$VAR2":
                        player.Variables.Vars[2] = value;
                        break;
                    case "$VAR3":
                        player.Variables.Vars[3] = value;
                        break;
                }
            }
            else
            {
                player.OnPromptRequested(this, new PromptRequestedEventArgs(PromptText, DefaultValue, false));
            }

            // Resume normal dialog hook operation.
            MacroManager.Instance.DialogHook.IsSuspended = suspended;
        }

        /// <summary>
        /// Defines constants for the <see cref="PromptCommand"/> class.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// The command's name.
            /// </summary>
            public const string CommandName = "PROMPT";
        }
    }
}

using System;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Exceptions;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Implements command 'ONSECURITYDIALOG'
    /// </summary>
    public class OnSecurityDialogCommand : Command
    {
        private string _button;
        private bool? _continue;
        private static DialogHook _hookedDialogHook;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public OnSecurityDialogCommand()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnSecurityDialogCommand"/> class.
        /// </summary>
        /// <param name="arguments">The unparsed command arguments.</param>
        public OnSecurityDialogCommand(string arguments)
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
            // BUTTON is required and CONTINUE is optional, each one run of non-space characters.
            // Case is ignored for the keywords only, not for the values read later.
            get { return new Regex(@"^ONSECURITYDIALOG\s+BUTTON=(?<BUTTON>\S+)(\s+CONTINUE=(?<CONTINUE>\S+))?$", RegexOptions.IgnoreCase | RegexOptions.Compiled); }
        }

        /// <summary>
        /// Gets the dialog button.
        /// </summary>
        public string Button
        {
            get
            {
                if (_button == null)
                {
                    // Computed once and cached, and a missing BUTTON becomes empty rather than
                    // null. A value assigned through the setter is returned without expansion or
                    // uppercasing.
                    _button = Parameters["BUTTON"].Value ?? string.Empty;
                    _button = MacroManager.Instance.Player.Variables.ExpandVariables(_button);
                    // Uppercased after expansion, so text supplied by a variable is normalized
                    // too.
                    _button = _button.ToUpperInvariant();
                }
                return _button;
            }
            set
            {
                _button = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the macro should be continued or not.
        /// </summary>
        public bool Continue
        {
            get
            {
                // Read again on every access, so _continue only holds the last result.
                string value = Parameters["CONTINUE"].Value;
                // YES and NO are accepted in any case, like the pattern, and an absent CONTINUE
                // means YES.
                switch (value?.ToUpperInvariant())
                {
                    case null:
                    case "":
                    case "YES":
                        _continue = true;
                        break;
                    case "NO":
                        _continue = false;
                        break;
                    default:
                        throw new BadParameterException(string.Format(Constants.MsgInvalidContinueParam, value));
                }
                return _continue.Value;
            }
        }

        /// <summary>
        /// Invokes the command.
        /// </summary>
        protected override void DoPlay()
        {
            DialogHook hook = MacroManager.Instance.DialogHook;
            SecurityDialogParams dialogParams = hook.DialogSettings.SecurityDialogParams;
            // The settings are written to the shared hook state before any handler is attached,
            // so the preset answer applies even when CONTINUE is YES.
            dialogParams.EnablePlayback = true;
            dialogParams.DialogResult = DialogResultHelper.ToDialogResult(Button);
            dialogParams.Continue = Continue;
            if (!Continue && _hookedDialogHook != hook)
            {
                // With CONTINUE=NO, closing the security dialog stops the macro through a deferred
                // exception, since the hook's DialogClosed event runs on the dialog's own thread,
                // while the current settings still disallow continuing. The handler is added once
                // per dialog hook.
                _hookedDialogHook = hook;
                hook.DialogClosed += (sender, args) =>
                {
                    if (args.DialogType == valdaNia.Core.DialogManager.Entities.Enums.DialogType.Security
                        && hook.DialogSettings.SecurityDialogParams.Continue == false)
                    {
                        hook.MacroManager.Player.DeferredException = new MacroAbortException();
                    }
                };
            }
        }

        /// <summary>
        /// Defines constants for the <see cref="OnSecurityDialogCommand"/> class.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// The command's name.
            /// </summary>
            public const string CommandName = "ONSECURITYDIALOG";

            /// <summary>
            /// The message indicating that the POS parameter has an invalid value.
            /// </summary>
            public const string MsgInvalidPosParam = "POS parameter must be a positive integer number";

            /// <summary>
            /// The message indicating that the <see cref="OnSecurityDialogCommand.Continue"/> parameter has an unsupported value.
            /// </summary>
            public const string MsgInvalidContinueParam = "{0} value of the CONTINUE parameter is not supported";
        }
    }
}

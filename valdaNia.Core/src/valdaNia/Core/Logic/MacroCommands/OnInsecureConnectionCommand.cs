/*
 * Applies the ACTION and CONTINUE arguments to the dialog hook's insecure-connection parameters.
 * This decides how a later security dialog is answered. With CONTINUE=NO it also attaches, once
 * per dialog hook, a close handler that can abort the macro.
 */
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Exceptions;
using JetBrains.Annotations;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class OnInsecureConnectionCommand : Command
    {
        private string _disallow;
        private bool? _continue;
        /// <summary>
        /// Static, so all instances share it; it records which hook already has the close handler,
        /// which stops duplicate handlers when the command plays again.
        /// </summary>
        private static DialogHook _hookedDialogHook;

        /// <summary>
        /// Emmits name of current command
        /// </summary>
        [NotNull]
        public override string Name => "ONINSECURECONNECTION";

        /// <summary>
        /// Gets regex formatted in compliance with syntax
        /// </summary>
        [NotNull]
        protected override Regex Regex => new Regex(@"^\s*ONINSECURECONNECTION\s+ACTION=(?<action>(YES|NO))\s+CONTINUE=(?<continue>(YES|NO))$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public string Disallow
        {
            get
            {
                // The cache is tested for null rather than empty, so an empty expanded value is
                // also cached; the value is upper-cased before being turned into a dialog result.
                if (_disallow == null)
                {
                    _disallow = GetMatches()["action"].Value ?? string.Empty;
                    _disallow = MacroManager.Instance.Player.Variables.ExpandVariables(_disallow, false);
                    _disallow = _disallow.ToUpperInvariant();
                }

                return _disallow;
            }
        }

        public bool Continue
        {
            get
            {
                // Not cached: every read parses the matched group again and overwrites _continue;
                // the regex allows only YES or NO here.
                switch (GetMatches()["continue"].Value.ToUpperInvariant())
                {
                    case "YES":
                        _continue = true;
                        break;
                    case "NO":
                        _continue = false;
                        break;
                    default:
                        throw new BadParameterException(string.Format("CONTINUE={0}", _continue));
                }

                return _continue.Value;
            }
        }

        protected override void DoPlay()
        {
            DialogHook dialogHook = MacroManager.Instance.DialogHook;
            SecurityDialogParams securityDialogParams = dialogHook.DialogSettings.InsecureConnectionParams;
            securityDialogParams.EnablePlayback = true;
            // ACTION=YES or NO becomes the dialog result, with the buttons used in their normal
            // order.
            securityDialogParams.DialogResult = Disallow.ToDialogResult();
            securityDialogParams.Continue = Continue;
            securityDialogParams.InvertButtons = false;

            // With CONTINUE=NO, any later security dialog closing aborts the macro, through a
            // deferred exception since the close handler runs on the dialog's own thread, while the
            // current settings still disallow continuing. The handler is added once per dialog hook.
            if (!Continue && _hookedDialogHook != dialogHook)
            {
                // The hook is compared by reference, so a new hook instance gets its own handler.
                // The handler reads the current settings each time, so a later CONTINUE=YES stops
                // the abort without removing the handler.
                _hookedDialogHook = dialogHook;
                dialogHook.DialogClosed += (sender, e) =>
                    {
                        if (e.DialogType == DialogManager.Entities.Enums.DialogType.Security
                            && dialogHook.DialogSettings.InsecureConnectionParams.Continue == false)
                        {
                            dialogHook.MacroManager.Player.DeferredException = new MacroAbortException();
                        }
                    };
            }
        }
    }
}

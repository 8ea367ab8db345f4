/*
 * Stores the answer for a certificate selection dialog. On play it writes the chosen certificate,
 * the button to press and an enable flag into the dialog hook's certificate settings. The settings
 * come from the command parameters with variables expanded. Each is cached on first read, so later
 * variable changes do not affect a command that has already been evaluated.
 */
using System;
using System.Text.RegularExpressions;

using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class OnCertificateDialogCommand : Command
    {
        public static class Constants
        {
            public const string CommandName = "ONCERTIFICATEDIALOG";

            public const string MsgInvalidCertificateParam = "C parameter must be a positive integer number, empty string or *";
        }

        #region Constructors

        public OnCertificateDialogCommand() : base()
        {
        }

        public OnCertificateDialogCommand(string arguments) : base(arguments)
        {
        }

        #endregion

        #region Command Base Members

        public override string Name
        {
            get { return Constants.CommandName; }
        }

        protected override Regex Regex
        {
            // RegexConstants' pattern, "C=n BUTTON=x": Parameters[1] is the certificate number and
            // Parameters[2] the button, as the properties read them.
            get { return new Regex(RegexConstants.OnCertificateDialogCommand, RegexOptions.Compiled | RegexOptions.IgnoreCase); }
        }

        #endregion

        #region Settings

        /// <summary>
        /// Gets | sets certificate number to selected. (One-based)
        /// </summary>
        private int? certificateNumber = null;
        /// <summary>
        /// Non-numeric, zero or negative values throw BadParameterException. The stored number
        /// stays one-based and DoPlay subtracts one, so C=3 selects index 2 and * selects index 0.
        /// </summary>
        public int CertificateNumber
        {
            get
            {
                if (certificateNumber == null)
                {
                    var checkBox = Parameters[1].Value ?? "";
                    checkBox = MacroManager.Instance.Player.Variables.ExpandVariables(checkBox);

                    int result;
                    // As the message says, an empty value or * picks the first certificate, the
                    // dialog's default.
                    if (checkBox.Length == 0 || checkBox == "*")
                        result = 1;
                    else if (!int.TryParse(checkBox, out result) || result <= 0)
                        throw new BadParameterException(Constants.MsgInvalidCertificateParam);

                    certificateNumber = result;
                }
                return certificateNumber ?? 0;
            }
            set { certificateNumber = value; }
        }


        private string button = null;
        /// <summary>
        /// Upper-cased after expansion, so ok and OK give the same text. An empty value becomes the
        /// OK button constant. Because the cached value is never null afterwards, the expansion
        /// happens only once.
        /// </summary>
        public string Button
        {
            get
            {
                if (button == null)
                {
                    button = Parameters[2].Value ?? string.Empty;
                    button = MacroManager.Instance.Player.Variables.ExpandVariables(button);
                    button = button.ToUpperInvariant();

                    if (button.Length == 0)
                        button = valdaNia.Core.Constants.MsgOkButton;
                }
                return button;
            }
            set { button = value; }
        }


        private string content = null;
        /// <summary>
        /// Read from Parameters[5] with reserved characters restored, variables expanded and
        /// whitespace trimmed. An empty result is cached too, since only null triggers a read.
        /// </summary>
        public string Content
        {
            get
            {
                if (content == null)
                {
                    content = Parameters[5].Value ?? string.Empty;
                    content = StringUtils.RestoreReservedCharacters(content, false);
                    content = MacroManager.Instance.Player.Variables.ExpandVariables(content);
                    content = content.Trim();
                }
                return content;
            }
        }

        #endregion

        protected override void DoPlay()
        {
            var dialogHook = MacroManager.Instance.DialogHook;
            var securityDialogParams = dialogHook.DialogSettings.CertificateDialogParams;

            // Converts the one-based number into the zero-based index the settings hold. The
            // button text is turned into a dialog result through DialogResultHelper.
            securityDialogParams.SelectedCertificate = CertificateNumber - 1;
            securityDialogParams.EnablePlayback = true;
            securityDialogParams.DialogResult = DialogResultHelper.ToDialogResult(Button);
        }
    }
}

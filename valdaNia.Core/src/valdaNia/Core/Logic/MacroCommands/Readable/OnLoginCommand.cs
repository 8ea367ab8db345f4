/*
 * Prepares the hook's login dialog answer from an ONLOGIN macro line: user name, password, an OK
 * result and a retry flag. The pattern comes from RegexConstants. Each value is read from its
 * captured group on first use, cached, and then written by DoPlay into the shared
 * LoginDialogParams. When the player's encryption mode is not No, the password is decrypted on
 * first read.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Entities.Enums;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class OnLoginCommand : Command
	{
		public static class Constants
		{
			public const string CommandName = "ONLOGIN";

			public const string MsgInvalidPosParam = "POS parameter must be a positive integer number";

			public const string MsgEncryptionNotSupported = "Encryption is not supported in this OS. {0}";
		}

		#region Fields

		private string userNameValue;
		private string passwordValue;

		#endregion

		#region Constructors

		public OnLoginCommand() { }

		public OnLoginCommand(string arguments) : base(arguments) { }

		#endregion

		#region Parameters

		public override string Name
		{
			get { return Constants.CommandName; }
		}

		protected override Regex Regex
		{
			get
			{
				return new Regex(RegexConstants.OnLoginCommand, RegexOptions.IgnoreCase | RegexOptions.Compiled);
			}
		}

		public string UserName
		{
			get
			{
				if(userNameValue == null)
				{
					// Reserved characters are restored, then variables are expanded, then
					// whitespace is trimmed; the cached value lets later reads skip this work.
					userNameValue = Parameters["user"].Value ?? String.Empty;
					userNameValue = StringUtils.RestoreReservedCharacters(userNameValue, false);
					userNameValue = MacroManager.Instance.Player.Variables.ExpandVariables(userNameValue);
					userNameValue = userNameValue.Trim();
				} 
				return userNameValue;
			}
		} // UserName

		public string Password
		{
			get
			{
				if(passwordValue == null)
				{
					passwordValue = Parameters["password"].Value ?? String.Empty;
					passwordValue = StringUtils.RestoreReservedCharacters(passwordValue, false);
					passwordValue = MacroManager.Instance.Player.Variables.ExpandVariables(passwordValue);
					passwordValue = passwordValue.Trim();

					// Decrypt password
					if(MacroManager.Instance.Player.EncryptionPasswordMode != EncryptionPasswordMode.No)
					{
						try
						{
							passwordValue = Encryption.DecryptPassword(passwordValue);
						}
							#region Exceptions
						catch (PlatformNotSupportedException ex)
						{
							// When the OS lacks encryption support, a warning box reports it and
							// playback goes on with an empty password instead of stopping.
							MessageBox.Show(String.Format(Constants.MsgEncryptionNotSupported,ex.Message),
								AssemblyHelper.AssemblyProduct,
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
							passwordValue = String.Empty;
						} // catch
						catch (Exception ex)
						{
							// Any other decryption failure stops playback as a
							// MacroPlaybackException with code -1220.
							throw new MacroPlaybackException(this, ex.Message, -1220, false);
						}
							#endregion
					} // if
				} // if
				return passwordValue;
			}
		} // Password

		public bool Retry
		{
			// Only an explicit NO, in any case, turns retry off; any other value counts as yes.
			get { return !Parameters["retry"].Value.EqualsNoCase("NO");}
		} // Retry

		#endregion

		#region DoPlay

		protected override void DoPlay()
		{
			DialogHook dialogHook = MacroManager.Instance.DialogHook;

			var parameters = dialogHook.DialogSettings.LoginDialogParams;

			parameters.EnablePlayback = true;
			parameters.UserName = UserName;
			parameters.Password = Password;
			// The login dialog is always answered with OK; only the credentials and the retry flag
			// vary.
			parameters.DialogResult = DialogResult.OK;
			parameters.Retry = Retry;
		} // DoPlay

		#endregion
	} // OnLoginCommand
}

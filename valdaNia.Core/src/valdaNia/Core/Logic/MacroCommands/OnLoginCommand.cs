/*
 * Parses a login command's user name, password and retry flag and, on play, sets up the dialog
 * hook so that the next login dialog is filled in and confirmed with OK. Each value is read lazily
 * from the regex match and cached. Reserved characters are restored, variables are expanded and
 * the result is trimmed. The password is also decrypted when the player uses an encryption mode.
 * DoPlay writes these values into the shared LoginDialogParams and then starts the credential
 * dialog watcher.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Helpers;
using valdaNia.Core.Loc;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class OnLoginCommand : Command
	{
		public override string Name
		{
			get { return Localization.GetString(42000); }
		}

		protected override Regex Regex
		{
			get { return new Regex(Localization.GetString(42001), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase); }
		}

		public string UserName
		{
			get
			{
				// The cache is checked against null, so an empty result is also cached. Reserved
				// characters are restored before expansion, so characters that come from variable
				// values are not restored.
				if (_userName == null)
				{
					_userName = Matches[Localization.GetString(42002)].Value ?? string.Empty;
					_userName = StringUtils.RestoreReservedCharacters(_userName);

					_userName = MacroManager.Instance.Player.Variables.ExpandVariables(_userName);

					// Trim unnecessary spaces in user name after variables expansion.
					_userName = _userName.Trim();
				}
				return _userName;
			}
		}
		private string _userName;

		public string Password
		{
			get
			{
				if (_password == null)
				{
					_password = Matches[Localization.GetString(42003)].Value ?? string.Empty;
					_password = StringUtils.RestoreReservedCharacters(_password);

					_password = MacroManager.Instance.Player.Variables.ExpandVariables(_password);

					// Trim unnecessary spaces in password after variables expansion.
					_password = _password.Trim();

					// Decrypt password
					if (MacroManager.Instance.Player.EncryptionPasswordMode != EncryptionMode.None)
					{
						try
						{
							_password = Encryption.DecryptPassword(_password);
						}
						catch (PlatformNotSupportedException ex)
						{
							MessageBox.Show(
								string.Format(Localization.GetString(42004), ex.Message),
								AssemblyHelper.AssemblyProduct,
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);

							_password = string.Empty;
						}
						catch (Exception ex)
						{
							throw new Exceptions.MacroPlaybackException(this, ex.Message, -1220);
						}
					}
				}
				return _password;
			}
		}
		private string _password;

		public bool Retry
		{
			get
			{
				// Retry is true unless the matched value equals, ignoring case, the localized
				// string with id 40502.
				return !StringUtils.EqualsNoCase(Matches[Localization.GetString(42005)].Value, Localization.GetString(40502));
			}
		}

		protected override void DoPlay()
		{
			var dialogHook = MacroManager.Instance.DialogHook;
			var loginDialogParams = dialogHook.DialogSettings.LoginDialogParams;

			loginDialogParams.EnablePlayback = true;

			loginDialogParams.UserName = UserName;
			loginDialogParams.Password = Password;
			loginDialogParams.DialogResult = DialogResult.OK;
			loginDialogParams.Retry = Retry;

			// The handler is attached before watching starts, so a dialog that appears right after
			// StartWatching still stops the watcher. When there is no watcher, nothing is started
			// or stopped.
			dialogHook.DialogShow += (sender, e) =>
			{
				e.DialogHook.IECredentialXamlDialogWatcher?.StopWatching();
			};

			dialogHook.IECredentialXamlDialogWatcher?.StartWatching();
		}
	}
}

/*
 * Shows a prompt to the user through the player's PromptRequested event and can store the answer
 * in one of the player's numbered variables. Prompt text, variable name and default value are read
 * lazily from the regex match. While the prompt is open, the dialog hook is suspended and DS
 * playback is uninitialized. The hook's earlier suspension state is restored at the end.
 */
using System;
using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Loc;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class PromptCommand : Command
	{
		#region Properties

		public override string Name
		{
			get { return Localization.GetString(41710); }
		}

		protected override Regex Regex
		{
			get { return new Regex(Localization.GetString(41711), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase); }
		}

		public string PromptText
		{
			get
			{
				// Here variables are expanded before reserved characters are restored, which is
				// the reverse of DefaultValue.
				if (string.IsNullOrEmpty(_prompt))
				{
					_prompt = Matches[Localization.GetString(41712)].Value ?? string.Empty;
					_prompt = MacroManager.Instance.Player.Variables.ExpandVariables(_prompt);
					_prompt = StringUtils.RestoreReservedCharacters(_prompt);
				}
				return _prompt;
			}
		}
		private string _prompt;

		public string VarName
		{
			get
			{
				if (string.IsNullOrEmpty(_varName))
				{
					_varName = Matches[Localization.GetString(41713)].Value ?? string.Empty;
					// The variable name is only upper-cased and is not expanded. Any non-empty
					// value makes DoPlay ask for a result.
					_varName = _varName.ToUpperInvariant();
				}
				return _varName;
			}
		}
		private string _varName;

		public string DefaultValue
		{
			get
			{
				if (string.IsNullOrEmpty(_defaultValue))
				{
					_defaultValue = Matches[Localization.GetString(41700)].Value ?? string.Empty;
					_defaultValue = StringUtils.RestoreReservedCharacters(_defaultValue);
					_defaultValue = MacroManager.Instance.Player.Variables.ExpandVariables(_defaultValue);
				}
				return _defaultValue;
			}
		}
		private string _defaultValue;

		#endregion

		protected override void DoPlay()
		{
			var player = MacroManager.Instance.Player;

			// The current suspension state is saved so that it can be restored at the end instead
			// of being forced to false.
			bool isSuspended = MacroManager.Instance.DialogHook.IsSuspended;
			MacroManager.Instance.DialogHook.IsSuspended = true;
			player.UninitializeDSPlayback(MacroManager.Instance.WebBrowser);

			if (!string.IsNullOrEmpty(VarName))
			{
				string value = string.Empty;
				try
				{
					value = GetPromptText(true);
				}
				catch (UnauthorizedAccessException)
				{
					// A prompt that cannot be shown because access is denied is reported as an
					// unsupported command.
					throw new CommandNotSupportedException(this, Localization.GetString(41714));
				}

				// The slot comes from the "n" group, not from VarName. For example, "3" stores
				// into Vars[3], while "12" or a non-number throws the answer away.
				if (int.TryParse(Matches["n"].Value, out int index) && index >= 0 && index < 10)
					player.Variables.Vars[index] = value;
			}
			else
			{
				try
				{
					GetPromptText(false);
				}
				catch (UnauthorizedAccessException)
				{
					throw new CommandNotSupportedException(this, Localization.GetString(41714));
				}
			}

			MacroManager.Instance.DialogHook.IsSuspended = isSuspended;
		}

		private string GetPromptText(bool needResult)
		{
			var promptArgs = new PromptRequestedEventArgs(PromptText, DefaultValue, needResult);
			MacroManager.Instance.Player.OnPromptRequested(this, promptArgs);

			if (!needResult)
				return string.Empty;

			// Value is read from the same args object after OnPromptRequested returns, so a
			// handler must fill it in before returning.
			return promptArgs.Value;
		}
	}
}

/*
 * Parses the key sequence and macro file for a web page dialog command. DoPlay copies them into
 * the shared WebPageDialogParams so that the dialog hook can play them when such a dialog appears.
 * Both values have reserved characters restored and variables expanded. The keys are also trimmed
 * and cached. A relative macro file path is resolved against the directory of the macro that is
 * currently playing.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using valdaNia.Core.Loc;
using valdaNia.Core.Helpers;
using valdaNia.Core.DialogManager.Entities.DialogParams;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class OnWebPageDialogCommand : Command
	{
		public override string Name
		{
			get { return Localization.GetString(41203); }
		}

		protected override Regex Regex
		{
			get { return new Regex(Localization.GetString(41202), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase); }
		}

		public string Keys
		{
			get
			{
				if (_keys == null)
				{
					_keys = Matches[Localization.GetString(40002)].Value ?? string.Empty;
					_keys = StringUtils.RestoreReservedCharacters(_keys);

					_keys = MacroManager.Instance.Player.Variables.ExpandVariables(_keys);

					// Trim unnecessary spaces in keys after variables expansion.
					_keys = _keys.Trim();
				}
				return _keys;
			}
		}
		private string _keys;

		public string MacroFile
		{
			get
			{
				var player = MacroManager.Instance.Player;
				// The cache check uses IsNullOrEmpty, so an empty parameter is read from the match
				// again on every access.
				if (string.IsNullOrEmpty(_macroFile))
				{
					_macroFile = Matches[Localization.GetString(41200)].Value ?? string.Empty;
					_macroFile = StringUtils.RestoreReservedCharacters(_macroFile);
					_macroFile = player.Variables.ExpandVariables(_macroFile);
				}
				if (string.IsNullOrEmpty(_macroFile))
					return string.Empty;

				// The combined path is stored back into _macroFile, so later reads see a rooted
				// path and skip this step. For example, with the current macro at "D:\m\main" and
				// the value "dlg", the result is "D:\m\dlg". A value set through the setter is
				// also resolved here.
				if (!Path.IsPathRooted(_macroFile))
				{
					var macroFileDir = Path.GetDirectoryName(player.CurrentMacro.FullPath);
					if (!string.IsNullOrEmpty(macroFileDir))
					{
						//Если имя файла содержит путь, то он используется в качестве пути, иначе берется директория макроса
						_macroFile = Path.Combine(macroFileDir, _macroFile);

					}
				}

				return _macroFile;
			}
			set
			{
				_macroFile = value;
			}
		}
		private string _macroFile;

		protected override void DoPlay()
		{
			var webPageDialogParams = MacroManager.Instance.DialogHook.DialogSettings.WebPageDialogParams;
			webPageDialogParams.EnablePlayback = true;
			webPageDialogParams.KeySequence = Keys;
			webPageDialogParams.MacroFile = MacroFile;
		}
	}
}

/*
 * A macro command that reads no parameters of its own. Playing it only calls the player's
 * PausePlayback.
 */
using System.Text.RegularExpressions;
using valdaNia.Core.Loc;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class PauseCommand : Command
	{
		public override string Name
		{
			get { return Localization.GetString(41901); }
		}

		protected override Regex Regex
		{
			get { return new Regex(Localization.GetString(41900), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase); }
		}

		protected override void DoPlay()
		{
			MacroManager.Instance.Player.PausePlayback();
		}
	}
}

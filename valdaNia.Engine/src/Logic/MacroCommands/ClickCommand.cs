using System.Text.RegularExpressions;
using valdaNia.Engine.Exceptions;

namespace valdaNia.Engine.Logic.MacroCommands {
	/// <summary>
	/// Click command
	/// </summary>
	public class ClickCommand : Command {
		public static class Constants {
			public const string CommandName = "CLICK";
			/// <summary>
			/// Message shown to the user whenever a CLICK line is played.
			/// </summary>
			public const string MsgClickCmdNotSupported =
				"Not yet supported in valdaNia 7. "+
                "If you need to use ‘CLICK’, "+
                "please contact support@vendor.example";
		}

		#region Constructors

		public ClickCommand() {
		}

		public ClickCommand(string arguments) : base(arguments) {
		}

		#endregion

		public override string Name {
			get {
				return Constants.CommandName;
			}
		}

		/// <summary>
		/// Regex to check if command string is argument of the command
		/// </summary>
		protected override Regex Regex {
			get {
				return new Regex(Regexes.CLICKCommandRegex,
					RegexOptions.Compiled | RegexOptions.IgnoreCase);
			}
		}

		/// <summary>
		/// Execute Click command
		/// </summary>
		protected override void DoPlay() {
			// CLICK always fails on playback, so any macro reaching it stops with this message.
			throw new MacroPlaybackException(this, Constants.MsgClickCmdNotSupported);
		}
	}
}

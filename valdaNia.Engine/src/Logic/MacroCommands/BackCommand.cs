using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using valdaNia.Engine.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands {
	/// <summary>
	/// Go to previous page from history command
	/// </summary>
	public class BackCommand : Command {
		public static class Constants {
			public const string CommandName = "BACK";
		}

		#region Constructors

		public BackCommand() {
		}

		public BackCommand(string arguments) : base(arguments) {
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
				return new Regex(Regexes.SpaceBlockIgnoreCase,
					RegexOptions.Compiled | RegexOptions.IgnoreCase);
			}
		}

		/// <summary>
		/// Execute Back command
		/// </summary>
		protected override void DoPlay() {
			try {
				MacroManager macroManager = MacroManager.Instance;
				// GoBack throws COMException when there is no earlier page in history, which is
				// caught below.
				macroManager.WebBrowser.GoBack();
				// Blocks until the browser reports the previous page loaded, so the next command
				// sees that page.
				bool complete=WebBrowserWaitHelper.WaitUntilLoaded(MacroManager.Instance.WebBrowser);
			} catch (COMException) {
				// This could happen if there is nothing
				// to go back to.
			}
		}
	}
}

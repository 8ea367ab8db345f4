/*
 * Clears the URL cache and cookies through UrlCacheHelper on a BackgroundWorker, which gets this
 * command as its argument, while DoPlay waits through WebBrowserWaitHelper.WaitUntil for the
 * worker to stop being busy.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using valdaNia.Engine.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands {
	/// <summary>
	/// Delete all cache and cookies
	/// </summary>
	public class ClearCommand : Command {
		public static class Constants {
			public const string CommandName = "CLEAR";
		}

		#region Constructors

		public ClearCommand() {
		}

		public ClearCommand(string arguments) : base(arguments) {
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
		/// Execute clear command
		/// </summary>
		protected override void DoPlay() {
			using (var bgw = new BackgroundWorker()) {
				object commandResult = null;
				bgw.DoWork +=
					delegate(object sender, DoWorkEventArgs e) {
						// The worker gets this command through RunWorkerAsync; any other argument
						// puts an ArgumentNullException into e.Result instead of clearing.
						var command = e.Argument as ClearCommand;
						if (command == null) {
							e.Result = new ArgumentNullException("e.Argument");
							return;
						}
						try {
							UrlCacheHelper.ClearCacheAndCookies();

						} catch (Exception ex) {
							e.Result = ex;
						}
					};

				bgw.RunWorkerAsync(this);
				// IsBusy stays true until the DoWork handler returns, so this condition turns true
				// only after clearing has ended.
				WebBrowserWaitHelper.WaitUntil(() => bgw.IsBusy == false, -1d, true);

				var ex = commandResult as Exception;
				if (ex != null)
					throw ex;
			}
		}
	}
}

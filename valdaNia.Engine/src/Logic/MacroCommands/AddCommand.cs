using System;
using System.Text.RegularExpressions;

namespace valdaNia.Engine.Logic.MacroCommands {
	/// <summary>
	/// Add some what to variable(user or sys)
	/// </summary>
	public class AddCommand : SetCommand {
		public static class Constants {
			public const string CommandName = "ADD";
		}

		#region Constructors

		public AddCommand() {
		}

		public AddCommand(string arguments)
			: base(arguments) {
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
				return new Regex(Regexes.ADDCommandRegex,
					RegexOptions.Compiled | RegexOptions.IgnoreCase);
			}
		}

		/// <summary>
		/// Execute command to add to user variable value of another 
		/// </summary>
		protected override void DoPlay() {
			MacroPlayer player = MacroManager.Instance.Player;
			// The name is upper-cased so the built-in variable names match in any case.
			switch (VarName.ToUpperInvariant()) {
				case Variables.Constants.Var0:
					player.Variables.Vars[0] =
						AddVal(player.Variables.Vars[0], VarValue);
					break;
				case Variables.Constants.Var1:
					player.Variables.Vars[1] =
						AddVal(player.Variables.Vars[1], VarValue);
					break;
				case Variables.Constants.Var2:
					player.Variables.Vars[2] =
						AddVal(player.Variables.Vars[2], VarValue);
					break;
				case Variables.Constants.ExtractedText:
					// ExtractedText is overwritten rather than added to.
					player.ExtractedText = VarValue;
					break;
				default:
					player.Variables[VarName] = AddVal(player.Variables[VarName], VarValue);
					break;
			}
		}

		/// <summary>
		/// Add second argument to the first
		/// </summary>
		private string AddVal(string a, string b) {
			int a_val;
			int b_val;
			// Numeric addition happens only when both sides parse as Int32; e.g. "2" and "3" give
			// "5", while "2" and "x" give "2x".
			if (int.TryParse(a, out a_val) && int.TryParse(b, out b_val)) {
				// The sum is unchecked, so two large values can wrap to a negative number.
				return (a_val + b_val).ToString();
			}
			// A missing value counts as empty, so the result is just the second argument.
			return (a ?? string.Empty) + b;
		}
	}
}

/*
 * Implements STOPWATCH, which starts and stops named timers kept in the player's StopwatchTimers
 * dictionary under the upper-cased ID or LABEL. The regex captures the ID or LABEL keyword, the
 * name (a plain word or a variable reference) and an optional START or STOP. Id and Label each
 * return a value only when their keyword was used, after restoring reserved characters and
 * expanding variables. DoPlay uses the ID path to start or stop a timer, and the LABEL path to add
 * a timer once and record its ElapsedTime straight away.
 */
using System;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Helpers;
using valdaNia.Utils.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
	public class StopwatchCommand : Command
	{
		public static class Constants
		{
			public const string CommandName = "STOPWATCH";
			public const string MsgInvalidIdOrLabel = "Invalid ID or LABEL specified.";
			public const string MsgCannotFindStopwatch = "Cannot find stopwatch with ID or label: \"{0}\".";
			public const string MsgDuplicateStopwatch = "Stopwatch ID or LABEL \"{0}\" already used.";
		}
		// ------------------------------------------------------------------------------
		private string id;
		private string label;

		public StopwatchCommand()
		{
		}

		public StopwatchCommand(string arguments)
			: base(arguments)
		{
		}

		// ==============================================================================
		public override string Name
		{
			get { return StopwatchCommand.Constants.CommandName; }
		}

		// ==============================================================================
		protected override System.Text.RegularExpressions.Regex Regex
		{
			get
			{
				return new System.Text.RegularExpressions.Regex(
					@"STOPWATCH" +
					@"(\s+((?i)ID|LABEL)\s*=\s*" +
					@"((\$#[^#]+#\$)|(\$\{\{[^\{\}]+\}\}\$)|(\$[a-zA-Z_!][a-zA-Z_0-9\-]*)|((\$\[[^\[\]]+\])|(\w+)))\s*" +
					@"(START|STOP)?)",
					System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			}
		}

		// =============================================================
		public bool? Start
		{
			get
			{
				// Returns null when neither START nor STOP was given. DoPlay then decides by
				// whether the timer already exists.
				switch (Parameters["Start"].Value.ToUpperInvariant())
				{
					case "START":
						return true;

					case "STOP":
						return false;

					default:
						return null;
				}
			}
		}

		// =============================================================
		public string Id
		{

			get
			{
				// Filled only when the keyword is ID. For a LABEL line the field stays null and
				// this check runs again on every read.
				if ((id == null) && StringUtils.EqualsNoCase(this.Parameters["ID"].Value, "ID"))
				{
					id = this.Parameters["Id_Label"].Value;
					id = StringUtils.RestoreReservedCharacters(id, false);
					id = MacroManager.Instance.Player.Variables.ExpandVariables(id);
				}

				return id;
			}
		}

		// =============================================================
		public string Label
		{
			get
			{
				// Mirrors Id, filled only when the keyword is LABEL, with the same
				// restore-then-expand order.
				if ((label == null) && StringUtils.EqualsNoCase(this.Parameters["ID"].Value, "LABEL"))
				{
					label = this.Parameters["Id_Label"].Value;
					label = StringUtils.RestoreReservedCharacters(label, false);
					label = MacroManager.Instance.Player.Variables.ExpandVariables(label);
				}

				return label;
			}
		}

		// ==============================================================================
		protected override void DoPlay()
		{
			MacroPlayer player = MacroManager.Instance.Player;

			if (!String.IsNullOrEmpty(this.Id))
			{
				// Stopwatch has ID
				string key = Id.ToUpperInvariant();
				// Keys are upper-cased, so "ID=Load" and "ID=load" refer to the same timer. IDs
				// and labels share this one dictionary, so a label cannot reuse an ID's name.
				bool contains = player.StopwatchTimers.ContainsKey(key);

				// Without START or STOP, the dictionary decides: a new ID starts a timer and an
				// existing one is stopped. An explicit START on an existing ID, or STOP on a
				// missing one, throws.
				if (Start ?? (!contains)) // no START/STOP param or START
				{
					// ---STARTING NEW STOPWATCH---
					if (contains)
					{
						// stopwatch with such ID already exist
						throw new MacroPlaybackException(this, string.Format(Constants.MsgDuplicateStopwatch, this.Id), (int)ErrorCode.EC_MACRO_INVALID_COMMAND);
					}

					player.StopwatchTimers.Add(key, new StopwatchTimer(Id, false));
				}
				else
				{
					// ---STOPPING---
					if (!contains)
					{
						// Cannot stop without starting ID
						throw new MacroPlaybackException(this, string.Format(Constants.MsgCannotFindStopwatch, this.Id), (int)ErrorCode.EC_MACRO_INVALID_COMMAND);
					}

					// The stopped timer stays in the dictionary. A later bare or STOP line for the
					// same ID takes this branch again, while a later START of that ID throws as a
					// duplicate.
					StopwatchTimer timer = player.StopwatchTimers[key];
					timer.Stop();
					player.LastStopwatchTime = timer.ElapsedTime;
				}
			}
			else if (!string.IsNullOrEmpty(this.Label))
			{
				// LABEL
				string key = this.Label.ToUpperInvariant();
				if (player.StopwatchTimers.ContainsKey(key))
				{
					// stopwatch with such LABEL already exist
					throw new MacroPlaybackException(this, string.Format(Constants.MsgDuplicateStopwatch, this.Label), (int)ErrorCode.EC_MACRO_INVALID_COMMAND);
				}

				// Each label can be used only once. The new timer's ElapsedTime is copied to
				// LastStopwatchTime right after the timer is created and added.
				StopwatchTimer timer = new StopwatchTimer(this.Label, true);
				player.StopwatchTimers.Add(key, timer);
				player.LastStopwatchTime = timer.ElapsedTime;
			}
			else
			{
				// Reached when neither Id nor Label yields a non-empty name.
				throw new BadParameterException(Constants.MsgInvalidIdOrLabel);
			}
		}
	}
}

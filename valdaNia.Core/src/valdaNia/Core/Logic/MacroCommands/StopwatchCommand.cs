/*
 * Implements the STOPWATCH macro command, which starts or stops named timers kept in the player's
 * StopwatchTimers dictionary. The regex splits a line into the ID or LABEL keyword, the name and
 * an optional START or END. Id and Label parse and expand the name lazily, and DoPlay uses them to
 * add or stop a timer and to store an elapsed time in LastStopwatchTime. Timer keys are
 * upper-cased so names match regardless of case, while the timer itself gets the original
 * spelling.
 */
using System;
using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class StopwatchCommand : Command
    {
        /// <summary>
        /// Shared by every instance and built on first use by the Regex getter.
        /// </summary>
        private static Regex re;
        private string _id;
        private string _label;

        public override string Name
        {
            get { return "STOPWATCH"; }
        }

        protected override Regex Regex
        {
            get
            {
                // The pattern is built once and reused by every STOPWATCH command; the groups are
                // numbered as the properties read them: 1 ID or LABEL, 2 START|END, 3 the value,
                // as in "STOPWATCH ID=MY_TIMER START".
                return re ?? (re = new Regex(@"^STOPWATCH\s+(?<1>ID|LABEL)=(?<3>.+?)(?:\s+(?<2>START|END))?\s*$",
                                               RegexOptions.CultureInvariant | RegexOptions.IgnoreCase));
            }
        }

        /// <summary>
        /// True if "START" is specified, False if "END", Null otherwise.
        /// </summary>
        public bool? Start
        {
            get
            {
                // An omitted keyword leaves group 2 empty, which falls to the default and yields
                // null, so DoPlay decides from the timer's current state.
                var value = Match.Groups[2].Value.ToUpperInvariant();

                switch (value)
                {
                    case "START":
                        return true;
                    case "END":
                        return false;
                    default:
                        return null;
                }
            }
        }

        public string Id
        {
            get
            {
                // Only one of Id and Label can be non-null, since group 1 is either ID or LABEL.
                // When it is LABEL, _id stays null and this test runs again on each read. Once
                // set, the expanded value is reused.
                if (null == _id && StringUtils.EqualsNoCase(Match.Groups[1].Value, "ID"))
                {
                    // Will be only non-null if ID has a value
                    _id = Match.Groups[3].Value;
                    // Reserved characters are restored first, then variables are expanded on the
                    // result.
                    _id = StringUtils.RestoreReservedCharacters(_id);
                    _id = MacroManager.Instance.Player.Variables.ExpandVariables(_id);
                }
                return _id;
            }
        }

        public string Label
        {
            get
            {
                if (null == _label && StringUtils.EqualsNoCase(Match.Groups[1].Value, "LABEL"))
                {
                    // Parsed the same way as Id: raw group 3, then reserved characters restored,
                    // then variables expanded.
                    _label = Match.Groups[3].Value;
                    _label = StringUtils.RestoreReservedCharacters(_label);
                    _label = MacroManager.Instance.Player.Variables.ExpandVariables(_label);
                }
                return _label;
            }
        }

        protected override void DoPlay()
        {
            var player = MacroManager.Instance.Player;

            // Id is checked first. A name that expands to an empty string fails both checks and
            // ends at the BadParameterException below.
            if (!string.IsNullOrEmpty(Id))
            {
                // STOPWATCH ID=... START|END
                string id = Id.ToUpperInvariant();
                // Keys are upper-cased, so ID=my_timer and ID=MY_TIMER address the same timer.
                bool contains = player.StopwatchTimers.ContainsKey(id);

                // With no START or END, the existing state decides. STOPWATCH ID=A starts timer A
                // on its first run and ends it on later runs, because contains becomes true once
                // the entry is added.
                if (Start ?? !contains)
                {
                    // STOPWATCH ID=MY_TIMER START
                    if (contains)
                        throw new MacroPlaybackException(this, 
                            string.Format("Stopwatch ID '{0}' already started - use 'END' to stop timer and calculate time", Id), -1600);

                    // Create and start new timer
                    player.StopwatchTimers.Add(id, new StopwatchTimer(Id, false));
                }
                else
                {
                    // STOPWATCH ID=MY_TIMER END
                    if (!contains)
                        throw new MacroPlaybackException(this, 
                            string.Format("Stopwatch ID '{0}' not started - use 'START' to create and start timer", Id), -1600);

                    // Grab timer and end it
                    var timer = player.StopwatchTimers[id];
                    // The entry stays in the dictionary after stopping, so a later START with the
                    // same ID throws the already-started error.
                    timer.Stop();
                    player.LastStopwatchTime = timer.ElapsedTime;
                }
            }
            else if (!string.IsNullOrEmpty(Label))
            {
                // STOPWATCH LABEL=... [START | END]
                // LABEL always starts a new timing
                string label = Label.ToUpperInvariant();

                // A label that is already a key throws, including one matching a running ID timer
                // with the same upper-cased name. Nothing in this command removes entries.
                if (player.StopwatchTimers.ContainsKey(label))
                    throw new MacroPlaybackException(this, 
                        string.Format("Stopwatch ID '{0}' already started - use 'END' to stop timer and calculate time", Label), -1600);

                // Create and start new timer
                var timer = new StopwatchTimer(Label, true);
                player.StopwatchTimers.Add(label, timer);

                // Unlike the ID path, the elapsed time is recorded right after the timer is
                // created and added, and any START or END keyword is ignored.
                player.LastStopwatchTime = timer.ElapsedTime;
            }
            else
            {
                // Reached when neither Id nor Label is non-empty after expansion.
                throw new BadParameterException("STOPWATCH command requires ID= or LABEL= parameter.");
            }
        }
    }
}

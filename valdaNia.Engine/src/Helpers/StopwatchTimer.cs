/*
 * Records one named timing for the macro player. It is either a stopwatch started now and ended by
 * Stop, or a label whose span runs from the player's loop start to the moment it was created.
 * ElapsedTime derives the duration from the two nullable timestamps, and both ToString and the
 * stopwatch log read it. Errors in Start and Stop are raised as MacroPlaybackException tied to the
 * player's current command.
 */
using System;
using System.Globalization;
using System.Diagnostics;

using valdaNia.Engine.Logic;
using valdaNia.Engine.Exceptions;

namespace valdaNia.Engine.Helpers
{
    /// <summary>
    /// Represents valdaNia player stopwatch timer.
    /// </summary>
    public class StopwatchTimer
    {
        private string _name;
        private bool _isLabel;
        private bool _isRunning;
        private DateTime? _startTime;
        private DateTime? _endTime;
        
        /// <summary>
        /// StopwatchTimer constructor.
        /// </summary>
        /// <param name="name">Stopwatch ID.</param>
        /// <param name="isLabel">Specifies whether it is a label for execution 
        /// log or a real stopwatch timer.</param>
        public StopwatchTimer(string name, bool isLabel)
        {
            this.Name = name;
            this.IsLabel = isLabel;

            // A label is complete at creation. Its elapsed time is how long the current play loop
            // had run when it was made, and it never counts as running.
            if (isLabel)
            {
                // Adding a label
                this.StartTime = MacroManager.Instance.Player.PlayLoopStartTime;
                this.EndTime = DateTime.UtcNow;
            }
            else
            {
                // Starting a real stopwatch
                this.Start();
            }
        }

        /// <summary>
        /// Gets/sets the stopwatch unique ID.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool IsLabel
        {
            get { return _isLabel; }
            set { _isLabel = value; }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            private set { _isRunning = value; }
        }

        /// <summary>
        /// Protected internal so that the logger can read the raw timestamps for sorting and
        /// output. Null means the timestamp is not set yet.
        /// </summary>
        protected internal DateTime? StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        protected internal DateTime? EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        public TimeSpan ElapsedTime
        {
            get
            {
                // Stays zero until both ends are known, for example for a stopwatch that has not
                // been stopped. Example: start 10:00:00.0 and end 10:00:02.5 give 2.5 seconds.
                if (!StartTime.HasValue || !EndTime.HasValue)
                    return TimeSpan.Zero;

                return EndTime.Value - StartTime.Value;
            }
        }

        #region Overrides

        /// <summary>
        /// Returns string representation of timer.
        /// </summary>
        /// <returns>String representation of timer.</returns>
        public override string ToString()
        {
            // Invariant culture keeps the decimal point fixed, e.g. "load: 2.5".
            return string.Format(CultureInfo.InvariantCulture, 
                "{0}: {1}", 
                new object[] { Name, ElapsedTime.TotalSeconds });
        }

        #endregion

        #region Actions

        protected void Start() 
        {
            // IsRunning is false on a new instance, so this check only matters if Start is reached
            // on a timer that was already started.
            if (IsRunning)
                throw new MacroPlaybackException(
                    MacroManager.Instance.Player.CurrentCommand, 
                    string.Format(Constants.MsgStopwatchAlreadyRunning ,Name),
                    MacroError.IOB_ERROR_INVALID_ADD);

            StartTime = DateTime.UtcNow;
            IsRunning = true;
        }

        public void Stop()
        {
            // Labels have no stop step, because their end time is fixed in the constructor.
            if (IsLabel)
                throw new InvalidOperationException();

            if (!IsRunning)
                throw new MacroPlaybackException(
                    MacroManager.Instance.Player.CurrentCommand,
                    string.Format(Constants.MsgStopwatchNotStarted, Name),
                    MacroError.IOB_ERROR_STOPWATCH_NOT_STARTED);
            
            // IsRunning is left true, so calling Stop again moves EndTime to the later moment.
            EndTime = DateTime.UtcNow;
        }
        #endregion


        public static class Constants
        {
            /// <summary>
            /// The timer Name fills {0}.
            /// </summary>
            public const string MsgStopwatchAlreadyRunning = "Stopwatch with ID or label \"{0}\" is already running.";
            public static string MsgStopwatchNotStarted = LiteralMessages.MsgStopwatchNotStarted;

        }
        
    }
}

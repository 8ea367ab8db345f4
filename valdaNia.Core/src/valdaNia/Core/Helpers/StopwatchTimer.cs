namespace valdaNia.Core.Helpers
{
    using System;
    using System.Globalization;

    using valdaNia.Core.Exceptions;

    /// <summary>
    /// A timer is either a label, fixed at creation from the run start to now, or a running timer
    /// started at creation and ended by Stop.
    /// </summary>
    public class StopwatchTimer
    {
        private string name;
        private bool isLabel;
        private bool isRunning;
        private DateTime? startTime;
        private DateTime? stopTime;
        private object syncRoot = new Object();

        public StopwatchTimer(string name, bool isLabel)
        {
            this.Name = name;
            this.IsLabel = isLabel;

            if (isLabel)
            {
                // A label measures from the run start, so its elapsed time is the time since
                // playback began, e.g. run start 10:00:00 and creation at 10:00:05 give 5 seconds.
                this.SetStartTime(Logic.MacroManager.Instance.Player.PlayLoopStartTime);
                this.SetEndTime(DateTime.UtcNow);
                this.SetIsRunning(false);
            }
            else
            {
                this.Start();
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public bool IsLabel
        {
            get
            {
                return this.isLabel;
            }

            set
            {
                this.isLabel = value;
            }
        }

        public bool IsRunning
        {
            get
            {
                return this.isRunning;
            }
        }

        private void SetIsRunning(bool isRunning)
        {
            this.isRunning = isRunning;
        }

        protected internal DateTime? StartTime
        {
            get
            {
                return this.startTime;
            }
        }

        private void SetStartTime(DateTime? time)
        {
            this.startTime = time;
        }

        protected internal DateTime? EndTime
        {
            get
            {
                return this.stopTime;
            }
        }

        private void SetEndTime(DateTime? time)
        {
            this.stopTime = time;
        }

        public TimeSpan ElapsedTime
        {
            get
            {
                // A timer still running has no end time and so reports zero elapsed.
                if (!this.StartTime.HasValue || !this.EndTime.HasValue)
                    return TimeSpan.Zero;

                return this.EndTime.Value - this.StartTime.Value;
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "\"{0}\",,{1}", this.Name, this.ElapsedTime.TotalSeconds);
        }

        protected void Start()
        {
            lock (this.syncRoot)
            {
                // Start is reached only from the constructor, so this check matters only for
                // subclasses calling it again.
                if (this.IsRunning)
                    throw new MacroPlaybackException(Logic.MacroManager.Instance.Player.CurrentCommand, string.Format("Stopwatch with ID='{0}' has already been started.", this.Name), -1610);

                this.SetStartTime(DateTime.UtcNow);
                this.SetIsRunning(true);
            }
        }

        public void Stop()
        {
            lock (this.syncRoot)
            {
                // Labels have a fixed end time and cannot be stopped.
                if (this.IsLabel)
                    throw new InvalidOperationException();

                // A second Stop raises a playback error instead of moving the end time.
                if (!this.IsRunning)
                    throw new MacroPlaybackException(Logic.MacroManager.Instance.Player.CurrentCommand, string.Format(StopwatchTimerResources.STOPWATCH_ALREADY_STOPPED, this.Name), -1620);

                this.SetEndTime(DateTime.UtcNow);
                this.SetIsRunning(false);
            }
        }

        private static class StopwatchTimerResources
        {
            public static string STOPWATCH_ALREADY_STOPPED = "Stopwatch with ID='{0}' has already been stopped.";
        }
    }
}

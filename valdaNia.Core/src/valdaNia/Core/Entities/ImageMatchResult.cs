namespace valdaNia.Core.Entities
{
    /// <summary>
    /// a structure holding along dimensions data multiple matches of the same screen (image/color) search
    /// </summary>
    public class ImageMatchResult
    {
        /// <summary>
        /// If the operation was successful, aborted, or failed.
        /// </summary>
        public valdaNia.Core.Entities.Enums.ImageMatchStatus Status;

        /// <summary>
        ///    The result specific values like position, size, speed, center, match
        ///    or exception message in case of error.
        /// </summary>
        public string Message;

        /// <summary>
        ///    How long the image matching took.
        /// </summary>
        public System.TimeSpan Duration;

        /// <summary>
        /// Holds one entry per match of the same search; the array is stored as given, not copied.
        /// </summary>
        private valdaNia.Core.Entities.ImageMatchData[] _data;

        public ImageMatchResult()
        {
        }

        /// <summary>
        /// All four values are stored unchecked, so data may be null or empty, for instance when
        /// the search failed or was aborted.
        /// </summary>
        public ImageMatchResult(string message, valdaNia.Core.Entities.Enums.ImageMatchStatus status,
            System.TimeSpan duration, valdaNia.Core.Entities.ImageMatchData[] data)
        {
            (this.Message) = (message);
            (this.Status) = (status);
            (this.Duration) = (duration);
            (this.Data) = (data);
        }

        /// <summary>
        /// The getter returns the stored array itself, so callers that change its elements change
        /// this result.
        /// </summary>
        public valdaNia.Core.Entities.ImageMatchData[] Data
        {
            get
            {
                return this._data;
            }
            set
            {
                (this._data) = (value);
            }
        }
    }
}

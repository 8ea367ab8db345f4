namespace valdaNia.Core.Loc
{
    /// <summary>
    /// The lookup of the program's hidden string table (command keywords, patterns and messages
    /// by id). The table itself is not part of the sources, so nothing is decoded here: every
    /// lookup gives a marker naming the id that was asked for, which matches no macro text.
    /// </summary>
    public class Localization
    {
        private const string TableAbsent = "(string table absent: {0})";

        public static string GetString(int id)
        {
            return string.Format(TableAbsent, id);
        }

        /// <summary>
        /// Message for a command that needs a page when the browser has none.
        /// </summary>
        public string CommandFailedNotInitialized
        {
            get { return string.Format(TableAbsent, nameof(CommandFailedNotInitialized)); }
        }
    }
}

namespace valdaNiaEditor
{
    /// <summary>
    /// This class holds the commons constants in the valdaNiaEditor program.
    /// </summary>
    internal static class CommonConstants
    {
        /// <summary>
        /// The name of this application
        /// </summary>
        public const string ProductName = "valdaNiaEditor";
        /// <summary>
        /// The name of the company
        /// </summary>
        public const string CompanyName = "Priveren";
    }
}

namespace valdaNia.Properties
{
    /// <summary>
    /// Message texts of the encryption helper (the resource class it reads).
    /// </summary>
    public static class Resources
    {
        /// <summary>An encrypted text that is in none of the known formats, or a wrong password.</summary>
        public static string UNKNOWN_FORMAT => "The encrypted text has an unknown format or the password is wrong.";
    }
}

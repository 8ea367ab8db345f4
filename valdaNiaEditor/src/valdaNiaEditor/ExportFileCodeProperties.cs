namespace valdaNiaEditor
{
    /// <summary>
    /// What an untitled tab holding exported code is written in (its file extension, such as "cs"
    /// or "java") and the theme it was last highlighted with; kept per tab title.
    /// </summary>
    internal class ExportFileCodeProperties
    {
        public ExportFileCodeProperties(string language, string theme)
        {
            Language = language;
            Theme = theme;
        }

        public string Language { get; private set; }
        public string Theme { get; set; }
    }
}

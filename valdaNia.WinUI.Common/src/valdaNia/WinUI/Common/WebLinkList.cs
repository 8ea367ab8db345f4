namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// Page names of the help and wiki links the controls open (through UrlFormatHelper).
    /// </summary>
    internal static class WebLinkList
    {
        internal const string KnowledgeBase_TextExtract = "EXTRACT";
        internal const string Wiki_TextExtract = "EXTRACT";
    }
}

namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// Kind of a node of the macro tree. MacroNode.SortChildren orders by these values, so
    /// directories come first.
    /// </summary>
    public enum MacroNodeType
    {
        Directory,
        Macro,
        Playlist
    }
}

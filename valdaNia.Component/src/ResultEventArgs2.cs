using System;

/// <summary>
/// Event arguments carrying a result item.
/// </summary>
public sealed class ResultEventArgs2 : EventArgs
{
    private ItemDescriptor result;

    /// <summary>
    /// Returns the result item.
    /// </summary>
    public ItemDescriptor GetResult()
    {
        // May be null if no result has been set.
        return result;
    }

    /// <summary>
    /// Sets the result item.
    /// </summary>
    public void SetResult(ItemDescriptor value)
    {
        result = value;
    }
}

using System;

/// <summary>
/// Event arguments carrying an enabled flag.
/// </summary>
public sealed class FlagEventArgs3 : EventArgs
{
    private bool enabled;

    /// <summary>
    /// Gets the enabled flag.
    /// </summary>
    public bool GetEnabled()
    {
        // False unless set; the setter is private.
        return enabled;
    }

    private void SetEnabled(bool value)
    {
        enabled = value;
    }
}

namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// SET !REPLAYSPEED: the three named delays, or Custom for a delay given in seconds.
    /// </summary>
    public enum PlaybackSpeed
    {
        Slow,
        Medium,
        Fast,
        Custom
    }
}

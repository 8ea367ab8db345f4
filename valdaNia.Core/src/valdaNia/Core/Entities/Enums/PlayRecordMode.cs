namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// The play/record state of the macro manager. The hosts were written against different
    /// names for the same states, so each state carries all of them: None/Idle/NORMAL,
    /// Playing/Play, PlaybackPaused/Pause, Recording/Record, RecordPaused/RecordPause, and
    /// Debug/DSREPLAY for the Direct Screen replay that the sidebar drives itself.
    /// </summary>
    public enum PlayRecordMode
    {
        None = 0,
        Idle = None,
        NORMAL = None,
        Playing = 1,
        Play = Playing,
        PlaybackPaused = 2,
        Pause = PlaybackPaused,
        Recording = 3,
        Record = Recording,
        RecordPaused = 4,
        RecordPause = RecordPaused,
        Debug = 5,
        DSREPLAY = Debug
    }
}

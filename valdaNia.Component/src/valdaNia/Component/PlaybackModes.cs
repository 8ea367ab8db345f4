/*
 * Enum of playback states; Idle is zero, so a default-initialized value reads Idle.
 */
namespace valdaNia.Component
{
    public enum PlaybackModes
    {
        Idle,
        Playing,
        Paused
    }
}

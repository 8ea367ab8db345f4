/*
 * Recording modes: AllCommands is 0, the default, and MouseClicks is 1.
 */
namespace valdaNia.Core.Entities.Enums
{
    public enum DSRecordMode
    {
        AllCommands,                        // =0
        MouseClicks                         // =1
    }
}

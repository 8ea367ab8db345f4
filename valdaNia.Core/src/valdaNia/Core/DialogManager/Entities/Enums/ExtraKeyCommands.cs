/*
 * Special key codes; CloseDialog and Wait are negative, and ExtendedKey is 256.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum ExtraKeyCommands
    {
        CloseDialog = -1,
        Wait = -2,
        ExtendedKey = 256
    }
}

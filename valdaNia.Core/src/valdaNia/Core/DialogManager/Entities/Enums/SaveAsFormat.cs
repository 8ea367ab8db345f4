/*
 * All shares value 1 with Mht, so the two compare equal; UseDefault is -1.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum SaveAsFormat
    {
        UseDefault = -1,
        Cpl = 0,
        Mht = 1,
        Htm = 2,
        Txt = 3,
        All = 1
    }
}

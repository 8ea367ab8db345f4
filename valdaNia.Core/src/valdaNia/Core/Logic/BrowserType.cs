/*
 * The fixed integer values matter because the native record and replay calls receive them as ints.
 */
namespace valdaNia.Core.Logic
{
    public enum BrowserType : int
    {
        IE6 = 0,
        IE7OrAbove = 1,
        FF = 2,
        BuiltIn = 3,
        UnSupported = 4,
    }
}

/*
 * Host application kinds; Unknown aliases NotInitialized, so an unset value of 0 reads as both.
 */
namespace valdaNia.Core.Entities.Enums
{
    public enum HostAppType
    {
        NotInitialized = 0,
        Unknown = NotInitialized,
        valdaNiaBrowser = 1,
        IEPluginOld = 2,
        IEPluginNew = 3,
        valdaNiaSidebar = 4,
        valdaNiaComponent = 5,
        FirefoxPluginOld = 6
    }
}

namespace valdaNia.WinUI.Common.Entities.Enums
{
    /// <summary>
    /// Outcome of an activation run: the [RETCODE] names ipsactive.exe writes to its log, parsed by
    /// name, and the failures IpsactiveActivator finds before or around the run.
    /// </summary>
    public enum IpsactiveError
    {
        SUCCESSFUL_ACTIVATION = 0,
        Unknown,
        INSTALLDIR_NOT_SET,
        LICENSE_NOFILE,
        IpsactiveNotInstalled
    }
}

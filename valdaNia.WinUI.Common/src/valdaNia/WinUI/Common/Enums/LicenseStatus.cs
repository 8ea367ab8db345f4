namespace valdaNia.WinUI.Common.Enums
{
    /// <summary>
    /// Whether the licence (or the trial) is in force.
    /// </summary>
    public enum LicenseStatus
    {
        Ok = 0,
        Expired
    }
}

using System.ComponentModel;

namespace valdaNia.WinUI.Common.Enums
{
    /// <summary>
    /// The kinds of licence CommonLicenseManager knows. Unregistered (the trial) is the default value,
    /// which the manager reads as "no licence set a mode".
    /// </summary>
    public enum LicenseModes
    {
        [Description("Trial")]
        Unregistered = 0,

        [Description("Evaluation")]
        Evaluation,

        [Description("Freeware")]
        Freeware,

        [Description("Personal Edition")]
        Personal,

        [Description("Professional Edition")]
        Professional,

        [Description("Enterprise Edition")]
        Enterprise,

        [Description("Beta")]
        Beta,

        [Description("Player")]
        Player,

        [Description("iDrone")]
        iDrone
    }
}

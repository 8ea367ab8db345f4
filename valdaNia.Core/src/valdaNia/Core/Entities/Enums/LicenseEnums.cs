using System;

using System.ComponentModel;
namespace valdaNia.Core.Entities.Enums
{
    public enum LicenseModes
    {
        [Description("Trial Version")]
        Unregistered,
        [Description("Free Edition")]
        Freeware,
        [Description("Standard Edition")]
        Home,
        [Description("Standard Edition")]
        Standard,
        [Description("Enterprise Edition")]
        Enterprise,
        [Description("Player")]
        Player,
        [Description("Evaluation Version")]
        Evaluation,
        [Description("Component")]
        Component,
        [Description("OEM Player")]
        OEMPlayer,
        // The editions ApplicationLicenseProvider reads from a key (A, B, D).
        Script,
        Pro,
        Deploy
    }

    public enum LicenseStatuses
    {
        Ok = 0,
        WrongKey,
        V3,
        UpgradeExpired,
        TrialExpired
    }
}

using System.ComponentModel;

namespace valdaNia.Core.Entities.Enums
{
    /// <summary>
    /// Values follow the browser emulation numbers, and Description holds the display text. For
    /// example, IE9Standards is 9999.
    /// </summary>
    public enum BrowserEmulationMode
    {
        /// <summary>
        /// What the embedded browser uses when no emulation value is stored: the IE7 mode.
        /// </summary>
        [Description("IE7")]
        Default = 7000,
        [Description("IE7")]
        IE7 = 7000,
        [Description("IE8")]
        IE8 = 8000,
        [Description("IE8 Standards")]
        IE8Standards = 8888,
        [Description("IE9")]
        IE9 = 9000,
        [Description("IE9 Standards")]
        IE9Standards = 9999,
        [Description("IE10")]
        IE10 = 10000,
        [Description("IE10 Standards")]
        IE10Standards = 10001,
        [Description("IE11")]
        IE11 = 11000,
        [Description("IE11 Standards")]
        IE11Standards = 11001
    }
}

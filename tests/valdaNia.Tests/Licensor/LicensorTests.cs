using System;
using valdaNia.Core;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Logic;
using Xunit;

namespace valdaNia.Tests.Licensor
{
    /// <summary>
    /// The licence rules of the provider the manager creates, in their refusing branches. No real
    /// key is used: here no installation record (the installer's trial dates) exists, and the key
    /// decoder is a stand-in that reads no key.
    /// </summary>
    [Collection("MacroManager")]
    public class LicensorTests
    {
        [Fact]
        public void NoKey_WithoutInstallRecord_FallsBackToFreeware_AndRefusesScripting()
        {
            var licensor = MacroManager.Instance.Licensor;
            licensor.ValidateLicense(string.Empty);

            Assert.Equal(LicenseModes.Freeware, licensor.LicenseMode);
            Assert.False(licensor.IsTrial);
            Assert.False(licensor.CanScript);
            // The fallback is kept as the saved key, so later starts begin as freeware too.
            Assert.Equal("FRW", Settings.Default.LicenseKey);
        }

        [Fact]
        public void KeyTheDecoderCannotRead_IsWrongKey_WithNoEditionOrExpiry()
        {
            var licensor = MacroManager.Instance.Licensor;
            licensor.ValidateLicense("AAAAA-BBBBB-CCCCC-DDDDD-EEEEE-GGGGG");

            Assert.Equal(LicenseStatuses.WrongKey, licensor.LicenseStatus);
            Assert.Equal(LicenseModes.Unregistered, licensor.LicenseMode);
            Assert.Equal(default(DateTime), licensor.ExpiryDate);
        }
    }
}

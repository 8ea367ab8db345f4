using valdaNia.WinUI.Common.Enums;
using valdaNia.WinUI.Common.Helpers;
using Xunit;

namespace valdaNia.Tests.Common
{
    public class CommonLicenseManagerTests
    {
        [Fact]
        public void NoLicenseAndNoTrialStart_IsAnExpiredTrialThatNags()
        {
            // No licence file is set and the installer wrote no trial start date: the manager
            // counts the trial as run out (nothing is written to make it otherwise).
            var manager = CommonLicenseManager.Instance;

            Assert.Equal(LicenseModes.Unregistered, manager.LicenseMode);
            Assert.True(manager.IsTrial);
            Assert.True(manager.NeedsBuy);
            Assert.True(manager.TrialDue < 0);
            Assert.True(manager.NeedsNagScreen);
            Assert.Contains("This trial has expired!", manager.ToString());
        }
    }
}

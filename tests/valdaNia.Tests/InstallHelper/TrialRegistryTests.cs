using System.Resources;
using Xunit;

namespace valdaNia.Tests.InstallHelper
{
    public class TrialRegistryTests
    {
        [Fact]
        public void DecodeValue_EmptyAfterTrim_IsZero()
        {
            // The digit alphabet is a hidden string; an empty value never reaches it.
            Assert.Equal(0, TrialRegistry.DecodeValue("   ", 0x28));
        }

        [Fact]
        public void Start_StopsAtFirstHiddenName_BeforeAnyRegistryAccess()
        {
            // CleanupRegistry opens its key by a hidden name: without the string table the start
            // ends there and CheckTrial is never reached.
            var ex = Assert.Throws<MissingManifestResourceException>(() => TrialRegistry.CleanupRegistry());
            Assert.Contains("684521462", ex.Message);
        }
    }
}

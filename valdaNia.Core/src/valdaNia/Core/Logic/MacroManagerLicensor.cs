using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic
{
    /// <summary>
    /// MacroManager's licence part: the provider the hosts ask for the edition, the trial and
    /// whether scripting is allowed. It is created with the manager.
    /// </summary>
    public partial class MacroManager
    {
        private ApplicationLicenseProvider licensor;

        public ApplicationLicenseProvider Licensor
        {
            get { return licensor; }
        }

        private void SetLicensor(ApplicationLicenseProvider value)
        {
            licensor = value;
        }
    }
}

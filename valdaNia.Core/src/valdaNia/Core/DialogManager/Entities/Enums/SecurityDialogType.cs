/*
 * Lists security dialog kinds with fixed values 0 through 4.
 */
namespace valdaNia.Core.DialogManager.Entities.Enums
{
    public enum SecurityDialogType
    {
        Download = 0,
        SiteCertificate = 1,
        SelectCertificate = 2,
        InsecureItems = 3,
        InsecureConnection = 4
    }
}

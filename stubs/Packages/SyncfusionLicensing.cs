// Stand-in for Syncfusion's license registration (Syncfusion.Licensing): the stand-in controls
// need no license, so the key is not checked and not kept.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}

// Stands in for Syncfusion's licence registration; it keeps the key it is given and judges none valid.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static string _licenseKey;

        /// <summary>Keeps the key for the run; no key is made or accepted here.</summary>
        public static void RegisterLicense(string licenseKey)
        {
            _licenseKey = licenseKey;
        }
    }
}

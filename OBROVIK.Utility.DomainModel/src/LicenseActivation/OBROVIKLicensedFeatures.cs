/*
 * Pairs a Feature string with a FeatureName string.
 */
namespace OBROVIK.Utility.DomainModel.LicenseActivation
{
    public class OBROVIKLicensedFeatures
    {
        public string Feature { get; set; }

        public string FeatureName { get; set; }
    }
}

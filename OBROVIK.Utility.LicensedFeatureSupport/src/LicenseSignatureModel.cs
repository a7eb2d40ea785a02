/*
 * Carries the five licensee fields that are serialized to JSON and hashed when an activation key's
 * signature is checked.
 */
namespace OBROVIK.Utility.LicensedFeatureSupport
{
    public class LicenseSignatureModel
    {
        public string email { get; set; }
        public string companyName { get; set; }
        public string pin { get; set; }
        public string feature { get; set; }
        public string productName { get; set; }
    }
}

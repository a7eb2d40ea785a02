/*
 * One activation entry: the feature to activate, its activation key and PIN, and the company,
 * e-mail and product details that go with it.
 */
namespace OBROVIK.Utility.DomainModel.LicenseActivation
{
    public class LicenseFeatureActivation
    {
        public string FeatureName { get; set; }

        public string ActivationKey { get; set; }

        public string PIN { get; set; }

        public string CompanyName { get; set; }

        public string EmailAddress { get; set; }

        public string ProductName { get; set; }
    }
}

/*
 * Validation response that holds only a FeatureName string.
 */
namespace OBROVIK.Utility.DomainModel.LicenseActivation
{
    public class LicenseValidationResponse
    {
        public string FeatureName { get; set; }
    }
}

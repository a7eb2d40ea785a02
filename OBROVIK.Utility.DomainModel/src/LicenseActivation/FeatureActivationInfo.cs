/*
 * Pairs a feature's name with whether it is activated; the flag property is spelled isActivated in
 * lower camel case.
 */
namespace OBROVIK.Utility.DomainModel.LicenseActivation
{
    public class FeatureActivationInfo
    {
        public string FeatureName { get; set; }

        public bool isActivated { get; set; }
    }
}

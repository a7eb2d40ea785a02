/*
 * Declares the licensed-feature contract: checking whether a feature is active by enum or by
 * display name, matching a submitted key to a feature, activating features for a user, and
 * summarizing all features.
 */
using System;
using OBROVIK.Utility.DomainModel.LicenseActivation;
using OBROVIK.Utility.FeatureSupport;

namespace OBROVIK.Utility.LicensedFeatureSupport
{
    public interface ILicensedFeatureSupport
    {
        FeatureActivationInfo isFeatureActivated(Feature featureName);
        LicenseValidationResponse ValidateLicense(LicenseFeatureValidationRequest licenseFeatureValidationRequest);

        FeatureActivationInfo isFeatureActivated(string featureName);
        Boolean ActivateFeature(LicenseFeatureActivationRequest licenseFeatureActivationRequest, string user);
        GetAllLicensedFeaturesInfo GetFeatureActivationInformation();
    }
}

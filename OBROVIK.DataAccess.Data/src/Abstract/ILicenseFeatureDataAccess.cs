using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.LicenseActivation;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Activated licensed features. Only OBROVIK.Utility.LicensedFeatureSupport uses it, and nothing registers that: no implementation.
    /// </summary>
    public interface ILicenseFeatureDataAccess
    {
        LicenseFeatureActivation GetSpecificLicensedFeatureInfo(string featureName);

        void DeactivateLicensedFeature(string featureName);

        int ActivateFeatures(LicenseFeatureActivation licenseFeatureActivation);

        List<LicenseFeatureActivation> GetAllLicensedFeaturesInfo();
    }
}

/*
 * Summary of licensed features: a count of features available for activation plus per-feature
 * activation entries; the count is stored separately and is not derived from the list.
 */
using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.LicenseActivation
{
    public class GetAllLicensedFeaturesInfo
    {
        public int numberLicensedFeaturesForActivation { get; set; }

        public List<FeatureActivationInfo> featureActivationInfo { get; set; }
    }
}

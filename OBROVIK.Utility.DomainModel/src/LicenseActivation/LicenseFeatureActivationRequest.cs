/*
 * Wraps a sequence of LicenseFeatureActivation entries so that several features can be activated
 * in one request.
 */
using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.LicenseActivation
{
    public class LicenseFeatureActivationRequest
    {
        public IEnumerable<LicenseFeatureActivation> LicenseFeatureActivation { get; set; }
    }
}

/*
 * Source of the features a license enables, as Feature values.
 */
using System.Collections.Generic;

namespace OBROVIK.Utility.FeatureSupport
{
    public interface IFeatureStateProvider
    {
        IEnumerable<Feature> GetAllLicenseFeatures();
    }
}

/*
 * Feature set tiers numbered 0 to 3 in declaration order: P3, P4, P5, PROFESSIONAL.
 */
namespace OBROVIK.Utility.DomainModel.FeatureSupport
{
    public enum FeatureSet
    {
        P3,
        P4,
        P5,
        PROFESSIONAL,
    }
}

/*
 * States a capability can take; Disabled is the enum's default value.
 */
namespace OBROVIK.Utility.FeatureSupport
{
    public enum CapabilityState
    {
        Disabled,
        Enabled,
    }
}

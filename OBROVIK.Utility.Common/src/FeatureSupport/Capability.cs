/*
 * Names of the capabilities a configuration can set to a state.
 */
namespace OBROVIK.Utility.FeatureSupport
{
    public enum Capability
    {
        AlwaysEncryptEndPoints,
    }
}

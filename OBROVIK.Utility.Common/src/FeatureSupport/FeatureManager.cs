/*
 * Holds capability states handed over at construction, such as the map CapabilitiesExtension.Parse
 * builds from configuration, and answers state queries from them.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.FeatureSupport;

namespace OBROVIK.Utility.FeatureSupport
{
    /// <summary>
    /// Feature set and capabilities of a product; a capability not configured is disabled.
    /// </summary>
    public class FeatureManager
    {
        private readonly IDictionary<Capability, CapabilityState> capabilities;

        public FeatureManager(string product, FeatureSet featureSet, string branding, IDictionary<Capability, CapabilityState> capabilities)
        {
            // A null map becomes an empty one, so every later lookup answers Disabled instead of
            // throwing.
            this.capabilities = capabilities ?? new Dictionary<Capability, CapabilityState>();
        }

        public CapabilityState GetCapabilityState(Capability capability)
        {
            // TryGetValue avoids a KeyNotFoundException; e.g. AlwaysEncryptEndPoints on an empty
            // map gives Disabled.
            return capabilities.TryGetValue(capability, out CapabilityState state) ? state : CapabilityState.Disabled;
        }
    }
}

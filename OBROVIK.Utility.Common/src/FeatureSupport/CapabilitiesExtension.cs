using System;
using System.Collections.Generic;

namespace OBROVIK.Utility.FeatureSupport
{
    public static class CapabilitiesExtension
    {
        /// <summary>
        /// Turns the capabilities of the configuration (name: state) into capability states; unknown names are skipped.
        /// </summary>
        public static IDictionary<Capability, CapabilityState> Parse(this IDictionary<string, string> capabilities)
        {
            var result = new Dictionary<Capability, CapabilityState>();
            if (capabilities == null)
                return result;

            foreach (var item in capabilities)
            {
                if (Enum.TryParse(item.Key, true, out Capability capability) && Enum.TryParse(item.Value, true, out CapabilityState state))
                    result[capability] = state;
            }
            return result;
        }
    }
}

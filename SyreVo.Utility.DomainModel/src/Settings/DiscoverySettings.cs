/*
 * Discovery limits with a null-checking copy constructor and self-validation that requires both
 * limits to be positive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Settings
{
    [DataContract(Name = "discoverySettings")]
    public class DiscoverySettings : IValidatableObject
    {
        public DiscoverySettings()
        {
        }

        /// <summary>
        /// Copies both limits into a new instance so the caller doesn't share the source; a null
        /// source throws ArgumentNullException.
        /// </summary>
        public DiscoverySettings(DiscoverySettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            MaxTargets = settings.MaxTargets;
            MaxRanges = settings.MaxRanges;
        }

        [DataMember(Name = "maxTargets")]
        public int MaxTargets { get; set; }

        [DataMember(Name = "maxRanges")]
        public int MaxRanges { get; set; }

        /// <summary>
        /// Validator runs this only after the property-level checks pass. Each failing limit yields
        /// its own result: MaxTargets 0 with MaxRanges 5 gives one message, and both at 0 give two.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            if (MaxTargets <= 0)
            {
                yield return new ValidationResult("\"MaxTargets\" value cannot be less than or equal to zero");
            }

            if (MaxRanges <= 0)
            {
                yield return new ValidationResult("\"MaxRanges\" value cannot be less than or equal to zero");
            }
        }
    }
}

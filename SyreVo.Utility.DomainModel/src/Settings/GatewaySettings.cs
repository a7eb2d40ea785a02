/*
 * Gateway settings with a default factory, a copy-style Assign and validation that forwards to the
 * nested discovery limits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SyreVo.Utility.DomainModel.Settings
{
    [DataContract(Name = "gatewaySettings")]
    public class GatewaySettings : IValidatableObject
    {
        [DataMember(Name = "zeroTonerLevelUsb")]
        [JsonConverter(typeof(StringEnumConverter))]
        public OnOffType ZeroTonerLevelUsb { get; set; }

        [Required]
        [DataMember(Name = "discovery")]
        public DiscoverySettings Discovery { get; set; }

        /// <summary>
        /// Returns a fresh instance on each call, with toner level ON and discovery limits of 200
        /// targets and 10 ranges, both of which pass DiscoverySettings validation.
        /// </summary>
        public static GatewaySettings GetDefaultValue()
        {
            return new GatewaySettings
            {
                ZeroTonerLevelUsb = OnOffType.ON,
                Discovery = new DiscoverySettings() { MaxTargets = 200, MaxRanges = 10 }
            };
        }

        public void Assign(GatewaySettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            ZeroTonerLevelUsb = settings.ZeroTonerLevelUsb;

            // A null source Discovery leaves the current one untouched; otherwise a copy is made,
            // so the two objects don't share it.
            if (settings.Discovery != null)
            {
                Discovery = new DiscoverySettings(settings.Discovery);
            }
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            // ValidationContext rejects a null object, but when Discovery is null Required fails
            // first and Validator then skips this method.
            Validator.TryValidateObject(Discovery, new ValidationContext(Discovery), results, /* Validate all properties */ true);

            return results;
        }
    }
}

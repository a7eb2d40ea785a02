/*
 * Describes one application entry: its name, number, status and version, licensing and trial
 * details, state, manufacturer and a list of categories.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class HYPASApplicationInformation
    {
        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// Kept as a string, so the number is passed through as text and not parsed.
        /// </summary>
        [XmlElement("application_number")]
        public string ApplicationNumber { get; set; }

        /// <summary>
        /// Non-nullable, unlike the enums below, so status is always written.
        /// </summary>
        [XmlElement("status")]
        public ApplicationStatusType Status { get; set; }

        [XmlElement("version")]
        public string Version { get; set; }

        [XmlElement("program_type")]
        public ProgramType? ProgramType { get; set; }

        [XmlElement("license_type")]
        public LicenseType? LicenseType { get; set; }

        [XmlElement("activation_key_required")]
        public ActivationKeyRequiredType? ActivationKeyRequired { get; set; }

        [XmlElement("trial_license_can_be_enabled")]
        public TrialLicenseEnabledType? TrialLicenseEnabled { get; set; }

        [XmlElement("licensed_date")]
        public DateTimeInfo LicensedDate { get; set; }

        /// <summary>
        /// Nullable count: a missing element on read leaves it null, which is distinct from zero.
        /// </summary>
        [XmlElement("remaining_trial_counts")]
        public int? RemainingTrialCounts { get; set; }

        [XmlElement("expiration_date_of_trial")]
        public DateTimeInfo ExpirationDateTrial { get; set; }

        [XmlElement("application_state")]
        public ApplicationStateType? ApplicationState { get; set; }

        [XmlElement("manufacturer")]
        public string Manufacturer { get; set; }

        /// <summary>
        /// Written as repeated application_category elements, one per list entry, with no wrapper
        /// element.
        /// </summary>
        [XmlElement("application_category")]
        public List<ApplicationCategoryType> ApplicationCategory { get; set; }

        /// <summary>
        /// Six ShouldSerialize methods, one per nullable value property, let XmlSerializer skip
        /// each element while its value is null. A new nullable property needs a matching method
        /// named ShouldSerialize plus the exact property name.
        /// </summary>
        public bool ShouldSerializeProgramType()
        {
            return this.ProgramType.HasValue;
        }
        public bool ShouldSerializeLicenseType()
        {
            return this.LicenseType.HasValue;
        }
        public bool ShouldSerializeActivationKeyRequired()
        {
            return this.ActivationKeyRequired.HasValue;
        }
        public bool ShouldSerializeTrialLicenseEnabled()
        {
            return this.TrialLicenseEnabled.HasValue;
        }      
        public bool ShouldSerializeApplicationState()
        {
            return this.ApplicationState.HasValue;
        }    
        public bool ShouldSerializeRemainingTrialCounts()
        {
            return this.RemainingTrialCounts.HasValue;
        }  
    }
}

/*
 * Gathers a device's functional features. Option kits, applications, emulations and option serial
 * numbers are repeated lists, and the Fiery, policy manager and remote maintenance details are
 * single nested blocks.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class FunctionalityInformation
    {
        [XmlElement("option_kit_information")]
        public List<OptionKitInformation> OptionKitInformation { get; set; }

        [XmlElement("hypas_application_information")]
        public List<HYPASApplicationInformation> HYPASApplicationInformation { get; set; }

        [XmlElement("fiery_option_information")]
        public FieryOptionInformation FieryOptionInformation { get; set; }

        [XmlElement("policy_manager_information")]
        public PolicyManagerInformation PolicyManagerInformation { get; set; }

        [XmlElement("emulation_information")]
        public List<EmulationInformation> EmulationInformation { get; set; }

        /// <summary>
        /// Kept as a string, so the version text passes through unparsed.
        /// </summary>
        [XmlElement("hypas_embedded_api_version")]
        public string HyPASEmbededAPIVersion { get; set; }

        /// <summary>
        /// Stays null when the element is missing on read.
        /// </summary>
        [XmlElement("max_hypas_appl_num")]
        public int? MAXHyPASApplicationNumber { get; set; }

        [XmlElement("option_serial_number_information")]
        public List<OptionSerialNumberInformation> OptionSerialNumberInformation { get; set; }

        [XmlElement("remote_maintenance_information")]
        public RemoteMaintenanceInformation RemoteMaintenanceInformation { get; set; }

        [XmlElement("max_hypas_appl_num_for_mobile")]
        public int? MaxHYPASAppNumberMobile { get; set; }

        /// <summary>
        /// XmlSerializer finds this method by its name and omits max_hypas_appl_num while the count
        /// is null. Without it, a null would be written as a nil element.
        /// </summary>
        public bool ShouldSerializeMAXHyPASApplicationNumber()
        {
            return this.MAXHyPASApplicationNumber.HasValue;
        }
        /// <summary>
        /// Same rule for max_hypas_appl_num_for_mobile.
        /// </summary>
        public bool ShouldSerializeMaxHYPASAppNumberMobile()
        {
            return this.MaxHYPASAppNumberMobile.HasValue;
        }
    }
}

/*
 * XML counter-submission settings: polling interval, upload URLs and reporting times. Each
 * ReportingTime entry is written as its own repeated reporting_time element, with no wrapper
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class CounterSubmission {
        [XmlElement("polling_interval")]
        public int? PollingInterval {
            get;
            set;
        }

        /// <summary>
        /// Counter data and consumable data have separate upload URLs; a null URL is left out of
        /// the XML.
        /// </summary>
        [XmlElement("upload_url")]
        public string UploadURL {
            get;
            set;
        }
        
        [XmlElement("upload_url_consumable")]
        public string UploadURLConsumable {
            get;
            set;
        }

        [XmlElement("reporting_time")]
        public List<string> ReportingTime {
            get;
            set;
        }

        /// <summary>
        /// If PollingInterval has default value do not serialize it.
        /// </summary>
        /// <returns>If it has value to serialize.</returns>
        public bool ShouldSerializePollingInterval() {
            return this.PollingInterval.HasValue;
        }
    }
}

/*
 * XML backup entry holding a code and its data types; each data type is written as a repeated
 * data_type element, and the property names match the element names.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class BackupData {
        [XmlElement("code")]
        public string code {
            get;
            set;
        }

        [XmlElement("data_type")]
        public List<BackupDataType> data_type {
            get;
            set;
        }
    }
}

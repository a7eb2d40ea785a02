/*
 * XML pairing of one BackupType with the BackupType values it depends on; the dependent values are
 * written as repeated dependent_data_type elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class BackupDataType {
        [XmlElement("type")]
        public BackupType type {
            get;
            set;
        }

        [XmlElement("dependent_data_type")]
        public List<BackupType> dependent_data_type {
            get;
            set;
        }
    }
}

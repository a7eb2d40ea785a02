/*
 * Lists supported features as repeated supported_feature elements, alongside one backup_data
 * block. A null block is left out when written.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class RemoteMaintenanceInformation
    {
        [XmlElement("supported_feature")]
        public List<RemoteMaintenanceFeatureType> SupportedFeature { get; set; }

        [XmlElement("backup_data")]
        public BackupData BackupData { get; set; }
    }
}

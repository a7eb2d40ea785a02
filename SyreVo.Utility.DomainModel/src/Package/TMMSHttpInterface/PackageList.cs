/*
 * Wraps package records, each written as a repeated package_info element without an inner wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Package.TMMSHttpInterface
{
    public class PackageList
    {
        [XmlElement("package_info")]
        public List<PackageInfo> PackageInfo { get; set; }
    }
}

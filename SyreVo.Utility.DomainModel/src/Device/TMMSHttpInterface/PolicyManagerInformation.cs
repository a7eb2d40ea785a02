/*
 * Lists supported functions as repeated supported_function elements, each parsed into a
 * PolicyManagerFunctionType value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class PolicyManagerInformation
    {
        [XmlElement("supported_function")]
        public List<Enum.PolicyManagerFunctionType> PolicyManagerInformationType { get; set; }
    }
}

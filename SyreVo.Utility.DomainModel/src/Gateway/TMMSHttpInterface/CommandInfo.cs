/*
 * Names a command and carries its parameters, each list item serialized as its own repeated
 * parameter element with no wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class CommandInfo
    {
        [XmlElement("name")]
        public string Name { get; set; }
        [XmlElement("parameter")]
        public List<string> Parameter { get; set; }
    }
}

/*
 * Lists UpdateItemType values, each serialized as its own repeated update element with no
 * enclosing wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class UpdateListEntry
    {
        [XmlElement("update")]
        public List<UpdateItemType> Update { get; set; }
    }
}

/*
 * Root wrapper that serializes consumables as
 * <request><all_consumable>…</all_consumable></request>; the child element, not the root, tells it
 * apart.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    [XmlRoot("request")]
    public class PostConsumablesRequest
    {
        [XmlElement("all_consumable")]
        public ConsumableDetails ConsumableDetails { get; set; }
    }
}

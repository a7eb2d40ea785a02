/*
 * A consumable entry with type, name, capacity and level, repeated as
 * general_consumable_information inside ConsumableDetails.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    public class GeneralConsumable
    {
        [XmlElement("type")]
        public ConsumableType Type { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("max_capacity")]
        public int MaxCapacity { get; set; }

        [XmlElement("level")]
        public int Level { get; set; }

        [XmlElement("colorant")]
        public TonerColorant? Colorant { get; set; }

        /// <summary>
        /// Capacity and level are always written, but colorant appears only when set, so a
        /// consumable with no colorant writes no colorant element.
        /// </summary>
        public bool ShouldSerializeColorant()
        {
            return Colorant.HasValue;
        }
    }
}

/*
 * Describes one input by name, absolute name and an optional capacity.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class InputInformation
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("absolute_name")]
        public string AbsoluteName { get; set; }

        [XmlElement("max_capacity")]
        public int? MaxCapacity { get; set; }

        /// <summary>
        /// Leaves max_capacity out while it is null, unlike ScannerInformation, whose plain int is
        /// always written.
        /// </summary>
        public bool ShouldSerializeMaxCapacity()
        {
            return this.MaxCapacity.HasValue;
        }
    }
}

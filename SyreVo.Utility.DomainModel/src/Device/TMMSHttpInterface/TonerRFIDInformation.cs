/*
 * Holds a toner's identification data: vendor and destination codes, name, lot number, capacity,
 * empty information, refill counter and serial number.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class TonerRFIDInformation
    {
        /// <summary>
        /// XmlSerializer writes and reads byte arrays as base64 text.
        /// </summary>
        [XmlElement("vendor_code")]
        public byte[] VendorCode { get; set; }

        [XmlElement("destination_code")]
        public byte[] DestinationCode { get; set; }

        [XmlElement("toner_name")]
        public string TonerName { get; set; }

        [XmlElement("lot_number")]
        public string LotNumber { get; set; }

        /// <summary>
        /// Unsigned and nullable, so a negative value fails on read and a missing element leaves
        /// null.
        /// </summary>
        [XmlElement("max_capacity")]
        public uint? MaxCapacity { get; set; }

        [XmlElement("empty_information")]
        public byte[] EmptyInformation { get; set; }

        [XmlElement("refill_counter")]
        public uint? RefillCounter { get; set; }

        [XmlElement("serial_number")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Both methods omit their counter element while it is null, so only known counts are sent.
        /// </summary>
        public bool ShouldSerializeRefillCounter()
        {
            return this.RefillCounter.HasValue;
        }
        public bool ShouldSerializeMaxCapacity()
        {
            return this.MaxCapacity.HasValue;
        }
    }
}

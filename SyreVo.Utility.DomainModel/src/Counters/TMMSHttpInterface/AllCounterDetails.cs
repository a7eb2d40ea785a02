using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// All counter details 
    /// </summary>
    public class AllCounterDetails
    {
        /// <summary>
        /// Gets or sets the Device Id.
        /// </summary>
        /// <value>
        /// The Device Id.
        /// </value>
        //$*DataMember name==device_id mappableName=deviceId
        [XmlElement("device_id")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the time .
        /// </summary>
        /// <value>
        /// The Time of the counter.
        /// </value>
        //$*DataMember name==time mappableName=time
        [XmlElement("time")]
        public long Time { get; set; }

        /// <summary>
        /// Gets or sets the accounting counter.
        /// </summary>
        /// <value>
        /// The accounting counter.
        /// </value>
        //$*DataMember name==accounting_counter mappableName=accounting_counter
        [XmlElement("accounting_counter")]
        public AccountingCounter AccountingCounter { get; set; }

        /// <summary>
        /// Gets or sets the device life counter.
        /// </summary>
        /// <value>
        /// The device life counter.
        /// </value>
        //$*DataMember name==device_life_counter mappableName=device_life_counter
        [XmlElement("device_life_counter")]
        public DeviceLifeCounter DeviceLifeCounter { get; set; }

        /// <summary>
        /// Gets or sets the accounting general counter.
        /// </summary>
        /// <value>
        /// The accounting general counter.
        /// </value>
        //$*DataMember name==accounting_general_counter mappableName=accounting_general_counter
        [XmlElement("accounting_general_counter")]
        public AccountingGeneralCounter AccountingGeneralCounter { get; set; }

        /// <summary>
        /// Gets or sets the device unit counter.
        /// </summary>
        /// <value>
        /// The device unit counter.
        /// </value>
        //$*DataMember name==device_unit_counter mappableName=device_unit_counter
        [XmlElement("device_unit_counter")]
        public DeviceUnitCounter DeviceUnitCounter { get; set; }
    }
}

using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Gets or sets the AccountingGeneralFaxCounter.
    /// </summary>
    //$*DataContract name==accounting_fax_counter mappableName==AccountingGeneralFaxCounter
    public class AccountingGeneralFaxCounter
    {
        /// <summary>
        /// $read $write $mock Gets or sets the accounting_fax_sent_counter.
        /// </summary>
        /// <value>
        /// The accounting_fax_sent_counter.
        /// </value>
        //$*DataMember name==accounting_fax_sent_counter
        [XmlElement("accounting_fax_sent_counter")]
        public uint? accounting_fax_sent_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_fax_sent_counter element.
        // If the element exists in XML response it's value is set to accounting_fax_sent_counter otherwise accounting_fax_sent_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_fax_sent_counter()
        {
            return this.accounting_fax_sent_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_fax_received_counter.
        /// </summary>
        /// <value>
        /// The accounting_fax_received_counter.
        /// </value>
        //$*DataMember name==accounting_fax_received_counter
        [XmlElement("accounting_fax_received_counter")]
        public uint? accounting_fax_received_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_fax_received_counter element.
        // If the element exists in XML response it's value is set to accounting_fax_received_counter otherwise accounting_fax_received_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_fax_received_counter()
        {
            return this.accounting_fax_received_counter.HasValue;
        }
    }
}

using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Represents AccountingPrintTotalCounter. 
    /// </summary>
    //$*DataContract name==accounting_print_total_counter mappableName==AccountingPrintTotalCounter
    public class AccountingPrintTotalCounter
    {
        /// <summary>
        /// $read $write $mock Gets or sets the Counter. 
        /// </summary>
        //$*DataMember name==counter
        [XmlElement("counter")]
        public uint Counter { get; set; }
    }
}

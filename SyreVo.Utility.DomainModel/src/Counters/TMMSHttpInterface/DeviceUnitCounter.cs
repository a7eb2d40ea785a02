/*
 * Groups the five unit counter blocks (default, maintenance, feeder, input and stacker) as nested
 * elements, each omitted when its reference is null. The property names match the element names.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    public class DeviceUnitCounter
    {
        [XmlElement("default_unit_counter")]
        public DefaultUnitCounter default_unit_counter { get; set; }

        [XmlElement("maintenance_counter")]
        public MaintenanceUnitCounter maintenance_counter { get; set; }

        [XmlElement("feeder_unit_counter")]
        public FeederUnitCounter feeder_unit_counter { get; set; }

        [XmlElement("input_unit_counter")]
        public InputUnitCounter input_unit_counter { get; set; }

        [XmlElement("stacker_unit_counter")]
        public StackerUnitCounter stacker_unit_counter { get; set; }
    }
}

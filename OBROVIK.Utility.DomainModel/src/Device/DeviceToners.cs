/*
 * Holds a device's toner levels, indexes, capacities and names for black, cyan, magenta and
 * yellow; each field may be null on its own.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>Latest toner levels of a device with the names, indexes and capacities of its containers.</summary>
    public class DeviceToners
    {
        /// <summary>
        /// The first eight properties match DeviceConsumables by name and type.
        /// </summary>
        public int? Black { get; set; }

        public int? Cyan { get; set; }

        public int? Magenta { get; set; }

        public int? Yellow { get; set; }

        public int? BlackTonerIndex { get; set; }

        public int? CyanTonerIndex { get; set; }

        public int? MagentaTonerIndex { get; set; }

        public int? YellowTonerIndex { get; set; }

        /// <summary>
        /// The capacity for each color sits next to its level, but the class does not relate the
        /// two.
        /// </summary>
        public int? MaxCapacityBlack { get; set; }

        public int? MaxCapacityCyan { get; set; }

        public int? MaxCapacityMagenta { get; set; }

        public int? MaxCapacityYellow { get; set; }

        public string BlackTonerName { get; set; }

        public string CyanTonerName { get; set; }

        public string MagentaTonerName { get; set; }

        public string YellowTonerName { get; set; }
    }
}

/*
 * Holds a level and an index for each of black, cyan, magenta and yellow, all nullable, so unset
 * values stay null.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class DeviceConsumables
    {
        public int? Black { get; set; }

        public int? Cyan { get; set; }

        public int? Magenta { get; set; }

        public int? Yellow { get; set; }

        public int? BlackTonerIndex { get; set; }

        public int? CyanTonerIndex { get; set; }

        public int? MagentaTonerIndex { get; set; }

        public int? YellowTonerIndex { get; set; }
    }
}

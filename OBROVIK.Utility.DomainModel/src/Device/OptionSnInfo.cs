/*
 * Pairs a serial number with a Type kept as a raw int, not an enum.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class OptionSnInfo
    {
        public int Type { get; set; }

        public string SerialNumber { get; set; }
    }
}

/*
 * Scanner description with Name, AbsoluteName and an optional MaxCapacity that stays null when not
 * set.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class ScannerInfo
    {
        public string Name { get; set; }

        public string AbsoluteName { get; set; }

        public int? MaxCapacity { get; set; }
    }
}

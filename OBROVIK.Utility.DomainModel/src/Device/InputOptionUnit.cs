/*
 * An input unit's names and its MaxCapacity, which stays null when not set.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class InputOptionUnit
    {
        public string Name { get; set; }

        public string AbsoluteName { get; set; }

        public int? MaxCapacity { get; set; }
    }
}

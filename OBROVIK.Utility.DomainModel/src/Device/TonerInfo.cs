/*
 * Describes one toner: an integer Type, its Name, an optional MaxCapacity and an optional
 * CurentTonerIndex, where the nullable members stay null when not set.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class TonerInfo
    {
        public int Type { get; set; }

        public string Name { get; set; }

        public int? MaxCapacity { get; set; }

        public short? CurentTonerIndex { get; set; }
    }
}

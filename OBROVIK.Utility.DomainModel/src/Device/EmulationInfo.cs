/*
 * Pairs an emulation name with its number; the number is a plain int, so an unset one reads as 0.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class EmulationInfo
    {
        public string Name { get; set; }

        public int EmulationNumber { get; set; }
    }
}

/*
 * Holds an output option unit's Name and AbsoluteName, both plain settable strings.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class OutputOptionUnit
    {
        public string Name { get; set; }

        public string AbsoluteName { get; set; }
    }
}

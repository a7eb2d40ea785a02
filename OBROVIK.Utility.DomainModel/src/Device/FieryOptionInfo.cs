/*
 * Holds an option's Name and AbsoluteName, both plain strings that stay null unless set.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class FieryOptionInfo
    {
        public string Name { get; set; }

        public string AbsoluteName { get; set; }
    }
}

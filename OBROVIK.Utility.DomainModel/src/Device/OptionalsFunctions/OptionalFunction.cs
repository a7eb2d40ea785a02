/*
 * Pairs an OptionalFunctionType with a StatusType value for one optional function.
 */
namespace OBROVIK.Utility.DomainModel.Device.OptionalsFunctions
{
    public class OptionalFunction
    {
        public OptionalFunctionType Type { get; set; }

        public StatusType Status { get; set; }
    }
}

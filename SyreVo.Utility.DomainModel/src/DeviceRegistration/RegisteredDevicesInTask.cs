/*
 * Value-type tally of registered, newly registered and previously registered devices for one task,
 * identified by its integer ID.
 */
namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    public struct RegisteredDevicesInTask
    {
        public int TaskId { get; set; }
        public int Registered { get; set; }
        public int NewlyRegistered { get; set; }
        public int PreviouslyRegistered { get; set; }
    }
}

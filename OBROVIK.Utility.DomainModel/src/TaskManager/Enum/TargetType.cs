namespace OBROVIK.Utility.DomainModel.TaskManager.Enum
{
    /// <summary>
    /// What an operation of a task is run on; the worker gets the same value as its OperationTargetType.
    /// </summary>
    public enum TargetType
    {
        Device = 0,
        Host = 1,
        Address = Host,
        IP_ADDRESS = Host,
        Printer = 2,
        UsbHost = 3,
        Gateway = 4,
        Discovery = 5,
        Service = 6,
        SystemWide = 7
    }
}

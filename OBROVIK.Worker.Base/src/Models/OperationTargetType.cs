namespace OBROVIK.Worker.Base.Models
{
    /// <summary>
    /// Target of an operation; same values as the task's TargetType.
    /// </summary>
    public enum OperationTargetType
    {
        Device = 0,
        IP_ADDRESS = 1
    }
}

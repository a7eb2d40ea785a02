/*
 * How often a trigger fires; ExecuteOnce is zero, the default.
 */
namespace OBROVIK.Utility.DomainModel.TaskManager.Enum
{
    public enum TriggerSettings
    {
        ExecuteOnce
    }
}

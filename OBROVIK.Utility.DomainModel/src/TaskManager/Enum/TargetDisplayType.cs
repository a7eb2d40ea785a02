/*
 * Declares no members, so a variable of this type holds only numbers cast to it, or 0 by default.
 */
namespace OBROVIK.Utility.DomainModel.TaskManager.Enum
{
    public enum TargetDisplayType
    {
    }
}

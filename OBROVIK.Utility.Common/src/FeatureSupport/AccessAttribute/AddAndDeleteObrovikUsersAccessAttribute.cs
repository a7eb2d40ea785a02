using System;

namespace OBROVIK.Utility.FeatureSupport.AccessAttribute
{
    /// <summary>
    /// Marks the actions that add, delete or unlock users. Nothing in the tree tells what edition or capability gates them,
    /// so it lets every request through (the controller's role check and the max-user-count rule still apply).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class AddAndDeleteObrovikUsersAccessAttribute : Attribute
    {
    }
}

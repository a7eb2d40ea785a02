using System;

namespace OBROVIK.Utility.Ioc
{
    /// <summary>
    /// Marks the lifestyle of a component (the activators register it with that lifestyle).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CountableLifestyleAttribute : Attribute
    {
        public CountableLifestyleAttribute(ManagementLifestyle lifestyle)
        {
            Lifestyle = lifestyle;
        }

        public ManagementLifestyle Lifestyle { get; }
    }
}

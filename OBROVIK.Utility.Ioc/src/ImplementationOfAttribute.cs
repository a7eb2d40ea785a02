using System;

namespace OBROVIK.Utility.Ioc
{
    /// <summary>
    /// Marks the service type that a component implements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ImplementationOfAttribute : Attribute
    {
        public ImplementationOfAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }
}

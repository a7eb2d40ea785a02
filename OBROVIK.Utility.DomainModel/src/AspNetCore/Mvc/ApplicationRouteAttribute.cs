using System;
using Microsoft.AspNetCore.Mvc.Routing;
using OBROVIK.Utility.DomainModel.ServiceRegistry;

namespace OBROVIK.Utility.DomainModel.AspNetCore.Mvc
{
    /// <summary>
    /// Routes a controller under the uri name of its service descriptor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationRouteAttribute : Attribute, IRouteTemplateProvider
    {
        public ApplicationRouteAttribute(Type descriptorType)
        {
            Template = ((ApplicationServiceDescriptor)Activator.CreateInstance(descriptorType)).UriName;
        }

        public string Template { get; }

        public int? Order => null;

        public string Name => null;
    }
}

// Stand-in (stubs/Swashbuckle.SwaggerGen) for the old Swashbuckle 6.0 beta attribute: names the example provider
// of an action's request body (documentation only; nothing reads it at run time).
using System;

namespace Swashbuckle.SwaggerGen.Annotations
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class SwaggerRequestExamplesAttribute : Attribute
    {
        public SwaggerRequestExamplesAttribute(Type requestType, Type examplesProviderType)
        {
            RequestType = requestType;
            ExamplesProviderType = examplesProviderType;
        }

        public Type RequestType { get; }

        public Type ExamplesProviderType { get; }
    }
}

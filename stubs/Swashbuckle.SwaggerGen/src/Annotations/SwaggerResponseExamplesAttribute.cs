// Stand-in (stubs/Swashbuckle.SwaggerGen) for the old Swashbuckle 6.0 beta attribute: names the example provider
// of an action's response body (documentation only; nothing reads it at run time).
using System;

namespace Swashbuckle.SwaggerGen.Annotations
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class SwaggerResponseExamplesAttribute : Attribute
    {
        public SwaggerResponseExamplesAttribute(Type responseType, Type examplesProviderType)
        {
            ResponseType = responseType;
            ExamplesProviderType = examplesProviderType;
        }

        public Type ResponseType { get; }

        public Type ExamplesProviderType { get; }
    }
}

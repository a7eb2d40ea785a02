// Stand-in (stubs/Swashbuckle.SwaggerGen) for the old Swashbuckle 6.0 beta attribute: the response of an action
// (status code and body type), handed to MVC's API description, from which Swashbuckle.AspNetCore builds the document.
using System;
using System.Net;
using Microsoft.AspNetCore.Mvc;

namespace Swashbuckle.SwaggerGen.Annotations
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class SwaggerResponseAttribute : ProducesResponseTypeAttribute
    {
        public SwaggerResponseAttribute(HttpStatusCode statusCode)
            : base((int)statusCode)
        {
        }
    }
}

using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Linq;

namespace SyreVo.Main.LauncherCommon
{
    public class FileUploadOperation : IOperationFilter
    {
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // OpenAPI 3 has no "formData" parameters: Swashbuckle already describes IFormFile parameters as a
            // multipart/form-data request body of type file, which is what this filter did for Swagger 2.
        }
    }
}

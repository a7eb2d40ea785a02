using Swashbuckle.Swagger.Model;
using Swashbuckle.SwaggerGen.Generator;
using System.Linq;

namespace SyreVo.Main.LauncherCommon
{
    public class FileUploadOperation : IOperationFilter
    {
        public void Apply(Operation operation, OperationFilterContext context)
        {
            if (operation.Parameters != null)
            {
                operation.Parameters = operation.Parameters.Select(par =>
                {
                    if (par.In.ToLower() == "formfile")
                    {
                        operation.Consumes.Add("multipart/form-data");
                        var nparam = new NonBodyParameter()
                        {
                            Name = par.Name,
                            In = "formData",
                            Description = par.Description,
                            Required = par.Required,
                            Type = "file"
                        };
                        return nparam;
                    }
                    return par;
                }).ToList();
            }
        }
    }
}

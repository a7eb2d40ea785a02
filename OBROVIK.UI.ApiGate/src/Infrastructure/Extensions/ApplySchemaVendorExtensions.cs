/*
 * Swagger schema filter that writes an enum type's member names, in the order Enum.GetNames
 * returns them, into the schema's x-enumNames extension. Clients can then label the enum's values.
 */
using System;
using System.Text.Json.Nodes;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace OBROVIK.UI.ApiGate.Infrastructure.Extensions
{
    /// <summary>
    /// Adds the names of an enum's values to its schema (vendor extension x-enumNames).
    /// </summary>
    public class ApplySchemaVendorExtensions : ISchemaFilter
    {
        public void Apply(IOpenApiSchema schema, SchemaFilterContext context)
        {
            if (context.Type.IsEnum && schema is OpenApiSchema openApiSchema)
            {
                var names = new JsonArray();
                foreach (string name in Enum.GetNames(context.Type))
                    names.Add(name);
                // A fresh schema may have no Extensions dictionary, so one is created first; the
                // indexer overwrites any earlier x-enumNames.
                openApiSchema.Extensions ??= new System.Collections.Generic.Dictionary<string, IOpenApiExtension>();
                openApiSchema.Extensions["x-enumNames"] = new JsonNodeExtension(names);
            }
        }
    }
}

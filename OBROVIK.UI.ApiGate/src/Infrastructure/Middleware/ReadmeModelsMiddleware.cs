using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace OBROVIK.UI.ApiGate.Infrastructure.Middleware
{
    /// <summary>
    /// Stand-in: passes every request on (what it redirects or serves isn't known from its callers).
    /// </summary>
    public class ReadmeModelsMiddleware
    {
        private readonly RequestDelegate next;

        public ReadmeModelsMiddleware(RequestDelegate next)
        {
            this.next = next;
        }

        public Task Invoke(HttpContext context)
        {
            return next(context);
        }
    }
}

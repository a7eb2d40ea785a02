/*
 * Puts the static PostHelper GET and POST calls behind the IPostDiscoveryHelper interface as an
 * instance type. Each method passes its arguments through unchanged and awaits the result.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using OBROVIK.Utility.Communication.Helpers;

namespace SyreVo.Manager.Discovery.Helpers
{
    internal class PostDiscoveryHelper : IPostDiscoveryHelper
    {
        public async Task<T> GetRequest<T>(string url)
        {
            return await PostHelper.GetRequest<T>(url);
        }

        public async Task<R> PostRequestWithResponse<T, R>(string url, T model)
        {
            return await PostHelper.PostRequestWithResponse<T, R>(url, model);
        }

        public async Task<T> GetRequest<T>(string url, Func<string, T> deserializer)
        {
            return await PostHelper.GetRequest<T>(url, deserializer);
        }
    }
}

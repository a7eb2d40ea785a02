/*
 * Contract for typed GET and POST calls by URL, with an optional caller-supplied string
 * deserializer.
 */
using System.Threading.Tasks;

namespace SyreVo.Manager.Discovery.Helpers
{
	internal interface IPostDiscoveryHelper
	{
		Task<T> GetRequest<T>(string url);
		Task<R> PostRequestWithResponse<T, R>(string url, T model);
		Task<T> GetRequest<T>(string url, System.Func<string, T> deserializer);
	}
}

/*
 * Talks to a package server over HTTP with XML bodies. It first exchanges the configured refresh
 * token for an access token, then either lists agent packages and returns the first one or streams
 * a package download to a file. Every request goes through Request, which resolves relative paths
 * against the configured base URL. Request adds the API-level and authorization headers only for
 * that server's URLs, so downloads from other hosts carry no token. The token is cached in a field
 * and is not renewed afterwards.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using Newtonsoft.Json;

using SyreVo.Main.Update.Helpers.Models;
using SyreVo.Main.Update.Dordalix.Abstract;
using SyreVo.Main.Update.Dordalix.Models;
using AccessTokenResponse = SyreVo.Utility.DomainModel.AccessToken.AccessTokenResponse;
using SyreVo.Utility.DomainModel.AccessToken.Enum;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface;
using System;
using System.Threading.Tasks;

namespace SyreVo.Main.Update.Dordalix
{
	internal class DordalixClient : IDordalixClient
	{
		private readonly HttpClient    _http;
		private readonly DordalixSettings   _settings;
		private          AccessTokenResponse _accessToken;

		public DordalixClient(DordalixSettings settings)
		{
			_settings = settings;
			_http     = _settings.Proxy != null ? CreateHttpClientWithProxy() : new HttpClient();
			_http.Timeout = TimeSpan.FromMinutes(5);
		}

		private async Task InitAccessToken()
		{
			// The token is requested only while none is cached. A null response leaves the field
			// null, so the next call asks again.
			if (_accessToken != null)
				return;

			// _accessToken is still null here, so this token request goes out without an
			// Authorization header.
			var response = await RequestXml<AccessTokenResponse>(HttpMethod.Post, "api/auth/token", new AccessTokenRequest
			{
				ClientId     = _settings.AgentId,
				ClientRef    = "NETGATEWAY_AGENT",
				GrantType    = TokenGrantType.refresh,
				RefreshToken = _settings.RefreshToken
			});
			_accessToken = response;
		}

		public async Task<PackageInfo> GetLatestSyreVoPackage()
		{
			await InitAccessToken();

			var packages = await RequestXml<GetPackageResponse>(HttpMethod.Get, "api/packages?type=netgateway_agent");

			if (packages == null || packages.PackageList?.PackageInfo == null || packages.PackageList.PackageInfo.Count == 0)
			{
				throw new Exception("No packages in response");
			}

			// The first list entry is returned unchanged, so the server's ordering decides which
			// package counts as latest.
			return packages.PackageList.PackageInfo[0];
		}

		public async Task DownloadPackage(string url, string saveFile)
		{
			// External download links are fetched without the token. Only URLs on the configured
			// server need it.
			if (IsDordalixUrl(url))
			{
				await InitAccessToken();
			}

			var content = await Request(HttpMethod.Get, url);
			
			var path = Path.GetDirectoryName(saveFile);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			using (var file = File.OpenWrite(saveFile))
			{
				await content.CopyToAsync(file);
			}
		}

		private bool IsDordalixUrl(string url)
		{
			// A relative path such as "api/auth/token" always counts as the server's. An absolute
			// URL counts only if it begins with the configured Url, ignoring case.
			return !url.Contains("://") || url.StartsWith(_settings.Url, StringComparison.InvariantCultureIgnoreCase);
		}

		private async Task<TRes> RequestXml<TRes>(HttpMethod method, string path, object req = null)
		{
			var resp = await Request(method, path, req);
			var respBody = await resp.ReadAsStringAsync();
			return respBody.DeserializeXmlDocument<TRes>();
		}

		private async Task<HttpContent> Request(HttpMethod method, string path, object req = null)
		{
			// Relative resolution replaces the base's last segment unless the base ends with a
			// slash: a base ending in /gw turns api/packages into /api/packages, while /gw/ gives
			// /gw/api/packages.
			var uri = path.Contains("://") ? new Uri(path) : new Uri(new Uri(_settings.Url), path);
			var msg = new HttpRequestMessage(method, uri);
			
			if (IsDordalixUrl(path))
			{
				msg.Headers.Add("X-Api-Level", "2");
				if (_accessToken != null)
				{
					var authorization = $"TmmsAuth access-token=\"{_accessToken.AccessToken}\",client-id=\"{_settings.AgentId}\"";
					msg.Headers.Add("Authorization", authorization);
				}
			}

			if (req != null)
			{
				string reqBody = XmlHelper.SerializeXmlDocument(req);
				
				msg.Content = new StringContent(reqBody, Encoding.UTF8, "text/xml");
			}

			// ResponseHeadersRead returns as soon as headers arrive, so the caller streams the
			// body. A non-success status throws before any content is returned.
			var resp = await _http.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead);
			resp.EnsureSuccessStatusCode();

			return resp.Content;
		}

		private HttpClient CreateHttpClientWithProxy()
		{
			IWebProxy webProxy;
			// Auto-detect, or an incomplete host or port, falls back to the system proxy.
			// Configured credentials are still applied to whichever proxy is chosen.
			if (_settings.ProxyType == DORDALIXConnectionType.AUTO_DETECT ||
			    string.IsNullOrWhiteSpace(_settings.Proxy.Host)      ||
			    _settings.Proxy.Port <= 0)
			{
				webProxy = WebRequest.GetSystemWebProxy();
			}
			else
			{
				webProxy = new WebProxy(_settings.Proxy.Host, _settings.Proxy.Port);
			}

			if (!string.IsNullOrWhiteSpace(_settings.Proxy.User))
			{
				webProxy.Credentials = new NetworkCredential(_settings.Proxy.User, _settings.Proxy.Password);
			}

			var httpClientHandler = new HttpClientHandler
			{
				UseProxy = true,
				Proxy = webProxy,
			};
			return new HttpClient(httpClientHandler);
		}
	}
}

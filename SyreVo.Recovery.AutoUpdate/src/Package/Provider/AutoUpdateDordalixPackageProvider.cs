/*
 * Gets update packages for the agent from DORDALIX through the gateway service. Both public
 * methods request the package list for "netgateway_agent", take the entry with the latest upload
 * time and throw when the request fails or the list is empty. GetLatestPackage downloads that
 * package into memory, and IsNewVersionAvailable compares its version with the installed one.
 */
using SyreVo.Recovery.AutoUpdate.Application;
using SyreVo.Recovery.AutoUpdate.Package.Provider.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface.Enum;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyreVo.Recovery.AutoUpdate.Package.Provider
{
    public class AutoUpdateDordalixPackageProvider : IAutoUpdatePackageProvider
    {
        IGatewayService _gatewayService;
        public AutoUpdateDordalixPackageProvider(IGatewayService gatewayService)
        {
            _gatewayService = gatewayService;
        }

        public async Task<Stream> GetLatestPackage()
        {
            var response =await _gatewayService.GetPackageFromDORDALIX("netgateway_agent").ConfigureAwait(false);

            if (!response.PageResult.Code.Equals(ResultCodeType.Success))
            {
                throw new Exception("Did not successfully receive package information from DORDALIX");
            }

            // Picks the latest by upload time, not by version number; an empty list yields null.
            var latestPackage = response.PackageList.PackageInfo.OrderByDescending(x => x.UploadTime).FirstOrDefault();

            if (latestPackage == null)
            {
                throw new Exception("Package information from DORDALIX was null");
            }

            Stream stream =await _gatewayService.DownloadFileWithAuth(latestPackage.Url);

            var ms = new MemoryStream();
          
            // The network stream is disposed after being copied, and the returned MemoryStream is
            // rewound to position 0 so callers can read it from the start and seek in it.
            using (stream)
            {
                await stream.CopyToAsync(ms);
            }
            ms.Position = 0;

            return ms;
        }

        public async Task<bool> IsNewVersionAvailable(VersionInfo currentVersion)
        {
            if (currentVersion == null)
            {
                // A missing current version reports no update instead of throwing.
                return false;
            }

            var response = await _gatewayService.GetPackageFromDORDALIX("netgateway_agent");

            if (!response.PageResult.Code.Equals(ResultCodeType.Success))
            {
                throw new Exception();
            }

            var latestPackage = response.PackageList.PackageInfo.OrderByDescending(x => x.UploadTime).FirstOrDefault();

            if (latestPackage == null)
            {
                throw new Exception();
            }

            var packageVersion = new VersionInfo(latestPackage.PackageVersion);

            //Update is available only if package version is higher
            //than current version.
            if (currentVersion.CompareTo(packageVersion) == VersionInfo.LT)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private HttpClient CreateHttpClient()
        {
            var handler = new HttpClientHandler();

            // When the gateway supplies no proxy, the connection is direct; otherwise every
            // request goes through that proxy.
            var proxy = _gatewayService.GetProxy();

            if (proxy == null)
            {
                handler.UseProxy = false;
            }
            else
            {
                handler.UseProxy = true;
                handler.Proxy = proxy;
            }
            
            return new HttpClient(handler);
        }

    }
}

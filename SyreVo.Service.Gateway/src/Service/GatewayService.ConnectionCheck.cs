/*
 * Works out the gateway's connection state and caches it in the shared connStatus field with
 * connStatusCacheTime, guarding both with the static _loadLocker. CheckDORDALIXConnection probes
 * again with the agent data request once 20 seconds have passed, and CheckDeviceConnection
 * authenticates again against the device REST URL with the stored refresh token once 300 seconds
 * have passed; both block on these calls inside the lock. A reachable link reads CONNECTED, or
 * CONNECTING while any task is processing, and failures read OFFLINE. The two methods share the
 * same field and timestamp, so a refresh in one also restarts the cache window of the other.
 */
using System;
using System.Threading.Tasks;

using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.DomainModel.Gateway;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.DomainModel.Service;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using OBROVIK.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.AccessToken;
using SyreVo.Utility.DomainModel.AccessToken.Enum;
using SyreVo.Utility.DomainModel.GWSetup;
using Microsoft.Extensions.Logging;
using SyreVo.Utility.Communication.Abstract;
using SyreVo.Utility.Communication;
using KDM.Service.FirmwareUpgrade.Service.Abstract;
using OBROVIK.Utility.Communication.Clients.Abstract;
using System.Net.Http;

using SyreVo.Utility.Communication.Proxy;
using System.Net;
using System.Net.Http.Headers;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Service.Gateway.Service
{
    /// <summary>
    /// Servcice-related to gateway operations
    /// </summary>
    public partial class GatewayService : IGatewayService
    {
        public async Task<GatewayConnectionStatus> CheckDORDALIXConnection()
        {
            try
            {
                lock (_loadLocker)
                {
                    // Within 20 seconds of the last refresh the cached status is mostly reused;
                    // with the cache time at t, a call at t+15s takes this branch and a call at
                    // t+25s refreshes.
                    if (DateTime.Now.Subtract(this.connStatusCacheTime).TotalSeconds < 20)
                    {
                        // An UNKNOWN status still triggers a probe inside the window, but the
                        // cache time stays where it was.
                        if (this.connStatus == GatewayConnectionStatus.UNKNOWN)
                        {
                            var dbGatewaySettings = _gatewayDataAccess.GetGatewayInfo();

                            // With no stored gateway info the status is left unchanged.
                            if (dbGatewaySettings != null)
                            {
                                // A null reply from the agent data request means OFFLINE.
                                var helloRes = GetAgentDataFromDORDALIX().Result;
                                if (helloRes != null)
                                {
                                    this.connStatus = GatewayConnectionStatus.CONNECTED;
                                }
                                else
                                {
                                    this.connStatus = GatewayConnectionStatus.OFFLINE;
                                }
                            }
                        }

                        // Inside the window only the task-processing flag is applied again, moving
                        // between CONNECTED and CONNECTING; OFFLINE stays OFFLINE until the window
                        // expires.
                        if (this.connStatus == GatewayConnectionStatus.CONNECTED || this.connStatus == GatewayConnectionStatus.CONNECTING)
                        {
                            if (_gatewayDataAccess.isAnyTaskProcessing())
                            {
                                this.connStatus = GatewayConnectionStatus.CONNECTING;
                            }
                            else
                            {
                                this.connStatus = GatewayConnectionStatus.CONNECTED;
                            }
                        }
                    }
                    else
                    {
                        // The cache time moves before the probe, so a failing probe still starts a
                        // new 20-second window.
                        this.connStatusCacheTime = DateTime.Now;

                        var dbGatewaySettings = _gatewayDataAccess.GetGatewayInfo();

                        if (dbGatewaySettings != null)
                        {
                            var helloRes = GetAgentDataFromDORDALIX().Result;
                            if (helloRes != null)
                            {
                                this.connStatus = GatewayConnectionStatus.CONNECTED;
                                if (_gatewayDataAccess.isAnyTaskProcessing())
                                {
                                    this.connStatus = GatewayConnectionStatus.CONNECTING;
                                }
                            }
                            else
                            {
                                this.connStatus = GatewayConnectionStatus.OFFLINE;
                            }
                        }
                    }

                }
            }
            catch (HttpRequestException)
            {
                // This falls through to the final return, which yields the same OFFLINE value.
                this.connStatus = GatewayConnectionStatus.OFFLINE;
            }
            catch (Exception)
            {
                this.connStatus = GatewayConnectionStatus.OFFLINE;
                return this.connStatus;
            }

            return this.connStatus;
        }

        public async Task<GatewayConnectionStatus> CheckDeviceConnection()
        {
            try
            {
                lock (_loadLocker)
                {
                    // The window here is 300 seconds; with the cache time at t, a call at t+200s
                    // reuses the cache and a call at t+310s authenticates again.
                    if (DateTime.Now.Subtract(this.connStatusCacheTime).TotalSeconds < 300)
                    {
                        // As in the other check, an UNKNOWN status probes inside the window
                        // without moving the cache time.
                        if (this.connStatus == GatewayConnectionStatus.UNKNOWN)
                        {
                            var dbGatewaySettings = _gatewayDataAccess.GetGatewayInfo();

                            if (dbGatewaySettings != null)
                            {
                                var proxy = GetProxy();
                                var gwClient = KFSGWClient.Create(dbGatewaySettings.DeviceRestURL);
                                gwClient.UpdateAccessTokenCallback = this.UpdateAccessToken;
                                // A refresh-token grant is built from the stored agent id,
                                // CLIENT_REF and the stored refresh token, with the other fields
                                // null.
                                var authRequest = CreateAccessTokenRequest(dbGatewaySettings.AgentId, CLIENT_REF, TokenGrantType.RefreshToken, null, null, null, dbGatewaySettings.RefreshToken);

                                var accessToken = gwClient.Auth(authRequest, proxy, true).Result;
                                if (accessToken != null)
                                {
                                    this.connStatus = GatewayConnectionStatus.CONNECTED;
                                }
                                else
                                {
                                    this.connStatus = GatewayConnectionStatus.OFFLINE;
                                }
                            }
                        }

                        // Inside the window, CONNECTED, CONNECTING and OFFLINE all get a plain GET
                        // to the device REST URL, so OFFLINE can recover before the 300 seconds
                        // pass; UNKNOWN and NOT_REGISTERED skip this step.
                        if (this.connStatus == GatewayConnectionStatus.CONNECTED || this.connStatus == GatewayConnectionStatus.CONNECTING || this.connStatus == GatewayConnectionStatus.OFFLINE)
                        {
                            // The gateway info is read again here; if it is missing, reading its
                            // URL throws, and the general catch turns that into OFFLINE.
                            var dbGatewaySettings = _gatewayDataAccess.GetGatewayInfo();
                            GWProxy proxy = null;

                            #region Create Proxy Settings

                            HttpClientHandler httpClientHandler = new HttpClientHandler();

                            httpClientHandler.UseCookies = false;

                            ConnectionModel gatewayConnectionModel = _gatewayDataAccess.GetGatewayConnectionModel();

                            // Any connection type other than Direct goes through the configured
                            // proxy, and credentials are attached only when both the user name and
                            // the password are non-null.
                            if (gatewayConnectionModel.Type != DORDALIXConnectionType.Direct)
                            {
                                httpClientHandler.UseProxy = true;
                                proxy = new GWProxy(gatewayConnectionModel.Proxy.Uri,
                                                gatewayConnectionModel.Proxy.UserName,
                                                gatewayConnectionModel.Proxy.Password);

                                if (gatewayConnectionModel.Proxy.UserName != null && gatewayConnectionModel.Proxy.Password != null)
                                {
                                    proxy.Credentials = new NetworkCredential(gatewayConnectionModel.Proxy.UserName, gatewayConnectionModel.Proxy.Password);
                                }
                                httpClientHandler.Proxy = proxy;
                            }
                            else
                                httpClientHandler.UseProxy = false;

                            #endregion

                            using (HttpClient client = new HttpClient(httpClientHandler))
                            using (var deviceRegResult = client.GetAsync(dbGatewaySettings.DeviceRestURL).Result)
                            {
                                // A 405 still counts as reachable because the endpoint answered;
                                // any other non-success status throws HttpRequestException, which
                                // makes the result OFFLINE.
                                if (deviceRegResult.StatusCode != HttpStatusCode.MethodNotAllowed)
                                    deviceRegResult.EnsureSuccessStatusCode();

                                if (_gatewayDataAccess.isAnyTaskProcessing())
                                {
                                    this.connStatus = GatewayConnectionStatus.CONNECTING;
                                }
                                else
                                {
                                    this.connStatus = GatewayConnectionStatus.CONNECTED;
                                }
                            }

                        }
                    }
                    else
                    {
                        // The cache time moves before the authentication, so a failed attempt
                        // still starts a new 300-second window.
                        this.connStatusCacheTime = DateTime.Now;

                        var dbGatewaySettings = _gatewayDataAccess.GetGatewayInfo();

                        if (dbGatewaySettings != null)
                        {
                            var proxy = GetProxy();
                            var gwClient = KFSGWClient.Create(dbGatewaySettings.DeviceRestURL);
                            gwClient.UpdateAccessTokenCallback = this.UpdateAccessToken;
                            var authRequest = CreateAccessTokenRequest(dbGatewaySettings.AgentId, CLIENT_REF, TokenGrantType.RefreshToken, null, null, null, dbGatewaySettings.RefreshToken);

                            var accessToken = gwClient.Auth(authRequest, proxy, true).Result;
                            if (accessToken != null)
                            {
                                this.connStatus = GatewayConnectionStatus.CONNECTED;
                                if (_gatewayDataAccess.isAnyTaskProcessing())
                                {
                                    this.connStatus = GatewayConnectionStatus.CONNECTING;
                                }
                            }
                            else
                            {
                                this.connStatus = GatewayConnectionStatus.OFFLINE;
                            }
                        }
                    }


                }
            }
            catch (HttpRequestException e)
            {
                // An HTTP failure returns OFFLINE at once.
                this.connStatus = GatewayConnectionStatus.OFFLINE;
                return this.connStatus;
            }
            catch (Exception e)
            {
                // Only an inner exception whose message is exactly "str_lbl-notfound" sets
                // NOT_REGISTERED; every other failure stores and returns OFFLINE.
                if (e.InnerException != null && e.InnerException.Message == "str_lbl-notfound")
                {
                    this.connStatus = GatewayConnectionStatus.NOT_REGISTERED;
                }
                else
                {
                    this.connStatus = GatewayConnectionStatus.OFFLINE;
                    return this.connStatus;
                }
            }

            // NOT_REGISTERED stays in the field but is reported as OFFLINE; until the 300-second
            // window expires, later calls keep returning OFFLINE, because NOT_REGISTERED skips
            // both the UNKNOWN probe and the GET.
            if (this.connStatus == GatewayConnectionStatus.NOT_REGISTERED)
            {
                return GatewayConnectionStatus.OFFLINE;
            }
            else
            {
                return this.connStatus;
            }
        }
    }
}

/*
 * Wraps a gateway REST API for registering agents and devices, pushing device alerts, consumables,
 * counters and logs, and fetching configuration, packages and reserved tasks. One shared instance
 * is obtained through Create, which also sets the base address that CreateUrl prepends to every
 * relative route. Most calls go through the shared HTTP client and hand it a delegate that runs
 * TokenRefreshCallback. That delegate re-authenticates through Auth, which writes the shared
 * authorization header and reports the new access token through UpdateAccessTokenCallback. Device
 * registration can instead use a separate client with device-specific credentials, mapping server
 * replies onto OperationStatusInfo values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.DistinguishableLogging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.Communication.Routes;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.Communication.Abstract;
using SyreVo.Utility.Communication.Helpers;
using SyreVo.Utility.Communication.Proxy;
using SyreVo.Utility.DomainModel.AccessToken;
using SyreVo.Utility.DomainModel.AccessToken.Enum;
using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.GWSetup.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using OperationStatusInfo = OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatusInfo;

namespace SyreVo.Utility.Communication
{
    /// <summary>
    /// All state lives on one instance shared by every caller. That state is the HTTP client with
    /// its authorization header, the base address and the token callback, so a change made by one
    /// caller is seen by all.
    /// </summary>
    public class KFSGWClient : IKFSGWClient
    {
        #region URL Constants

        /// <summary>
        /// Routes are relative and are appended to the base address by CreateUrl. Placeholders in
        /// braces are filled with string.Replace by the methods that use them.
        /// </summary>
        private const string AUTH_URL = "/api/auth/token";
        private const string AGENT_URL = "/api/agents";
        private const string DEVICE_URL = "/api/devices";
        private const string DEVICE_CONFIG_URL = "/api/device-config";
        private const string ALERT_URL = "/api/devices/{deviceId}/alerts";
        private const string CONSUMABLE_URL = "/api/devices/{deviceId}/consumable";
        private const string COUNTER_URL = "/api/devices/{deviceId}/counters";
        private const string AGENT_CONFIG_URL = "/api/agent-config";
        /// <summary>
        /// Fixes the page size at 1000 and carries agent, state and page placeholders.
        /// GetAgentDevices fills in each page number.
        /// </summary>
        private const string AGENT_DEVICES_URL = "/api/devices/?agent_id={agentId}&state={state}&count=1000&page={page}";
        private const string AGENT_AUDIT_LOG_URL = "/api/agents/{agentId}/logs/audit_log";
        private const string AGENT_LOG_URL = "/api/agents/{agentId}/logs/agent_log";
        private const string PRE_CONFIGURED_URL = "/api/gwconfiguration/";
        private const string DISCOVERED_DEVICES = "/api/agents/{agentId}/discovereddevice";
        private const string PACKAGE_URL = "/api/packages/?type=";
        private const string RESERVED_TASKS_URL = "/api/reservedtask/";
        private const string RESERVED_TASKS_PROGRESS_URL = "/api/reservedtask/";

        #endregion

        /// <summary>
        /// Receives the new access token after a successful re-authentication in
        /// TokenRefreshCallback, and on the shared-client path of
        /// PostDeviceWithOperationStatusInfo.
        /// </summary>
        public Action<string> UpdateAccessTokenCallback { get; set; } = null;

        /// <summary>
        /// Error code that Auth compares against on a 401 reply to decide whether to raise the
        /// gateway reset event.
        /// </summary>
        private const string errCode_BadRefreshToken = "bad-refresh-token";


        /// <summary>
        /// Shared HTTP client whose authorization header is set by Auth and by
        /// GetGatewayConfguration and then reused by every later call on it.
        /// </summary>
        private ICrossServerHttpClient _client;
        /// <summary>
        /// Base address without a trailing slash or backslash; it is set on each call to Create.
        /// </summary>
        private string _DORDALIXDeviceRest;

        /// <summary>
        /// Replaces the shared instance, so later Create calls return this object. When it is not a
        /// KFSGWClient, their url argument is not stored anywhere.
        /// </summary>
        public static void Mock(IKFSGWClient instance)
        {
            _instance = instance;
        }

        /// <summary>
        /// The logger is resolved from the IoC container on first access rather than at
        /// construction.
        /// </summary>
        private readonly Lazy<ILogger<KFSGWClient>> lazyLogger = IoC.Instance().GetLazy<ILogger<KFSGWClient>>();

        private ILogger<KFSGWClient> _logger => lazyLogger.Value;
        private KFSGWClient(ICrossServerHttpClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }
            _client = client;
        }


        private static IKFSGWClient _instance;
        private static object _locker = new object();
        /// <summary>
        /// Lazily builds the single instance with double-checked locking, then overwrites its base
        /// address on every call. The most recent url therefore applies to all holders of the
        /// instance. Trailing separators are trimmed, so a base of "X/" becomes "X" and routes
        /// starting with "/" join cleanly. A null url throws before anything is created or changed.
        /// </summary>
        public static IKFSGWClient Create(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException(nameof(url));
            }
            if (_instance == null)
            {
                lock (_locker)
                {
                    if (_instance == null)
                    {
                        _instance = new KFSGWClient(new CrossServerHttpClient());
                    }
                }
            }
            if (url != null && _instance is KFSGWClient client)
            {
                client._DORDALIXDeviceRest = url.TrimEnd('/', '\\');
            }
            return _instance;

        }




        /// <summary>
        /// The optional mode is appended as a query string. A 200 reply whose body contains
        /// "already-registered-another-group" is not treated as success: it throws with a label key
        /// that names the reason, so the boolean result alone cannot report that case.
        /// </summary>
        public async Task<bool> PostAgent(AgentRegistrationRequest agent, AccessTokenRequest request, string mode = null, GWProxy proxy = null)
        {
            if (agent == null) {
                return false;
            }
            string url = CreateUrl(AGENT_URL);
            if (mode != null)
            {
                url += "?mode=" + mode;
            }
            var result = await _client.Post(url, agent, proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            _logger.LogDebug("The status code returned by PostAgent API is " + result.StatusCode.ToString());
            if (result.StatusCode == HttpStatusCode.OK && result.Content.ReadAsStringAsync().Result.Contains("already-registered-another-group"))
            {
                _logger.LogDebug("Agent already registered to another group");
                _logger.DistinguishableDordalixLogging("PostAgent failed AgentId: " + agent.AgentDetails.AgentId + ". Agent already registered to another group", "");
                throw new HttpRequestException("str_lbl-gateway_already_registered");
            }
            return result.StatusCode == HttpStatusCode.OK;
        }



        /// <summary>
        /// Success is decided by the status code only. A 200 reply whose body lacks "success"
        /// (compared in lower case) is logged as a warning with the serialized request but still
        /// returns true.
        /// </summary>
        public async Task<bool> PostAgentConfigUpdate(AgentConfigUpdateRequest agent, AccessTokenRequest request, string mode = null, GWProxy proxy = null)
        {
            if (agent == null) {
                return false;
            }
            
            var result = await _client.Post(CreateUrl(AGENT_CONFIG_URL), agent, proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            if (result.StatusCode == HttpStatusCode.OK && result.Content != null)
            {
                var res = await result.Content.ReadAsStringAsync();
                if (res != null && !(res.ToLower().Contains("success")))
                {
                    _logger.LogWarning("Unexpected responce " + res + " request " + XMLHelper.Serilize(agent));
                }
            }
            return result.StatusCode == HttpStatusCode.OK;
        }

        public async Task<GetAgentResponse> GetAgent(string id, AccessTokenRequest request, GWProxy proxy = null)
        {
            // CreateUrl concatenates its parts. For an id of "42", the result is the base followed
            // by "/api/agents/42".
            var result = await _client.Get<GetAgentResponse>(CreateUrl(AGENT_URL, "/", id), proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            return result;
        }
        public async Task<GetDeviceResponse> GetDevice(string deviceId, AccessTokenRequest request, GWProxy proxy = null)
        {
            var result = await _client.Get<GetDeviceResponse>(CreateUrl(DEVICE_URL, "/", deviceId), proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            return result;
        }

        public async Task<bool> PostDevice(DeviceRegistrationRequest device, AccessTokenRequest request, string mode = null, GWProxy proxy = null)
        {
            if (device == null) {
                return false;
            }
            string url = CreateUrl(DEVICE_URL);
            if (mode != null)
            {
                url += "?mode=" + mode;
            }
            var result = await _client.Post(url, device, proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            return result.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Registers one device and translates the outcome into an OperationStatusInfo rather than
        /// a boolean. Input without DeviceInfoForRegistration is rejected before any network call.
        /// </summary>
        public async Task<OperationStatusInfo> PostDeviceWithOperationStatusInfo(DeviceRegistrationRequest device, AccessTokenRequest request, string mode = null, GWProxy proxy = null,
            string deviceIndividualAccessToken = null, Action<string, string> updateIndividualTokens = null)
        {
            if (device == null || device.DeviceInfoForRegistration == null)
            {
                return OperationStatusInfo.InvalidInput;
            }

            ICrossServerHttpClient httpClient;
            Action<string, string> updateAccessTokensCallback;
            // With no device-specific token and a refresh-token grant, the shared client and its
            // header are reused, and new tokens are forwarded to UpdateAccessTokenCallback. Only
            // the access token is forwarded; the refresh token is dropped.
            if (string.IsNullOrEmpty(deviceIndividualAccessToken) && request.GrantType == TokenGrantType.RefreshToken)
            {
                httpClient = _client;
                updateAccessTokensCallback = (accessToken, refreshToken) =>
                                             {
                                                 UpdateAccessTokenCallback(accessToken);
                                             };
            }
            else
            {
                // Device-specific credentials get a new client, so their header never replaces the
                // one on the shared client. A refresh-token grant installs the supplied token as
                // the header value directly. Any other grant authenticates first, and a failure is
                // returned without posting.
                httpClient = new CrossServerHttpClient();
                updateAccessTokensCallback = updateIndividualTokens;
                if (request.GrantType == TokenGrantType.RefreshToken)
                {
                    await httpClient.SetAuthHeader(new AuthenticationHeaderValue("TmmsAuth", deviceIndividualAccessToken));
                }
                else
                {
                    var authResult = await AuthenticateHttpClientToPostDevice(httpClient, request, updateAccessTokensCallback, proxy);
                    if (authResult != OperationStatusInfo.Success)
                    {
                        return authResult;
                    }
                }
            }

            string url = CreateUrl(DEVICE_URL);
            if (mode != null)
            {
                url += "?mode=" + mode;
            }
            _logger.LogDebug("PostDeviceWithOperationStatusInfo(): Device ID = '" + LogProtector.Hash(device.DeviceInfoForRegistration.DeviceId)
                + "'. Post device model: " + LogProtector.Protect(XMLHelper.Serilize(device)));

            // The retry delegate re-authenticates the same client that made the request, with the
            // same token callback, rather than going through TokenRefreshCallback.
            var result = await httpClient.Post(url, device, proxy
                , async () =>
                {
                    await AuthenticateHttpClientToPostDevice(httpClient, request, updateAccessTokensCallback, proxy);
                });

            var responseContent = await result.Content.ReadAsStringAsync();
            _logger.LogDebug("PostDeviceWithOperationStatusInfo(): Device ID = '" + LogProtector.Hash(device.DeviceInfoForRegistration.DeviceId)
                + "'. Post device response: [" + result.StatusCode + "] " + LogProtector.Protect(responseContent));

            if (result.StatusCode == HttpStatusCode.OK)
            {
                // Only the first device result in the reply is inspected. Both NotExists and
                // SiteNotSpecified are reported as IncorrectSite.
                var postDeviceResponse = XMLHelper.Deserilize<PostDeviceResponse>(responseContent);
                var deviceResult = postDeviceResponse?.DeviceResult?.FirstOrDefault();

                if (deviceResult == null)
                {
                    return OperationStatusInfo.ResponseError;
                }

                if (deviceResult.Result.Code == ResultCodeType.Success)
                {
                    return OperationStatusInfo.Success;
                }

                if (deviceResult.Result.Code == ResultCodeType.AlreadyExists)
                {
                    return OperationStatusInfo.DeviceAlreadyAdded;
                }

                if (deviceResult.Result.Code == ResultCodeType.UnlessExistsWithOtherID)
                {
                    return OperationStatusInfo.UnlessExistsWithOtherID;
                }

                if (deviceResult.Result.Code == ResultCodeType.NotExists ||
                    deviceResult.Result.Code == ResultCodeType.SiteNotSpecified)
                {
                    return OperationStatusInfo.IncorrectSite;
                }

                return OperationStatusInfo.UnhandledErrorTypeCode;
            }
            // A 400 reply is also reported as IncorrectSite. It is checked before the
            // authentication mapping, which does not handle 400.
            if (result.StatusCode == HttpStatusCode.BadRequest)
            {
                return OperationStatusInfo.IncorrectSite;
            }
            // This runs before the plain Forbidden check. A 403 whose error code is "failed"
            // becomes InvalidCertificate here, and any other 403 falls through to AccessForbidden.
            if (IsAuthenticationErrorOccurred(result, out var authenticationErrorStatus))
            {
                return authenticationErrorStatus;
            }

            if (result.StatusCode == HttpStatusCode.Forbidden)
            {
                return OperationStatusInfo.AccessForbidden;
            }

            return OperationStatusInfo.UnhandledErrorTypeCode;
        }

        /// <summary>
        /// Authenticates the given client and installs a header of the form
        /// access-token="&lt;token&gt;", client-id="&lt;client id&gt;" under the TmmsAuth scheme.
        /// Both new tokens go to the callback. Failures are mapped by
        /// IsAuthenticationErrorOccurred, or reported as UnhandledErrorTypeCode when unmapped.
        /// </summary>
        private async Task<OperationStatusInfo> AuthenticateHttpClientToPostDevice(ICrossServerHttpClient httpClient, AccessTokenRequest request,
            Action<string, string> updateAccessTokensCallback, GWProxy proxy = null)
        {
            var authResult = await httpClient.Post(CreateUrl(AUTH_URL), request, proxy);
            if (authResult.StatusCode == HttpStatusCode.OK)
            {
                string content = await authResult.Content.ReadAsStringAsync();
                var authResponse = XMLHelper.Deserilize<AccessTokenResponse>(content);
                string accessTokenHeader =
                    string.Format("access-token=\"" + authResponse.AccessToken +
                        "\", client-id=\"" + request.ClientId + "\"");
                await httpClient.SetAuthHeader(new AuthenticationHeaderValue("TmmsAuth", accessTokenHeader));
                updateAccessTokensCallback?.Invoke(authResponse.AccessToken, authResponse.RefreshToken);

                return OperationStatusInfo.Success;
            }

            if (IsAuthenticationErrorOccurred(authResult, out var statusInfo))
            {
                return statusInfo;
            }

            return OperationStatusInfo.UnhandledErrorTypeCode;
        }

        /// <summary>
        /// Returns true only when the status maps to something other than Success. A 404 means no
        /// access to the gateway. A 403 counts only when its error code is "failed". A 401 is split
        /// by error code, and a missing error body gives ResponseError. Every other status,
        /// including 200, yields false with statusInfo left at Success.
        /// </summary>
        private bool IsAuthenticationErrorOccurred(HttpResponseMessage responseMessage, out OperationStatusInfo statusInfo)
        {
            statusInfo = OperationStatusInfo.Success;
            if (responseMessage.StatusCode == HttpStatusCode.NotFound)
            {
                statusInfo = OperationStatusInfo.DeviceDoesntHaveAccessToNetgateway;
            }
            else if (responseMessage.StatusCode == HttpStatusCode.Forbidden)
            {
                var errorResponse = XMLHelper.Deserilize<ErrorResponse>(responseMessage.Content.ReadAsStringAsync().Result);

                if (errorResponse?.Code.Equals("failed", StringComparison.OrdinalIgnoreCase) == true)
                {
                    statusInfo = OperationStatusInfo.InvalidCertificate;
                }
            }
            else if (responseMessage.StatusCode == HttpStatusCode.Unauthorized)
            {
                var errorResponse = XMLHelper.Deserilize<ErrorResponse>(responseMessage.Content.ReadAsStringAsync().Result);
                statusInfo = errorResponse == null ? OperationStatusInfo.ResponseError :
                             errorResponse.Code.Equals("bad-password", StringComparison.OrdinalIgnoreCase) ? OperationStatusInfo.BadCredentialsForAccess :
                             errorResponse.Code.Equals("bad-code", StringComparison.OrdinalIgnoreCase) ? OperationStatusInfo.BadClientCode :
                             errorResponse.Code.Equals("user-locked", StringComparison.OrdinalIgnoreCase) ? OperationStatusInfo.Locked :
                             OperationStatusInfo.UnhandledErrorTypeCode;
            }

            return statusInfo != OperationStatusInfo.Success;
        }

        public async Task<PostDeviceResponse> PostDeviceConfigUpdate(DeviceConfigUpdateRequest device, AccessTokenRequest request, GWProxy proxy = null)
        {
            if (device == null) return null;
            var result = await _client.Post<DeviceConfigUpdateRequest, PostDeviceResponse>(CreateUrl(DEVICE_CONFIG_URL), device, proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            return result;
        }


        /// <summary>
        /// On 401 or 403 it always throws an HttpRequestException whose message is "str_lbl-"
        /// followed by the server error code. The one exception is the "failed" code with the
        /// admin-privileges message, which becomes "str_lbl-unauthorizeduser". A 404 throws
        /// "str_lbl-notfound", and any other non-200 status returns null.
        /// </summary>
        public async Task<AccessTokenResponse> Auth(AccessTokenRequest request, GWProxy proxy = null, bool raiseGWReset = true, bool resetPassword = false)
        {
            if (request == null) return null;
            var res = await _client.Post(CreateUrl(AUTH_URL), request, proxy);
            if (res.StatusCode == HttpStatusCode.Unauthorized || res.StatusCode == HttpStatusCode.Forbidden)
            {
                var err = XMLHelper.Deserilize<ErrorResponse>(await res.Content.ReadAsStringAsync());
                // A rejected refresh token, with raiseGWReset left true, triggers the gateway
                // reset event before the exception is thrown.
                if (raiseGWReset && res.StatusCode == HttpStatusCode.Unauthorized && err?.Code == errCode_BadRefreshToken)
                {
                    RaiseGWResetEvent();
                }
                if (err?.Code == "failed" && err.Message == "Administrative privileges are required.")
                {
                    throw new HttpRequestException("str_lbl-" + "unauthorizeduser");
                }
                throw new HttpRequestException("str_lbl-" + err?.Code);
            }
            else if (res.StatusCode == HttpStatusCode.NotFound)
            {
                throw new HttpRequestException("str_lbl-" + "notfound");
            }
            else if (res.StatusCode == HttpStatusCode.OK)
            {
                string content = await res.Content.ReadAsStringAsync();
                var model = XMLHelper.Deserilize<AccessTokenResponse>(content);
                // When resetPassword is true, the token model is returned but the shared client's
                // header is left untouched.
                if (!resetPassword)
                {
                    string accessTokenHeader =
                    string.Format("access-token=\"" + model.AccessToken +
                        "\", client-id=\"" + request.ClientId + "\"");
                    await _client.SetAuthHeader(new AuthenticationHeaderValue("TmmsAuth", accessTokenHeader));
                }

                return model;
            }
            else
            {
                return null;
            }
        }

        public async Task<bool> PostAlerts(PostAlertRequest alerts, string deviceId, AccessTokenRequest request, GWProxy proxy = null)
        {
            if (alerts == null) {
                return false;
            }
            var postUrl = CreateUrl(ALERT_URL);
            // The device id is substituted into the route template. A 404 reply is raised as
            // DeviceNotRegisteredException, so callers can tell an unknown device from other
            // failures, which return false.
            postUrl = postUrl.Replace("{deviceId}", deviceId);
            _logger.LogDebug("PostAlerts(): Device ID = '" + LogProtector.Hash(deviceId)
                + "'. Post alerts model: " + LogProtector.Protect(XMLHelper.Serilize(alerts)));
            var postResponse = await _client.Post(postUrl, alerts, proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            
            if (postResponse.StatusCode == HttpStatusCode.NotFound)
            {
                throw new DeviceNotRegisteredException();
            }
            var content = await postResponse.Content.ReadAsStringAsync();
            _logger.LogDebug($"PostAlerts() on '{postUrl}' Device ID ='{LogProtector.Hash(deviceId)}' is completed with {postResponse.StatusCode} status code. {LogProtector.Protect(content)}");
            return postResponse.StatusCode == HttpStatusCode.OK;
        }

        public async Task<bool> PostConsumables(PostConsumablesRequest consumables, string deviceId, AccessTokenRequest request, GWProxy proxy = null)
        {
            if (consumables == null) {
                return false;
            }
            var postUrl = CreateUrl(CONSUMABLE_URL);
            postUrl = postUrl.Replace("{deviceId}", deviceId);
            _logger.LogDebug("PostConsumables(): Device ID = '" + LogProtector.Hash(deviceId)
                + "'. Post consumables model: " + LogProtector.Protect(XMLHelper.Serilize(consumables)));
            var postResponse = await _client.Post(postUrl, consumables, proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            if (postResponse.StatusCode == HttpStatusCode.NotFound)
            {
                throw new DeviceNotRegisteredException();
            }
            var content = await postResponse.Content.ReadAsStringAsync();
            _logger.LogDebug($"PostConsumables() on '{postUrl}' Device ID ='{LogProtector.Hash(deviceId)}' is completed with {postResponse.StatusCode} status code. {LogProtector.Protect(content)}");
            return postResponse.StatusCode == HttpStatusCode.OK;
        }

        public async Task<bool> PostCounters(PostCountersRequest counters,string deviceId, AccessTokenRequest request, GWProxy proxy = null)
        {
            if (counters == null) {
                return false;
            }
            var postUrl = CreateUrl(COUNTER_URL);
            postUrl = postUrl.Replace("{deviceId}", deviceId);
            _logger.LogDebug("PostCounters(): Device ID = '" + LogProtector.Hash(deviceId)
                + "'. Post counters model: " + LogProtector.Protect(XMLHelper.Serilize(counters)));

            var response = await _client.Post(postUrl, counters, proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                throw new DeviceNotRegisteredException();
            }
            var content = await response.Content.ReadAsStringAsync();
            _logger.LogDebug($"PostCounters() to '{postUrl}' Device ID ='{LogProtector.Hash(deviceId)}' is completed with [{response.StatusCode}] status code. {LogProtector.Protect(content)}");
            return response.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Fetches page 1 to learn the totals, then requests the remaining pages concurrently and
        /// appends their entries to the first page's list. For example, 2500 records at page size
        /// 1000 gives ceil(2.5) = 3 pages, so pages 2 and 3 are requested together. The state
        /// defaults to "managed".
        /// </summary>
        public async Task<List<DeviceListEntry>> GetAgentDevices(string agentId, AccessTokenRequest request, string state = null, GWProxy proxy = null)
        {
            if (state == null)
            {
                state = "managed";
            }
            var notPagedUrl = CreateUrl(AGENT_DEVICES_URL).Replace("{agentId}", agentId).Replace("{state}", state);
            var url = notPagedUrl.Replace("{page}", "1");
            var result = await _client.Get<GetAgentDevicesResponse>(url, proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            var results = result.DeviceList.DeviceListEntry;
            int pages = (int)Math.Ceiling((double)result.PageResult.TotalRecords / (double)result.PageResult.PageSize);

            if (pages > 1)
            {
                await Task.WhenAll(Enumerable.Range(2, pages - 1)
                    .Select(pageNumber =>
                    {
                        var pageUrl = notPagedUrl.Replace("{page}", pageNumber.ToString());
                        return _client.Get<GetAgentDevicesResponse>(pageUrl, proxy,
                            async () => { await TokenRefreshCallback(request, proxy); })
                            .ContinueWith(t =>
                            {
                                // The continuations can run in parallel, so appends to the shared
                                // list are serialized with a lock. The entries from later pages
                                // appear in completion order, not page order.
                                lock (results)
                                {
                                    results.AddRange(t.Result.DeviceList.DeviceListEntry);
                                }
                            });
                    }).ToArray());
            }

            return results;
        }

        public async Task<bool> PostAgentAuditLog(string agentId, MemoryStream file, AccessTokenRequest request, GWProxy proxy)
        {
            if (file == null || string.IsNullOrEmpty(agentId))
            {
                return false;
            }
            string filename = string.Empty;
            // The file name is the prefix plus the current UTC time as 14 digits (year through
            // second). It is sent as form field "file" with content type application/zip.
            filename = string.Format("GatewayAuditLog-{0}", DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            var url = CreateUrl(AGENT_AUDIT_LOG_URL);
            url = url.Replace("{agentId}", agentId);
            var result = await _client.PostFile(url, file, filename, "file", "application/zip", proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            _logger.LogDebug("The status code returned by PostAuditLog API is " + result.StatusCode.ToString());
            return result.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Unlike the audit-log upload, a zero-length stream is refused here, and each rejected
        /// input is logged as a warning.
        /// </summary>
        public async Task<bool> PostAgentLog(string agentId, MemoryStream file, AccessTokenRequest request, GWProxy proxy)
        {
            if (file == null || file.Length == 0)
            {
                _logger.LogWarning("PostAgentLog: Attempt to post an empty file");
                return false;
            }
            if (string.IsNullOrEmpty(agentId))
            {
                _logger.LogWarning("PostAgentLog: Empty agent id");
                return false;
            }
            
            var filename = string.Format("GatewayAgentLog-{0}", DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            var url = CreateUrl(AGENT_LOG_URL);
            url = url.Replace("{agentId}", agentId);
            var result = await _client.PostFile(url, file, filename, "file", "application/zip", proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            _logger.LogDebug("The status code returned by PostAgentLog API is " + result.StatusCode.ToString());
            return result.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// The header sent here carries only the client id, with no access token, and is set on the
        /// shared client before posting. There is no refresh delegate. Error replies throw
        /// label-keyed exceptions in the same way as Auth.
        /// </summary>
        public async Task<GatewayConfigurationResponse> GetGatewayConfguration(GatewayConfigurationRequest request, string agentId, GWProxy proxy = null)
        {
            if (request == null)
            {
                return null;
            }
            string accessTokenHeader = string.Format("client-id=\"" + agentId + "\"");

            await _client.SetAuthHeader(new AuthenticationHeaderValue("TmmsAuth", accessTokenHeader));
            var result = await _client.Post(CreateUrl(PRE_CONFIGURED_URL), request, proxy);
            if (result.StatusCode == HttpStatusCode.Unauthorized || result.StatusCode == HttpStatusCode.Forbidden)
            {
                var err = XMLHelper.Deserilize<ErrorResponse>(await result.Content.ReadAsStringAsync());
                throw new HttpRequestException("str_lbl-" + err?.Code);
            }
            else if (result.StatusCode == HttpStatusCode.NotFound)
            {
                throw new HttpRequestException("str_lbl-" + "notfound");
            }
            else if (result.StatusCode == HttpStatusCode.OK)
            {
                string content = await result.Content.ReadAsStringAsync();
                return XMLHelper.Deserilize<GatewayConfigurationResponse>(content);
            }
            else
            {
                return null;
            }
        }

        public async Task<GetPackageResponse> GetPackageInfo(AccessTokenRequest request, GWProxy proxy = null, string packageType = "netgateway_agent")
        {
            if (request == null)
            {
                return null;
            }
            // The package type is appended to the "?type=" query, so the default requests packages
            // of type netgateway_agent.
            string type = PACKAGE_URL + packageType;
            var result = await _client.Get<GetPackageResponse>(CreateUrl(type), proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });

            return result;
        }

        public async Task<Stream> GetPackageStream(string url, AccessTokenRequest request, GWProxy proxy = null)
        {
            if (request == null)
            {
                return null;
            }

            // The url is used exactly as given, without the base address prefix, so it must
            // already be complete.
            return await _client.GetContentAsStream(url, proxy, async () =>
           {
               await TokenRefreshCallback(request, proxy);
           }
            );
        }
        public async Task<ReservedTaskResponse> GetReservedTasks(string agentId, AccessTokenRequest request, GWProxy proxy)
        {
            // The agent id is appended directly after the trailing slash of the reserved-task
            // route.
            var result = await _client.Get<ReservedTaskResponse>(CreateUrl(RESERVED_TASKS_URL, agentId), proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            return result;
        }

        public async Task<bool> PostDiscoveredDevicesInfo(string agentId, DiscoveredDevicesRequest discoveredDevicesRequest, AccessTokenRequest request, GWProxy proxy)
        {
            var url = CreateUrl(DISCOVERED_DEVICES);
            url = url.Replace("{agentId}", agentId);
            var result = await _client.Post(url, discoveredDevicesRequest, proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            _logger.LogDebug("The status code returned by PostAgentLog API is " + result.StatusCode.ToString());
            return result.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Joins all parts with no separators, so every part must carry its own slashes. The result
        /// is undefined-safe only after Create has set the base address.
        /// </summary>
        private string CreateUrl(params string[] urls)
        {
            return _DORDALIXDeviceRest + string.Concat(urls);
        }

        /// <summary>
        /// Auth is called with raiseGWReset left at true, so a rejected refresh token during a
        /// retry also raises the reset event. Exceptions thrown by Auth propagate out of this
        /// delegate to the HTTP client.
        /// </summary>
        private async Task TokenRefreshCallback(AccessTokenRequest request, GWProxy proxy = null)
        {
            var response = await Auth(request, proxy);
            if (UpdateAccessTokenCallback != null && response != null)
            {
                UpdateAccessTokenCallback(response.AccessToken);
            }
        }

        /// <summary>
        /// Builds a GWReset event that asks for a database reset, serializes its arguments to JSON,
        /// and posts it to the "events/report" route of the rule manager's endpoint. It waits
        /// synchronously for the endpoint lookup and the post.
        /// </summary>
        private async Task RaiseGWResetEvent()
        {
            var request = new GWResetEventModel()
            {
                EventType = ApplicationEventType.GWReset,
                ResetDb = true
            };
            var ev = new ApplicationEvent()
            {
                EventType = ApplicationEventType.GWReset,
                EventArgs = new ApplicationEventArgs() { Value = Newtonsoft.Json.JsonConvert.SerializeObject(request) }
            };
            var res = PostHelper.PostRequest(RuleRoutes.TaskRouteHelper(IoC.Instance().Get<IRuleManagerClient>().GetServiceEndpoint().Result.ToString(), "events/report"), ev).Result;
        }

        public async Task<bool> PostReservedTaskStatus(string reservedTaskId, List<ReservedTaskProgress> progress, string agentId, AccessTokenRequest request, GWProxy proxy)
        {
            var reservedTaskProgressRequest = new ReservedTaskProgressRequest
            {
                ReservedTask = new ReservedTask
                {
                    Id = reservedTaskId,
                    Progress = progress
                }
            };
            // The reserved-task id is appended to the route. Any 2xx status counts as success
            // here, whereas most other methods require exactly 200.
            var result = await _client.Post<ReservedTaskProgressRequest>(CreateUrl(RESERVED_TASKS_URL, reservedTaskId), reservedTaskProgressRequest, proxy, async () =>
            {
                await TokenRefreshCallback(request, proxy);
            });
            return result.IsSuccessStatusCode;
        }

    }
}

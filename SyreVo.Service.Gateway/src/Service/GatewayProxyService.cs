/*
 * Checks whether a connection's proxy settings can reach the gateway's device REST endpoint and
 * maps the outcome to a Reasons value. ValidateProxyModel may first overwrite the proxy host and
 * port with a default proxy for Internet connections. It then hands over to IsValidProxy, which
 * rejects incomplete intranet proxy settings before making any request. Otherwise it sends one
 * blocking GET through a handler built from the settings. Status codes and exception messages are
 * then sorted into Ok, NoInternetConnection or ProxyAuthenticationError.
 */
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.AuditLogCore;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.Communication.Proxy;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using System;
using System.Net;
using System.Net.Http;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.Service.Abstract;

namespace SyreVo.Service.Gateway.Service
{
    /// <summary>
    /// Represents an gateway service implementation
    /// </summary>
    public class GatewayProxyService : IGatewayProxyService
    {
        /// <summary>
        /// Validate proxy Model
        /// </summary>
        /// <param name="connection">Connection Model</param>
        /// <returns>Result</returns>
        public Reasons ValidateProxyModel(ConnectionModel connection)
        {
            // Only Internet connections take the default proxy; other connection types keep the
            // proxy as supplied.
            if (connection.Type == DORDALIXConnectionType.Internet)
            {
                WebProxy defaultWebProxy = SyreVo.Service.Gateway.Helpers.DefaultProxyHelper.GetDefaultProxy();
                // A null Address leaves the connection unchanged, so the later check decides
                // whether to go direct.
                if (defaultWebProxy.Address != null)
                {
                    if (connection.Proxy != null)
                    {
                        // Only host and port are replaced; any user name and password already on
                        // the proxy are kept.
                        connection.Proxy.Host = defaultWebProxy.Address.Host;
                        connection.Proxy.Port = defaultWebProxy.Address.Port;
                    }
                    else
                    {
                        connection.Proxy = new ProxyInformation();
                        connection.Proxy.Host = defaultWebProxy.Address.Host;
                        connection.Proxy.Port = defaultWebProxy.Address.Port;
                    }
                }
            }
            // The connection is changed in place, so the caller sees any default proxy written
            // above.
            return IsValidProxy(connection);
        }

        /// <summary>
        /// Whether valid or not
        /// </summary>
        /// <param name="connection">Connection Model</param>
        /// <returns>Result</returns>
        private Reasons IsValidProxy(ConnectionModel connection)
        {
            GWProxy gwProxy = null;
            bool noProxy = false;
            // noProxy makes the request go direct: always for LAN, and for Internet when no usable
            // proxy host is given.
            if (connection.Type == DORDALIXConnectionType.LAN)
            {
                noProxy = true;
            }
            if (connection.Type == DORDALIXConnectionType.Internet && connection.Proxy == null)
            {
                noProxy = true;
            }
            else if (connection.Type == DORDALIXConnectionType.Internet && string.IsNullOrEmpty(connection.Proxy.Host))
            {
                noProxy = true;
            }

            // An intranet proxy must have both a host and a port; without them the method fails
            // before any network call.
            if (connection.Type == DORDALIXConnectionType.IntranetProxy && connection.Proxy == null)
            {
                return Reasons.ProxyAuthenticationError;
            }

            if (connection.Type == DORDALIXConnectionType.IntranetProxy)
            {
                if (string.IsNullOrEmpty(connection.Proxy.Host) || !connection.Proxy.Port.HasValue)
                {
                    return Reasons.ProxyAuthenticationError;
                }
            }

            try
            {
                // A failure to resolve the service or read the settings is caught by the general
                // catch below and reported as ProxyAuthenticationError.
                GatewaySettingsInfo gateway = IoC.Instance().GetRequiredService<IGatewayDataAccess>().GetGatewayInfo();
                HttpClientHandler clientHandler = new HttpClientHandler();

                clientHandler.UseCookies = false;
                if (noProxy)
                {
                    clientHandler.UseProxy = false;
                }
                else
                {
                    // If Proxy is null here, gwProxy stays null and is assigned to the handler as
                    // is.
                    if (connection.Proxy != null)
                    {
                        gwProxy = new GWProxy(connection.Proxy.Uri, connection.Proxy.UserName, connection.Proxy.Password);
                        // Credentials are set only when both values are non-null; empty strings
                        // still count as present.
                        if (connection.Proxy.UserName != null && connection.Proxy.Password != null)
                        {
                            gwProxy.Credentials = new NetworkCredential(connection.Proxy.UserName, connection.Proxy.Password);
                        }
                    }
                    clientHandler.UseProxy = true;
                    clientHandler.Proxy = gwProxy;
                }
                // Blocking on Result wraps a failure in an AggregateException, so the real cause
                // sits one or more InnerException levels down, which is why the general catch
                // walks that chain.
                using (HttpClient client = new HttpClient(clientHandler))
                using (var response = client.GetAsync(gateway.DeviceRestURL).Result)
                {
                    // Any response other than 407, 502, 503 or 504 counts as Ok, including 404 or
                    // 500, because a reply shows the route works.
                    if (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                        return Reasons.ProxyAuthenticationError;
                    if (response.StatusCode == HttpStatusCode.BadGateway || response.StatusCode == HttpStatusCode.ServiceUnavailable || response.StatusCode == HttpStatusCode.GatewayTimeout)
                        return Reasons.NoInternetConnection;
                    return Reasons.Ok;
                }
            }
            catch (WebException e)
            {
                // A 405 response still proves the endpoint was reached, so it is treated as
                // success.
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var httpResponse = e.Response as HttpWebResponse;
                    if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.MethodNotAllowed)
                    {
                        return Reasons.Ok;
                    }
                }
                return Reasons.ProxyAuthenticationError;
            }
            catch (Exception exe)
            {
                if (exe.InnerException != null)
                {
                    if (exe.InnerException.InnerException != null)
                    {

                        // Causes are matched by message text. For example, an inner message
                        // containing "407" means the proxy rejected the credentials.
                        if (exe.InnerException.InnerException.Message.Contains("407"))
                            return Reasons.ProxyAuthenticationError;

                        if (exe.InnerException.InnerException.Message.Contains("503") || exe.InnerException.InnerException.Message.Contains("502") || exe.InnerException.InnerException.Message.Contains("504") || exe.InnerException.InnerException.Message.Contains("The underlying connection was closed"))
                            return Reasons.NoInternetConnection;
                    }

                    // The third level holds socket-level messages such as a refused connection or
                    // a timeout.
                    if (exe.InnerException.InnerException != null && exe.InnerException.InnerException.InnerException != null)
                    {
                        if (exe.InnerException.InnerException.InnerException.Message.Contains("No connection could be made because the target machine actively refused it"))
                            return Reasons.ProxyAuthenticationError;

                        // A timeout counts as NoInternetConnection only for LAN; for other types
                        // it falls through to ProxyAuthenticationError.
                        if (connection.Type == DORDALIXConnectionType.LAN && exe.InnerException.InnerException.InnerException.Message.Contains("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond"))
                            return Reasons.NoInternetConnection;

                        // For an intranet proxy, any failure that reaches this depth returns
                        // ProxyAuthenticationError.
                        if (connection.Type == DORDALIXConnectionType.IntranetProxy)
                        {
                            exe.InnerException.InnerException.InnerException.Message.Contains("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond");
                            return Reasons.ProxyAuthenticationError;
                        }
                    }
                }
                // Any exception that matches no known message is reported as a proxy
                // authentication problem.
                return Reasons.ProxyAuthenticationError;
            }
        }
    }
}

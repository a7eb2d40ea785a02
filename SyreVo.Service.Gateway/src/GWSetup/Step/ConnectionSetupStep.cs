/*
 * Validates the chosen connection type by actually reaching the server. It fills in the system
 * proxy when asked to and checks user proxy fields. It then sends a GET to the server URL from
 * appsettings.json through a handler set up for the chosen proxy, and maps any failure to a
 * Reasons value. When single point communication is requested, it also test-starts the stone
 * service; on failure it turns that option off in the caller's model instead of rejecting the
 * model. Processing then copies type, proxy and that flag into the step's own model.
 */
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.Communication.Proxy;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using SyreVo.Utility.DomainModel.Stone;
using SyreVo.Service.Gateway.Service.Abstract;

namespace SyreVo.Service.Gateway.GWSetup.Step
{
    public class ConnectionSetupStep : Abstract.SetupStepBase
    {
        public ConnectionSetupStep(StepModel model)
            : base(model)
        {
        }

        public override bool CanGoBack => false;

        public override bool CanGoNext => true;

        /// <summary>
        /// Proxy is copied as a reference, so the step's model shares the ProxyInformation object
        /// of the submitted model.
        /// </summary>
        protected override void ProcessModel(StepModel model)
        {
            (this._model as ConnectionModel).Type = (model as ConnectionModel).Type;
            (this._model as ConnectionModel).Proxy = (model as ConnectionModel).Proxy;
            (this._model as ConnectionModel).SinglePointCommunication = (model as ConnectionModel).SinglePointCommunication;
        }

        protected override Reasons ValidateModel(StepModel model)
        {
            // For MicrosoftProxy the submitted model itself is changed: the system default proxy's
            // host and port are written into it, and a ProxyInformation is created when none
            // exists. The processing that follows a Success therefore stores those values.
            var connection = (model as ConnectionModel);
            if(connection.Type == DORDALIXConnectionType.MicrosoftProxy)
            {
                var mircrosoftProxy = SyreVo.Service.Gateway.Helpers.DefaultProxyHelper.GetDefaultProxy();
                // When the system has no default proxy address, the model's proxy is left as sent
                // and IsValidProxy decides from that.
                if(mircrosoftProxy.Address != null)
                {
                    if(connection.Proxy != null)
                    {
                        connection.Proxy.Host = mircrosoftProxy.Address.Host;
                        connection.Proxy.Port = mircrosoftProxy.Address.Port;
                    }
                    else
                    {
                        connection.Proxy = new ProxyInformation();
                        connection.Proxy.Host = mircrosoftProxy.Address.Host;
                        connection.Proxy.Port = mircrosoftProxy.Address.Port;
                    }
                }
            }
            return IsValidProxy(connection);
        }

        /// <summary>
        /// Returns Success only when an HTTP GET to the configured server completes. The proxy
        /// choice decides how the handler connects, and exceptions are translated into InvalidProxy
        /// or SetupDordalixCanNotResponse.
        /// </summary>
        private Reasons IsValidProxy(ConnectionModel connection)
        {
            GWProxy proxy = null;

            bool defaultProxy = false;
            // AppConfiguration, and MicrosoftProxy without a usable host, connect directly with
            // the handler's proxy turned off.
            if(connection.Type == DORDALIXConnectionType.AppConfiguration)
            {
                defaultProxy = true;
            }

            if (connection.Type == DORDALIXConnectionType.MicrosoftProxy && connection.Proxy == null)
            {
                defaultProxy = true;
            }
            else if (connection.Type == DORDALIXConnectionType.MicrosoftProxy && string.IsNullOrEmpty(connection.Proxy.Host))
            {
                defaultProxy = true;
            }

            // A user proxy must carry both a host and a port; otherwise it is rejected before any
            // network call.
            if (connection.Type == DORDALIXConnectionType.UserProxy && connection.Proxy == null)
            {
                return Reasons.InvalidProxy;
            }

            if (connection.Type == DORDALIXConnectionType.UserProxy && (string.IsNullOrEmpty(connection.Proxy.Host) || connection.Proxy.Port == null))
            {
                return Reasons.InvalidProxy;
            }

            try
            {
                // The settings file is read from the conf folder under the parent of the
                // assembly's folder; for example, an assembly in /app/bin gives
                // /app/conf/appsettings.json. A missing file or bad JSON lands in the general
                // catch and yields InvalidProxy.
                var gwSetting = JsonConvert.DeserializeObject<GWAppSettings>(System.IO.File.ReadAllText(Path.GetFullPath(Path.Combine(Path.GetFullPath(Path.Combine(AssemblyDirectory.ToString(), "..")), "conf")) + "//appsettings.json"));

                var handler = new HttpClientHandler();
                handler.UseCookies = false;
     
                if (defaultProxy) 
                {
                    handler.UseProxy = false;
                }
                else
                {
                    if (connection.Proxy != null)
                    {
                        proxy = new GWProxy(connection.Proxy.Uri, connection.Proxy.UserName, connection.Proxy.Password);

                        // Credentials are attached only when both user name and password are
                        // non-null; empty strings still count.
                        if (connection.Proxy.UserName != null && connection.Proxy.Password != null)
                        {
                            proxy.Credentials = new NetworkCredential(connection.Proxy.UserName, connection.Proxy.Password);
                        }
                    }

                    handler.UseProxy = true;
                    handler.Proxy = proxy;
                }

                // The response is discarded. GetAsync does not throw on error status codes, so any
                // HTTP answer counts as reachable, and only transport failures reach the catch
                // blocks. Result blocks and wraps failures in an AggregateException, which is why
                // the handlers below look through nested inner exceptions.
                using (var httpClient = new HttpClient(handler))
                using (var response = httpClient.GetAsync(gwSetting.dordalix_server_url).Result)
                {
                }

                // A failed single point test does not fail validation; it clears the flag on the
                // submitted model, so the step stores the option as off.
                if (connection.SinglePointCommunication)
                {
                    try
                    {
                        var config = IoC.Instance().Get<IOptions<AppSettings>>().Value;
                        // Without app settings the port stays null; only a user proxy passes its
                        // host and port to the stone service.
                        StoneConfig stoneConfig = new StoneConfig { Port = config?.DORDALIXConnectionPort };

                        if (connection.Type == DORDALIXConnectionType.UserProxy)
                        {
                            stoneConfig.ProxyHost = connection.Proxy.Host;
                            stoneConfig.ProxyPort = connection.Proxy.Port;
                        }

                        var stoneService = IoC.Instance().GetRequiredService<IStoneService>();
                        var stoneServiceCheck = stoneService.Start(stoneConfig, false);
                        if (!stoneServiceCheck)
                        {
                            connection.SinglePointCommunication = false;
                        }
                        else
                        {
                            // A successful trial start is stopped right away, since it only checks
                            // that the service can run with this configuration.
                            stoneService.Stop();
                        }
                    }
                    catch
                    {
                        connection.SinglePointCommunication = false;
                    }
                }
            }
            catch (WebException wex)
            {
                // A WebException counts as success only for a protocol error with status 405
                // Method Not Allowed; every other WebException means InvalidProxy.
                if (wex.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse res = wex.Response as HttpWebResponse;

                    if (res != null)
                    {
                        if (res.StatusCode == HttpStatusCode.MethodNotAllowed)
                        {
                            return Reasons.Success;
                        }
                    }
                }

                return Reasons.InvalidProxy;
            }
            catch (Exception ex)
            {
                // Failures are classed by message text at the second and third level of inner
                // exceptions. 407, Proxy Authentication Required, gives InvalidProxy. 502, 503,
                // 504 or a closed connection give SetupDordalixCanNotResponse. Anything unmatched
                // falls through to InvalidProxy.
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.InnerException != null)
                    {
                        if (ex.InnerException.InnerException.Message.Contains("407"))
                        {
                            return Reasons.InvalidProxy;
                        }
                        else if (ex.InnerException.InnerException.Message.Contains("503") || ex.InnerException.InnerException.Message.Contains("502") || ex.InnerException.InnerException.Message.Contains("504") || ex.InnerException.InnerException.Message.Contains("The underlying connection was closed"))
                        {
                            return Reasons.SetupDordalixCanNotResponse;
                        }
                    }
                    if (ex.InnerException.InnerException?.InnerException != null)
                    {
                        if (ex.InnerException.InnerException.InnerException.Message.Contains("No connection could be made because the target machine actively refused it"))
                        {
                            return Reasons.InvalidProxy;
                        }
                        // A timeout is blamed on the server for a direct AppConfiguration
                        // connection and on the proxy for a user proxy; for MicrosoftProxy it ends
                        // as InvalidProxy.
                        if (connection.Type == DORDALIXConnectionType.AppConfiguration)
                        {
                            if (ex.InnerException.InnerException.InnerException.Message.Contains("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond"))
                            {
                                return Reasons.SetupDordalixCanNotResponse;
                            }
                        }
                        if (connection.Type == DORDALIXConnectionType.UserProxy)
                        {
                            if (ex.InnerException.InnerException.InnerException.Message.Contains("A connection attempt failed because the connected party did not properly respond after a period of time, or established connection failed because connected host has failed to respond"))
                            {
                                return Reasons.InvalidProxy;
                            }
                        }
                    }
                }

                return Reasons.InvalidProxy;
            }
            // Reached only when the GET completed; the single point test cannot change this
            // result.
            return Reasons.Success;
        }

        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI; its path is unescaped, turning %20 into a space, before
                // the directory is taken.
                UriBuilder uri = new UriBuilder(typeof(ConnectionSetupStep).GetTypeInfo().Assembly.CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        public static WebProxy CreateProxy(ProxyInformation settings)
        {
            // Builds the address as host:port with local bypass off. If the user name or password
            // is missing or empty, the process's default credentials are used instead.
            WebProxy proxy = new WebProxy(string.Format("{0}:{1}", settings.Host, settings.Port), false);
            if (string.IsNullOrEmpty(settings.UserName) || string.IsNullOrEmpty(settings.Password))
            {
                proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            else
            {
                proxy.Credentials = new NetworkCredential(settings.UserName, settings.Password);
            }
            return proxy;
        }
    }
}

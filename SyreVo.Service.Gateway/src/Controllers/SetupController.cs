/*
 * Runs a step-by-step setup wizard over HTTP. Each POST route hands the posted step model to the
 * setup manager's GoNext, along with the step that model completes. Each GET route on the same
 * path calls GoBack, and the bare "setup" route returns the current step. Every action wraps the
 * manager's SetupResponse in a 200 result, or returns a 400 with a short message when the body is
 * missing. The EULA step also reads an optional proxy file and pre-fills the auto-detected proxy
 * on the next step's model. The manager and logger come from the IoC container lazily.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.GWSetup.Abstract;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.GWSetup;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.Controllers
{
    /// <summary>
    /// Setup actions
    /// </summary>
    [ApplicationRoute(typeof(GatewayServiceDescriptor))]
    [UnhandledExceptionFilter(typeof(SetupController))]
    public class SetupController : Controller
    {
        /// <summary>
        /// Lazy ISetupManager Instance
        /// </summary>
        private readonly Lazy<ISetupManager> _lazySetupManager = IoC.Instance().GetLazy<ISetupManager>();

        /// <summary>
        /// Lazy ILogger Instance
        /// </summary>
        private readonly Lazy<ILogger<SetupController>> _lazyLogger = IoC.Instance().GetLazy<ILogger<SetupController>>();

        /// <summary>
        /// ISetupManager Instance
        /// </summary>
        private ISetupManager _setupManager
        {
            get
            {
                // The container lookup happens on the first read of this property, not when the
                // controller is constructed; later reads on the same controller reuse that
                // instance.
                return _lazySetupManager.Value;
            }
        }
        /// <summary>
        /// ILogger Instance
        /// </summary>
        private ILogger<SetupController> _logger
        {
            get
            {
                // Resolved lazily like the setup manager, so actions that never log never resolve
                // a logger.
                return _lazyLogger.Value;
            }
        }

        /// <summary>
        /// EULA Next Step
        /// </summary>
        /// <param name="model"></param>
        [HttpPost]
        [Route("setup/eula")]
        [Produces(typeof(SetupResponse))]
        [Versions("SyreVo1.0")]
        [Swashbuckle.SwaggerGen.Annotations.SwaggerResponse(HttpStatusCode.OK, Type = typeof(SetupResponse))]
        public async Task<IActionResult> EulaGoNext([FromBody] EulaModel model)
        {
            // An empty body binds as null; this is answered with 400 before the manager is called,
            // so the wizard does not advance.
            if (model == null)
            {
                _logger.LogDebug("EulaGoNext(): request model is empty");
                return new BadRequestObjectResult("request model is empty");
            }

            // The response's Model is treated below as the connection step's model, because
            // accepting the EULA leads to the connection step.
            SetupResponse response = _setupManager.GoNext(model, Utility.DomainModel.GWSetup.Enum.Steps.EulaAccepted);

            // The proxy file is optional; without it the manager's response is returned unchanged.
            if (System.IO.File.Exists(GetProxyJsonFile()))
            {
                // The whole file is read and deserialized with Newtonsoft.Json into
                // BrowserProxySettings.
                BrowserProxySettings proxySettings = Newtonsoft.Json.JsonConvert.DeserializeObject<BrowserProxySettings>(System.IO.File.ReadAllText(GetProxyJsonFile()));

                if (proxySettings.ProxyServer != null)
                {
                    string[] proxyTokens = proxySettings.ProxyServer.Split(':');

                    if (proxyTokens.Length == 2)
                    {
                        ConnectionModel connectionModel = (response.Model as ConnectionModel);
                        // A fresh AutoDetectProxy replaces any existing one, so only the host and
                        // port from the file are carried over.
                        connectionModel.AutoDetectProxy = new AutoDetectProxy();
                        connectionModel.AutoDetectProxy.Host = proxyTokens[0];
                        connectionModel.AutoDetectProxy.Port = int.Parse(proxyTokens[1]);
                        // The edited model is stored back on the response, so the client receives
                        // the pre-filled proxy.
                        response.Model = connectionModel;
                    }
                }
            }

            return new OkObjectResult(response);
        }

        /// <summary>
        /// Connection Next Step
        /// </summary>
        /// <param name="model"></param>
        [HttpPost]
        [Route("setup/connection")]
        [Produces(typeof(SetupResponse))]
        [Versions("SyreVo1.0")]
        [Swashbuckle.SwaggerGen.Annotations.SwaggerResponse(HttpStatusCode.OK, Type = typeof(SetupResponse))]
        public async Task<IActionResult> ConnectionGoNext([FromBody] ConnectionModel model)
        {
            // Same empty-body guard as the EULA step; the manager is not called on a 400.
            if (model == null)
            {
                _logger.LogDebug("ConnectionGoNext(): request model is empty");
                return new BadRequestObjectResult("request model is empty");
            }

            // The posted connection settings complete the Connection step, and the manager's
            // response is returned as is.
            return new OkObjectResult(_setupManager.GoNext(model, Utility.DomainModel.GWSetup.Enum.Steps.Connection));
        }

        /// <summary>
        /// Registration Accept
        /// </summary>
        /// <param name="model"></param>
        [HttpPost]
        [Route("setup/registration")]
        [Produces(typeof(SetupResponse))]
        [Versions("SyreVo1.0")]
        [Swashbuckle.SwaggerGen.Annotations.SwaggerResponse(HttpStatusCode.OK, Type = typeof(SetupResponse))]
        public async Task<IActionResult> RegistrationGoNext([FromBody] RegistrationInfoModel model)
        {
            // Same empty-body guard as the other POST steps.
            if (model == null)
            {
                _logger.LogDebug("RegistrationGoNext(): request model is empty");
                return new BadRequestObjectResult("request model is empty");
            }

            return new OkObjectResult(_setupManager.GoNext(model, Utility.DomainModel.GWSetup.Enum.Steps.Registration));
        }

        /// <summary>
        /// Registration Back
        /// </summary>
        [HttpGet]
        [Route("setup/registration")]
        [Produces(typeof(SetupResponse))]
        [Versions("SyreVo1.0")]
        [Swashbuckle.SwaggerGen.Annotations.SwaggerResponse(HttpStatusCode.OK, Type = typeof(SetupResponse))]
        public async Task<IActionResult> RegistrationGoBack()
        {
            // Going back from registration returns to the connection step, so the model is read as
            // a ConnectionModel.
            SetupResponse response = _setupManager.GoBack();

            ConnectionModel model = (response.Model as ConnectionModel);

            // For other connection types, the Proxy value from the manager is left untouched.
            if (model.Type == Utility.DomainModel.GWSetup.Enum.DORDALIXConnectionType.Direct)
            {
                // this is mandatory to avoid Application UI forms conflicts.
                model.Proxy = null;

            }

            return new OkObjectResult(response);
        }

        /// <summary>
        /// Review Accept
        /// </summary>
        [HttpPost]
        [Route("setup/review")]
        [Produces(typeof(SetupResponse))]
        [Versions("SyreVo1.0")]
        [Swashbuckle.SwaggerGen.Annotations.SwaggerResponse(HttpStatusCode.OK, Type = typeof(SetupResponse))]
        public async Task<IActionResult> ReviewGoNext()
        {
            // The review POST carries no body. The model the manager currently holds is
            // re-submitted with the End step, so finishing depends on the manager's stored state.
            var currentStepModel = _setupManager.GetCurrentStep().Model;
            return new OkObjectResult(_setupManager.GoNext(currentStepModel, Utility.DomainModel.GWSetup.Enum.Steps.End));
        }

        /// <summary>
        /// Review Back
        /// </summary>
        [HttpGet]
        [Route("setup/review")]
        [Produces(typeof(SetupResponse))]
        [Versions("SyreVo1.0")]
        [Swashbuckle.SwaggerGen.Annotations.SwaggerResponse(HttpStatusCode.OK, Type = typeof(SetupResponse))]
        public async Task<IActionResult> ReviewGoBack()
        {
            // Unlike registration, the GoBack response here is returned without any adjustment.
            return new OkObjectResult(_setupManager.GoBack());
        }

        /// <summary>
        /// Connection Mode Next Step
        /// </summary>
        /// <param name="settings"></param>
        [HttpPost]
        [Route("setup/mode")]
        [Produces(typeof(SetupResponse))]
        [Versions("SyreVo1.0")]
        [Swashbuckle.SwaggerGen.Annotations.SwaggerResponse(HttpStatusCode.OK, Type = typeof(SetupResponse))]
        public async Task<IActionResult> ConnectionModeGoNext([FromBody]ConnectionModeStepModel settings)
        {
            // Both guards return 400 before the manager is called, so an invalid request leaves
            // the wizard on the mode step.
            if (settings == null)
            {
                return new BadRequestObjectResult("settings is null");
            }

            if (settings.AsDordalixDevice == null)
            {
                return new BadRequestObjectResult("AsManage or AsDordalixDevice is null");
            }

            // The validated settings complete the Mode step.
            return new OkObjectResult(_setupManager.GoNext(settings, Utility.DomainModel.GWSetup.Enum.Steps.Mode));
        }

        /// <summary>
        /// Connection Mode Back
        /// </summary>
        [HttpGet]
        [Route("setup/mode")]
        [Produces(typeof(SetupResponse))]
        [Versions("SyreVo1.0")]
        [Swashbuckle.SwaggerGen.Annotations.SwaggerResponse(HttpStatusCode.OK, Type = typeof(SetupResponse))]
        public async Task<IActionResult> ConnectionModeGoBack()
        {
            // Returns the manager's GoBack response unchanged.
            return new OkObjectResult(_setupManager.GoBack());
        }

        /// <summary>
        /// Get current Step
        /// </summary>
        [HttpGet]
        [Route("setup")]
        [Produces(typeof(SetupResponse))]
        [Versions("SyreVo1.0")]
        [Swashbuckle.SwaggerGen.Annotations.SwaggerResponse(HttpStatusCode.OK, Type = typeof(SetupResponse))]
        public async Task<IActionResult> HeartBeat()
        {
            // Lets a client poll or resume the wizard. The routes themselves do not check which
            // step is current, so step order is left to the manager.
            return new OkObjectResult(_setupManager.GetCurrentStep());
        }

        /// <summary>
        /// Gets the Proxy Json file
        /// </summary>
        private string GetProxyJsonFile()
        {
            // The path is built from the process working directory, not the assembly location.
            // Example: a working directory of /app resolves to /app/conf/Proxysetting.json.
            return Path.Combine(Directory.GetCurrentDirectory(), "conf", "Proxysetting.json");
        }
    }
}

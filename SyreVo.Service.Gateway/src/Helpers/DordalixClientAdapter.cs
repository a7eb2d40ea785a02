/*
 * Creates a new client on every call from the gateway service's current request settings,
 * attaching the settings' UpdateAccessTokenCallback. A changed device REST URL or callback
 * therefore takes effect on the next GetClient.
 */
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.Communication;
using SyreVo.Utility.Communication.Abstract;

namespace SyreVo.Service.Gateway.Helpers
{
    public class DordalixClientAdapter : IDordalixClientAdapter
    {
        private readonly IGatewayService _service;

        public DordalixClientAdapter(IGatewayService service)
        {
            _service = service;
        }

        public IKFSGWClient GetClient()
        {
            var clientSettings = _service.GetClientRequestSettings();
            var client = KFSGWClient.Create(clientSettings.DeviceRestUrl);
            client.UpdateAccessTokenCallback = clientSettings.UpdateAccessTokenCallback;
            
            return client;
        }
    }
}

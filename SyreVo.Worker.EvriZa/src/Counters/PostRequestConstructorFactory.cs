/*
 * Chooses the counter request builder for one device by asking the data access layer whether it is
 * a Jalrovik device and whether it reports through a local agent. Only a Jalrovik device without a
 * local agent gets the Jalrovik builder.
 */
using System.Linq;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Ioc;
using SyreVo.Worker.EvriZa.Services.Abstract;
using Microsoft.Extensions.Logging;

namespace SyreVo.Worker.EvriZa.Services.Counters
{
    public class PostRequestConstructorFactory 
    {
        public static PostCounterRequestConstructor GetPostRequestConstructor(string deviceId)
        {
            var deviceDataAccess = IoC.Instance().Get<IDeviceDataAccess>();
            var isJalrovikDevice = deviceDataAccess.IsJalrovikDevice(deviceId);
            // First throws when no base info comes back for the id.
            var isUsbDevice = deviceDataAccess.GetDeviceBaseInfoLight(new[] { deviceId }).First().IsLocalDeviceAgent;


            IoC.Instance().Get<ILogger<TmmsIntegrationCountersService>>().LogDebug("PostCounterRequestConstructor isJalrovikDevice={0}. IsUsbDevice={1}", isJalrovikDevice, isUsbDevice);
            if (!isJalrovikDevice || isUsbDevice)
            {
                return new CompetitorPostRequestConstructor();
            }
            else
            {
                return new JalrovikPostRequestConstructor();
            }
        }
    }
}

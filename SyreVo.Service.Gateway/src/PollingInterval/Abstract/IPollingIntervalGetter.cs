/*
 * Contract that turns a device count into an integer polling interval.
 */
namespace SyreVo.Service.Gateway.PollingInterval.Abstract
{
    public interface IPollingIntervalGetter
    {
        int Get(int numberOfDevices);
    }
}

/*
 * Contract with a single parameterless call that updates smart polling intervals.
 */
namespace SyreVo.Service.Gateway.Service.Abstract
{
    public interface IPollingIntervalUpdator
    {
        void UpdateSmartPollingIntervals();
    }
}

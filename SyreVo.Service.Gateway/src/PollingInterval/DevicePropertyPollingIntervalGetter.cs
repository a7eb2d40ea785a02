/*
 * Its single range covers every int value, so Get always returns 1440 and never throws, whatever
 * the device count.
 */
using SyreVo.Service.Gateway.PollingInterval.Abstract;
using System.Collections.Generic;

namespace SyreVo.Service.Gateway.PollingInterval
{
    public class DevicePropertyPollingIntervalGetter : PollingIntervalGetterBase
    {
        protected override IEnumerable<IntervalCriteria> SetCriteria()
        {
            return new List<IntervalCriteria>
            {
                new IntervalCriteria(int.MinValue, int.MaxValue, 1440)
            };
        }
    }
}

/*
 * Maps the device count to an alert polling value through inclusive ranges. For example, Get(150)
 * falls in 101..300 and returns 15, while a negative count or one above 10000 makes Get throw.
 */
using SyreVo.Service.Gateway.PollingInterval.Abstract;
using System.Collections.Generic;

namespace SyreVo.Service.Gateway.PollingInterval
{
    public class AlertPollingIntervalGetter : PollingIntervalGetterBase
    {
        protected override IEnumerable<IntervalCriteria> SetCriteria()
        {
            return new List<IntervalCriteria>
            {
                new IntervalCriteria(0,25,1),
                new IntervalCriteria(26,100,5),
                new IntervalCriteria(101,300,15),
                new IntervalCriteria(301,1000,60),
                new IntervalCriteria(1001,10000,120)
            };
        }
    }
}

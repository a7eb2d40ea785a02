/*
 * Gives inclusive device-count ranges for counter and consumable polling. For example, Get(150)
 * falls in 101..200 and returns 120, and Get(5000) returns 1440; counts outside 0..10000 make Get
 * throw.
 */
using SyreVo.Service.Gateway.PollingInterval.Abstract;
using System.Collections.Generic;

namespace SyreVo.Service.Gateway.PollingInterval
{
    public class CounterConsumablePollingIntervalGetter : PollingIntervalGetterBase
    {
        protected override IEnumerable<IntervalCriteria> SetCriteria()
        {
            return new List<IntervalCriteria>
            {
                new IntervalCriteria(0, 100, 60),
                new IntervalCriteria(101, 200, 120),
                new IntervalCriteria(201, 600, 360),
                new IntervalCriteria(600, 1000, 720),
                new IntervalCriteria(1001, 10000, 1440)
            };
        }
    }
}

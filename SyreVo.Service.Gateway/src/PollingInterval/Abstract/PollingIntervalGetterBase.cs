using System.Collections.Generic;
using System;
using System.Linq;

namespace SyreVo.Service.Gateway.PollingInterval.Abstract
{
    /// <summary>
    /// This logic is to adjust the polling interval according to the number of devices 
    /// When the number of devices grows, the time taken to traverse all devices grows
    /// by correspondingly increasing the polling interval to avoid over request the Agent, we need to adjust the polling interval
    /// and the number of polling may need a sophisticated algorithm to obtain, adding this logic to avoid and reduce the devRequestCache growing
    /// and spamming the device.
    /// </summary>
    public abstract class PollingIntervalGetterBase : IPollingIntervalGetter
    {
        protected abstract IEnumerable<IntervalCriteria> SetCriteria();

        /// <param name="numberOfDevices">The number of devices has been registered</param>
        public int Get(int numberOfDevices)
        {
            var criterias = SetCriteria().OrderBy(x => x.LowerBound).ToList();

            for (int i = 0; i < criterias.Count; i++)
            {
                var criteria = criterias[i];
                if (numberOfDevices >= criteria.LowerBound && numberOfDevices <= criteria.UpperBound)
                {
                    return criteria.Frequence;
                }
            }

            throw new Exception("Need to modify polling criteria sets");
        }
    }
}

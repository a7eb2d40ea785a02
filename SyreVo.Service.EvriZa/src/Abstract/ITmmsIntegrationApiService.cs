/*
 * Declares the contract for scheduling one operation type over a set of device ids on behalf of a
 * named creator, yielding an int.
 */
using SyreVo.Service.EvriZa.Abstract;
using OBROVIK.Utility.DomainModel.Service;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVo.Service.EvriZa.Abstract
{
    public interface ITmmsIntegrationApiService
    {
        Task<int> ScheduleTask(IEnumerable<string> deviceIds, OperationType operationType, string createdBy);
    }
}

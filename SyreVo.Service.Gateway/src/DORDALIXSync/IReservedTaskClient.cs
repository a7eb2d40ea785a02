/*
 * Contract for asynchronously pulling every reserved task or one by id, and posting task progress.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.DORDALIXSync
{
    public interface IReservedTaskClient
    {
        Task<ReservedTaskResponse> PullReservedTasks();
        Task<ReservedTask> PullReservedTask(string taskId);
        /// <summary>
        /// Progress entries are sent together as a list for one reserved task id.
        /// </summary>
        Task PostReservedTaskProgress(string reservedTaskId, List<ReservedTaskProgress> progresses);
    }
}

/*
 * Contract for restarting a set of devices as one reserved task, identified by reservedTaskId.
 */
using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.Restart.Enums;

namespace KDM.Service.Restart.Service.Abstract
{
    /// <summary>Restarts devices (SyreVo.Service.Gateway reserved restart task).</summary>
    public interface IRestartService
    {
        Task ScheduleReservedTaskRestart(string[] deviceIds, RestartType restartType, string reservedTaskId);
    }
}

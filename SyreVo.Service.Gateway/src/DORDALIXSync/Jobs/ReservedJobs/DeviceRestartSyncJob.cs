/*
 * Schedules a restart of the task's devices by mapping the task's restart type to the restart
 * service's type and passing it, with the device ids and task id, to the restart service.
 */
using System;
using System.Threading.Tasks;
using KDM.Service.Restart.Service.Abstract;
using OBROVIK.Utility.DomainModel.Restart.Enums;
using OBROVIKRestartType = OBROVIK.Utility.DomainModel.Restart.Enums.RestartType;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Internal;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.ReservedTasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs
{
    public class DeviceRestartSyncJob : BaseReservedTaskJob
    {
        private readonly IRestartService _restartService;

        public DeviceRestartSyncJob()
        {
            _restartService = IoC.Instance().GetRequiredService<IRestartService>();
        }

        public override ReservedTaskJobType ReservedJobType => ReservedTaskJobType.DeviceRestart;

        protected override async Task StartReservedTaskAsync(string[] devicesId, ReservedTask task)
        {
            // The chain has no null-conditional operators, so a task without a request, operation
            // or restart section throws NullReferenceException here before the service is called.
            var restartType = GetRestartType(task.Request.ReservedTaskOperation.Restart.RestartType);
            await _restartService.ScheduleReservedTaskRestart(devicesId, restartType, task.Id);
        }

        /// <summary>
        /// Soft maps to Clear and Reset maps to Reset. Any other value throws, so the restart
        /// service never receives an unmapped type.
        /// </summary>
        private OBROVIKRestartType GetRestartType(ReservedTaskRestartType restartType)
        {
            switch (restartType)
            {
                case ReservedTaskRestartType.Soft:
                    return OBROVIKRestartType.Clear;
                case ReservedTaskRestartType.Reset:
                    return OBROVIKRestartType.Reset;
                default:
                    throw new Exception($"Wrong restart type: {restartType}");
            }
        }
    }
}

/*
 * Contract the controller and the activator use to read, store, post and schedule the auto-update
 * settings and to create the DORDALIX sync job.
 */
using SyreVo.Utility.DomainModel.Gateway;
using System.Threading.Tasks;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;

namespace SyreVo.Recovery.AutoUpdateService.Services.Abstr
{
    public interface IAutoUpdateService
    {
        AutoUpgradeSetting GetAutoupdateInfo();
        bool SetAutoupdateInfo(AutoUpgradeSetting setting);
        Task<bool> PostAutoupdateInfo(AutoUpgradeSetting setting);
        void ScheduleAutoupdateJob(AutoUpgradeSetting setting);
        void ScheduleDORDALIXSyncJob();
    }
}

using System.Threading.Tasks;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;

namespace KDM.Service.FirmwareUpgrade.Service.Abstract
{
    /// <summary>Upgrades the firmware of devices with a DORDALIX firmware package (its download information names the files) (SyreVo.Service.Gateway reserved firmware-upgrade task).</summary>
    public interface IFirmwareUpgradeService
    {
        Task ScheduleReservedTaskFirmwareUpgrade(string[] deviceIds, FirmwarePackage package, string reservedTaskId);
    }
}

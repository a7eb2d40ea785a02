/*
 * Carries a restart time as a string, left unparsed by this type.
 */
namespace SyreVo.Utility.DomainModel.Gateway
{
    public class GWMaintenanceRestartModel
    {
        public string RestartTime { get; set; }
    }
}

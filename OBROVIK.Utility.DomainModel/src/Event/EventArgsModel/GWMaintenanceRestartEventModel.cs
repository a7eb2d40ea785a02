/*
 * Maintenance-restart event arguments that add a ResetGateway flag, which is false unless set.
 */
namespace OBROVIK.Utility.DomainModel.Event.EventArgsModel
{
    public class GWMaintenanceRestartEventModel : ApplicationEventModel
    {
        public bool ResetGateway { get; set; }
    }
}

/*
 * Setup-step payload for the CONNECTION step, holding a connection type, optional proxy details, a
 * proxy auto-detection value and a single-point communication flag, each exposed under its own
 * data-member name.
 */
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using System.Runtime.Serialization;
using Gateway = SyreVo.Utility.DomainModel.Gateway;
namespace SyreVo.Utility.DomainModel.GWSetup
{
    [DataContract(Name = "connectionModel")]
    public class ConnectionModel : StepModel
    {

        [DataMember(Name = "dordalixConnectionType")]
        public DORDALIXConnectionType Type { get; set; }
                
        [DataMember(Name = "proxy")]
        public ProxyInformation Proxy { get; set; }

        [DataMember(Name = "autoDetectProxy")]
        public Gateway.AutoDetectProxy AutoDetectProxy { get; set; }

        [DataMember(Name = "singlePointCommunication")]
        public bool SinglePointCommunication { get; set; }


        [DataMember(Name = "step")]
        public override Steps Step
        {
            // Fixed by the type, so any step value in incoming data has no effect on what this
            // returns.
            get { return Steps.CONNECTION; }
        }
    }

}

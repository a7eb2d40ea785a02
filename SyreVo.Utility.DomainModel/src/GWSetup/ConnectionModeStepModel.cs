/*
 * Setup-step payload whose Step getter always returns CONNECTIONMODE, carrying two nullable flags
 * so that an unset choice stays distinct from an explicit false.
 */
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.GWSetup
{
    [DataContract(Name = "connectionModeStepModel")]
    public class ConnectionModeStepModel : StepModel
    {
        [DataMember(Name = "step")]
        public override Steps Step
        {
            get { return Steps.CONNECTIONMODE; }
        }

        [DataMember(Name = "asDordalixDevice")]
        public bool? AsDordalixDevice { get; set; }

        [DataMember(Name = "asManage")]
        public bool? AsManage { get; set; }
    }
}

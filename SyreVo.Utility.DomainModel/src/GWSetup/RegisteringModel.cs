/*
 * Setup-step payload with no fields of its own; only the Step getter, fixed to REGISTERING, tells
 * it apart.
 */
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.GWSetup
{
    [DataContract(Name = "registeringModel")]
    public class RegisteringModel : StepModel
    {
        [DataMember(Name = "step")]
        public override Steps Step
        {
            get { return Steps.REGISTERING; }
        }
    }
}

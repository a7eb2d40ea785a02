/*
 * Marks the resetting step of the setup flow; it carries no data beyond its step tag, fixed to
 * RESETTING.
 */
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Utility.DomainModel.GWSetup
{
    [DataContract(Name = "resettingModel")]
    public class ResettingModel: StepModel
    {
        [DataMember(Name = "step")]
        public override Steps Step { get { return Steps.RESETTING; } }
    }
}

/*
 * Base of every setup step model; each subclass reports which step it is through the abstract,
 * serialized Step property.
 */
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Utility.DomainModel.GWSetup
{
    [DataContract(Name = "stepModel")]
    public abstract class StepModel
    {
        [DataMember(Name = "step")]
        public abstract Steps Step { get; }
    }
}

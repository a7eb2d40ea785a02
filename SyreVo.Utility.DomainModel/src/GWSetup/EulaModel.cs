/*
 * Setup-step payload whose Step getter always returns EULA, recording whether the licence
 * agreement was accepted; the flag stays false unless set.
 */
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.GWSetup
{
    [DataContract(Name = "eulaModel")]
    public class EulaModel : StepModel
    {
        [DataMember(Name = "step")]
        public override Steps Step
        {
            get { return Steps.EULA; }
        }

        [DataMember(Name = "isEulaAccepted")]
        public bool IsEulaAccepted { get; set; }
    }
}

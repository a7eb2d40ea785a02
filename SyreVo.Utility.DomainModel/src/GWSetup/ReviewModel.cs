/*
 * Gathers the models of earlier setup steps (EULA, connection, registration info and
 * connection-mode step) into one review step so they travel together.
 */
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Utility.DomainModel.GWSetup
{
    [DataContract(Name = "reviewModel")]
    public class ReviewModel : StepModel
    {
        /// <summary>
        /// Fixed to REVIEW; the nested step models keep their own step tags, so one payload holds
        /// several step values.
        /// </summary>
        public override Steps Step
        {
            get { return Steps.REVIEW; }
        }

        [DataMember(Name = "eulaModel")]
        public EulaModel Eula { get; set; }

        [DataMember(Name = "connectionModel")]
        public ConnectionModel Connection { get; set; }

        [DataMember(Name="registrationInfoModel")]
        public RegistrationInfoModel Registration { get; set; }

        [DataMember(Name = "connectionModeStepModel")]
        public ConnectionModeStepModel ConnectionModeStepModel { get; set; }
    }
}

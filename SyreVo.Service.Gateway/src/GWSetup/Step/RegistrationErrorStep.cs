/*
 * Represents a failed registration. Back is disabled, and Next always passes validation and stores
 * nothing. The failure reason comes from the manager's SetReason call after it jumps here.
 */
using SyreVo.Service.Gateway.GWSetup.Step.Abstract;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Service.Gateway.GWSetup.Step
{
    public class RegistrationErrorStep : SetupStepBase
    {
        public override bool CanGoBack => false;

        public override bool CanGoNext => true;

        public RegistrationErrorStep(StepModel model)
            : base(model)
        {

        }

        protected override void ProcessModel(StepModel model)
        {
            
        }

        protected override Reasons ValidateModel(StepModel model)
        {
            return Reasons.Success;
        }
    }
}

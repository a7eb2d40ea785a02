/*
 * Marks completed registration. Back and Next are both disabled, so the manager's GoNext and
 * GoBack answer ButtonIsDisabled; leaving this step takes a jump method or Reset.
 */
using SyreVo.Service.Gateway.GWSetup.Step.Abstract;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Service.Gateway.GWSetup.Step
{
    public class RegisteredStep : SetupStepBase
    {
        public RegisteredStep(StepModel model)
            :base(model)
        {
        }

        public override bool CanGoBack => false;
        public override bool CanGoNext => false;

        protected override void ProcessModel(StepModel model)
        {
            
        }

        protected override Reasons ValidateModel(StepModel model)
        {
            return Reasons.Success;
        }
    }
}

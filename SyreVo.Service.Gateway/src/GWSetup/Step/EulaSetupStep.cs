/*
 * Holds EULA acceptance at the entry of the wizard. Back is disabled and Next enabled. Validation
 * rejects an unaccepted EULA with IEASNotAccepted, and processing stores the accepted flag into
 * the step's own model.
 */
using SyreVo.Service.Gateway.GWSetup.Step.Abstract;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Service.Gateway.GWSetup.Step
{
    public class EulaSetupStep : SetupStepBase
    {
        public EulaSetupStep(EulaModel model)
            : base(model)
        {
        }

        public override bool CanGoBack => false;

        public override bool CanGoNext => true;

        protected override void ProcessModel(StepModel model)
        {
            (_model as EulaModel).IsEulaAccepted = (model as EulaModel).IsEulaAccepted;
        }

        protected override Reasons ValidateModel(StepModel model)
        {
            if(!(model as EulaModel).IsEulaAccepted)
            {
                return Reasons.IEASNotAccepted;
            }
            return Reasons.Success;
        }
    }
}

/*
 * Acts as a pass-through step in the setup sequence: it cannot go back but can go forward, accepts
 * any model as valid and changes nothing when processed, so it only carries its stored model for
 * navigation and responses.
 */
using SyreVo.Service.Gateway.GWSetup.Step.Abstract;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Service.Gateway.GWSetup.Step
{
    public class ResettingStep : SetupStepBase
    {
        public override bool CanGoBack
        {
            get
            {
                return false;
            }
        }

        public override bool CanGoNext
        {
            get
            {
                return true;
            }
        }

        public ResettingStep(StepModel model) : base(model) { }


        protected override void ProcessModel(StepModel model)
        {
        }

        protected override Reasons ValidateModel(StepModel model)
        {
            return Reasons.ok;
        }
    }
}

/*
 * Stores the connection mode choices. Back and Next are always enabled and any model passes
 * validation. Processing copies AsDordalixDevice and AsManage into the step's own model, which the
 * review model also holds.
 */
using SyreVo.Service.Gateway.GWSetup.Step.Abstract;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Service.Gateway.GWSetup.Step
{
    public class ConnectionModeStep : SetupStepBase
    {
        public ConnectionModeStep(StepModel model)
            : base(model)
        {
        }

        public override bool CanGoBack => true;

        public override bool CanGoNext => true;

        protected override void ProcessModel(StepModel model)
        {
            // The incoming model is cast to ConnectionModeStepModel, and both values are copied as
            // they are, nulls included.
            var withMr = model as ConnectionModeStepModel;
            (this._model as ConnectionModeStepModel).AsDordalixDevice = withMr.AsDordalixDevice;
            (this._model as ConnectionModeStepModel).AsManage = withMr.AsManage;
        }

        protected override Reasons ValidateModel(StepModel model)
        {
            return Reasons.Success;
        }
    }
}

/*
 * Forms one step of a gateway setup sequence: each step holds its own StepModel, links to
 * neighbouring steps through _next and _prev, and leaves checking and applying a submitted model
 * to subclasses. Callers reach the subclass logic through Validate and Process, and report back
 * through GetResponse.
 */
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Service.Gateway.GWSetup.Step.Abstract
{
    public abstract class SetupStepBase : IStep<SetupStepBase, StepModel>
    {
        /// <summary>
        /// Links are one-way: SetNext and SetPrev set only this step's field, so two-way navigation
        /// needs both calls on both steps.
        /// </summary>
        protected SetupStepBase _next;
        protected SetupStepBase _prev;
        protected StepModel _model;
        private Reasons? _reason;
        public SetupStepBase(StepModel model)
        {
            _model = model;
        }

        public abstract bool CanGoBack
        {
            get;
        }

        public abstract bool CanGoNext
        {
            get;
        }

        protected abstract Reasons ValidateModel(StepModel model);
        protected abstract void ProcessModel(StepModel model);

        public StepModel GetModel()
        {
            return _model;
        }

        public SetupStepBase NextStep()
        {
            return _next;
        }

        public SetupStepBase PrevStep()
        {
            return _prev;
        }

        public void SetNext(SetupStepBase next)
        {
            _next = next;
        }

        public void SetPrev(SetupStepBase prev)
        {
            _prev = prev;
        }

        public void Process(StepModel model)
        {
            this.ProcessModel(model);
        }

        public void SetReason(Reasons? reason)
        {
            _reason = reason;
        }

        /// <summary>
        /// A submitted model is checked only when the stored model's Step matches step; otherwise
        /// previousstepnotnullexception is returned and ValidateModel never runs.
        /// </summary>
        public Reasons Validate(StepModel model, Steps step)
        {
            if (_model.Step != step)
                return Reasons.previousstepnotnullexception;
            else
                return this.ValidateModel(model);
        }

        /// <summary>
        /// ResultCode is always success, and Reason is filled only after SetReason was given a
        /// non-null value.
        /// </summary>
        public SetupResponse GetResponse()
        {
            var response = new SetupResponse(ResultCode.success, this._model);
            if (_reason.HasValue)
                response.Reason = _reason.Value;
            return response;
        }
    }
}

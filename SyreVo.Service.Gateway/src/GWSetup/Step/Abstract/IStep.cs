using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Service.Gateway.GWSetup.Step.Abstract
{
    public interface IStep<TStep, TModel>
    {
        /// <summary>
        /// Return the step class of the next step.
        /// </summary>
        /// <returns>Return step implementation</returns>
        TStep NextStep();

        /// <summary>
        /// Return the step class of the prewivios step.
        /// </summary>
        /// <returns>Return step implementation</returns>
        TStep PrevStep();

        /// <summary>
        /// Process save model to session
        /// </summary>
        /// <param name="model">Current steps model</param>
        void Process(TModel model);

        /// <summary>
        /// If the given data is not valid return that errors.      
        /// It will return any error as long as the recevied data is not fit to the defined rules base on specs. 
        /// </summary>
        /// <param name="model">Current steps model</param>
        /// <param name="step">Step code</param>
        /// <returns>If the given data is not valid return that errors.</returns>
        Reasons Validate(TModel model, Steps step);

        /// <summary>
        /// Representing by data of step for setup page.
        /// </summary>
        /// <returns>Return setup model for current step.</returns>
        SetupResponse GetResponse();
    }
}

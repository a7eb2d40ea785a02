using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Service.Gateway.GWSetup.Abstract
{
    /// <summary>
    /// It's representing setup steps and also checking that local gw is setup or not.
    /// </summary>
    public interface ISetupManager
    {
        /// <summary>
        /// Checked that GW have been setup or not.
        /// </summary>
        /// <returns>Returning true if GW has been setup</returns>
        bool IsSetupFinished();

        /// <summary>
        /// Reseting setup process
        /// </summary>
        void Reset();

        /// <summary>
        /// Finishing setup process - It's meaning Setup Step Need to move on StepType.Finished
        /// </summary>
        void Finished();

        /// <summary>
        /// Monitoring registration process
        /// </summary>
        void Registering();

        /// <summary>
        /// If the GW setup process aren't finished it will move on prewivios steps.
        /// Because it's executed only in setup pages
        /// Wraps the call of GoBack method of inner steps implementations
        /// Wraps the call of GetError method of inner steps implementations
        /// </summary>
        /// <returns>Returns error or prewivios step's session data</returns>
        SetupResponse GoBack();

        /// <summary>
        /// Wraps the call of GetError method of inner steps implementations
        /// Wraps the call of Processs method of inner steps implementations
        /// Wraps the call of Going on next step method of inner steps implementations
        /// </summary>
        /// <param name="model">Current steps model</param>
        /// <param name="step">Curren setup step</param>
        /// <returns>Return response</returns>
        SetupResponse GoNext(StepModel model, Steps step);
        SetupResponse GetCurrentStep();
        void Resetting();
        void RegistrationError(Reasons? reason = null);
    }
}

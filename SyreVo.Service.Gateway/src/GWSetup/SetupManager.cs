/*
 * Runs the gateway setup wizard as a linked chain of step objects, each wrapping its own model,
 * built by Init and tracked in _currentSteup. GoNext gives the caller's model to the current step
 * for validation, and only on Success lets the step store it and moves forward. GoBack moves back
 * only when the step allows it. Registering, Finished, Resetting and RegistrationError jump by
 * walking forward until a step's model reports the wanted Steps value. Reset calls Init again,
 * which discards every entered value.
 */
using Newtonsoft.Json;
using SyreVo.Service.Gateway.GWSetup.Abstract;
using SyreVo.Service.Gateway.GWSetup.Step;
using SyreVo.Service.Gateway.GWSetup.Step.Abstract;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using System.IO;

namespace SyreVo.Service.Gateway.GWSetup
{

    public class SetupManager : ISetupManager
    {
        private SetupStepBase _currentSteup;
        /// <summary>
        /// Kept so the jump methods can restart their walk from the start of the chain when they
        /// reach a step with no next step.
        /// </summary>
        private SetupStepBase _firstStep;
        public SetupManager()
        {
            Init();
        }

        public bool IsSetupFinished()
        {
            // Setup counts as finished only while the current step's model reports
            // Finished_Registration; jumping there with Finished makes this true.
            return _currentSteup.GetModel().Step == Steps.Finished_Registration;
        }

        public void Registering()
        {
            while (_currentSteup.GetModel().Step != Steps.Registering)
            {
                // A null NextStep wraps the walk back to the first step, so a target behind the
                // current step is still reached by going round the chain.
                _currentSteup = _currentSteup.NextStep() ?? _firstStep;
            }
        }

        public void Finished()
        {
            while (_currentSteup.GetModel().Step != Steps.Finished_Registration)
            {
                _currentSteup = _currentSteup.NextStep() ?? _firstStep;
            }
        }

        public void Resetting()
        {
            while (_currentSteup.GetModel().Step != Steps.Resetting)
            {
                _currentSteup = _currentSteup.NextStep() ?? _firstStep;
            }
        }

        public void RegistrationError(Reasons? reason = null)
        {
            while (_currentSteup.GetModel().Step != Steps.RegistrationError)
            {
                _currentSteup = _currentSteup.NextStep() ?? _firstStep;
            }
            // The reason is set only after the walk lands on the error step, so it is stored on
            // that step alone; a null reason is passed on as given.
            _currentSteup.SetReason(reason);
        }

        public void Reset()
        {
            Init();
        }

        public SetupResponse GoBack()
        {
            // When the step forbids going back, the position is left unchanged and the caller gets
            // Fail with ButtonIsDisabled.
            if (_currentSteup.CanGoBack)
            {
                _currentSteup = _currentSteup.PrevStep();
                return _currentSteup.GetResponse();
            }
            return new SetupResponse(ResultCode.Fail, Reasons.ButtonIsDisabled);
        }

        public SetupResponse GoNext(StepModel model, Steps step)
        {
            // Starts as ButtonIsDisabled so that a step with CanGoNext false reports that reason
            // instead of a validation result.
            Reasons validationResult = Reasons.ButtonIsDisabled;
            if (_currentSteup.CanGoNext)
            {
                validationResult = _currentSteup.Validate(model, step);
                if (validationResult == Reasons.Success)
                {
                    // Process runs only after Validate returns Success, so a rejected model is
                    // never copied into the step, and the move forward happens only after
                    // processing.
                    _currentSteup.Process(model);
                    _currentSteup = _currentSteup.NextStep();
                    return _currentSteup.GetResponse();
                }
            }
            return new SetupResponse(ResultCode.Fail, validationResult);
        }

        public SetupResponse GetCurrentStep()
        {
            return _currentSteup.GetResponse();
        }

        private void Init()
        {
            EulaModel eula = new EulaModel();
            ConnectionModel connection = new ConnectionModel();
            RegistrationInfoModel registration = new RegistrationInfoModel();
            ConnectionModeStepModel connectionMode = new ConnectionModeStepModel
            {
                AsDordalixDevice = null,
                AsManage = null
            };
            // The review model holds the same model instances that the earlier steps write into,
            // so whatever those steps process is visible through it without copying.
            ReviewModel review = new ReviewModel
            {
                Eula = eula,
                Connection = connection,
                Registration = registration,
                ConnectionModeStepModel = connectionMode
            };
            RegisteredModel registered = new RegisteredModel();
            RegisteringModel registering = new RegisteringModel();
            ResettingModel resetting = new ResettingModel();
            RegistrationErrorModel error = new RegistrationErrorModel();

            EulaSetupStep eulaSetupStep = new EulaSetupStep(eula);
            ConnectionSetupStep connectionSetupStep = new ConnectionSetupStep(connection);
            RegistrationInfoStep registrationInfoStep = new RegistrationInfoStep(registration);
            ReviewStep reviewStep = new ReviewStep(review);
            RegisteringStep registeringStep = new RegisteringStep(registering);
            RegisteredStep registeredStep = new RegisteredStep(registered);
            ResettingStep resettingStep = new ResettingStep(resetting);
            RegistrationErrorStep registrationErrorStep = new RegistrationErrorStep(error);
            ConnectionModeStep connectionModeStep = new ConnectionModeStep(connectionMode);

            // Forward and back links form the main path: EULA, connection, registration info,
            // connection mode, review, registering, registered. Each pair is linked both ways so
            // GoNext and GoBack agree.
            eulaSetupStep.SetNext(connectionSetupStep);
            connectionSetupStep.SetPrev(eulaSetupStep);

            connectionSetupStep.SetNext(registrationInfoStep);
            registrationInfoStep.SetPrev(connectionSetupStep);

            registrationInfoStep.SetNext(connectionModeStep);
            connectionModeStep.SetPrev(registrationInfoStep);

            connectionModeStep.SetNext(reviewStep);
            reviewStep.SetPrev(connectionModeStep);

            reviewStep.SetNext(registeringStep);
            registeringStep.SetPrev(reviewStep);

            registeringStep.SetNext(registeredStep);
            registeredStep.SetPrev(registeringStep);

            // Registered, resetting and registration error are linked forward only; the jump
            // methods reach them by walking along these links.
            registeredStep.SetNext(resettingStep);

            resettingStep.SetNext(registrationErrorStep);
            _firstStep = eulaSetupStep;

            if (System.IO.File.Exists(GetMigrateGWJsonFile()))
            {
                // Every backslash is doubled before parsing, so a Windows path written with single
                // backslashes, such as C:\conf, becomes the valid JSON escape C:\\conf.
                string json = System.IO.File.ReadAllText(GetMigrateGWJsonFile()).Replace("\\", "\\\\");
                var model = JsonConvert.DeserializeObject<GWMigration>(json);
                // Only a Migration type starts the wizard at the registering step, skipping the
                // input steps; any other type, or no file at all, starts at the EULA step.
                if(model.MigrationType == GWMigrationType.Migration)
                {
                    _currentSteup = registeringStep;
                }
                else
                {
                    _currentSteup = eulaSetupStep;
                }
            }
            else
            {
                _currentSteup = eulaSetupStep;
            }
        }

        private string GetMigrateGWJsonFile()
        {
            // Resolved against the process's current working directory, not the assembly's folder;
            // for example, a working directory of /app gives /app/conf/migration.json.
            return Path.Combine(Directory.GetCurrentDirectory(), "conf", "migration.json");
        }
    }
}

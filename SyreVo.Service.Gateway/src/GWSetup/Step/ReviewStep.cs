/*
 * Finishes setup by saving the reviewed configuration and a fixed local database configuration
 * into the conf folder beside the binaries, then asking the restart service to restart the hosts.
 * Validation always succeeds, so processing runs with whatever model is submitted.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using SyreVo.Service.Gateway.GWSetup.Step.Abstract;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using OBROVIK.Service.SystemConfiguration.Services.Abstract;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;

namespace SyreVo.Service.Gateway.GWSetup.Step
{
    public class ReviewStep : SetupStepBase
    {
        public ReviewStep(StepModel model) : base(model)
        {
        }
        public override bool CanGoBack
        {
            get
            {
                return true;
            }
        }

        public override bool CanGoNext
        {
            get
            {
                return true;
            }
        }

        protected override void ProcessModel(StepModel model)
        {
            var review = model as ReviewModel;
            // Resolves to conf one level above the assembly folder, the same layout
            // RegistrationInfoStep reads appsettings.json from.
            var config = Path.GetFullPath(Path.Combine(Path.GetFullPath(Path.Combine(AssemblyDirectory.ToString(), "..")), "conf"));
            // File.WriteAllText replaces any existing file. A model that is not a ReviewModel
            // becomes null and is serialized as null.
            File.WriteAllText(Path.Combine(config, "preconfiggured_gw" + ".json"), Newtonsoft.Json.JsonConvert.SerializeObject(review));

            // These settings ignore the submitted model: a local Firebird server with no port,
            // user or password.
            DatabaseSettings databaseSettings = new DatabaseSettings()
            {
                DatabaseType = DatabaseType.Firebird,
                Server = "(local)",
                PortNumber = null,
                UserID = null,
                Password = null,
                DatabaseName = DatabaseName.Syrevo,
            };

            File.WriteAllText(Path.Combine(config, "DatabaseConfiguration" + ".json"), Newtonsoft.Json.JsonConvert.SerializeObject(databaseSettings, Newtonsoft.Json.Formatting.Indented), System.Text.Encoding.UTF8);
            // The restart is requested only after both files are written, so it happens with the
            // new configuration already on disk.
            var restartService = IoC.Instance().Get<IRestartService>();
            restartService.RestartHosts();

        }

        protected override Reasons ValidateModel(StepModel model)
        {
            return Reasons.ok;
        }
        public static string AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(typeof(ReviewStep).GetTypeInfo().Assembly.CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }
    }
}

/*
 * Records what kind of process is running, its registry host URL and whether a service launched
 * it. Every value is fixed in the constructor except ApiUrls.
 */
using System;
using System.Linq;

namespace SyreVo.Main.LauncherCommon.Models {
    /// <summary>
    /// What the running process is, from its type and command line ("--service" when a service wrapper starts it).
    /// </summary>
    public class ProcessInformation {
        /// <summary>
        /// These are the text forms of the process type: Master maps to master, and every other
        /// ProcessType value maps to replica.
        /// </summary>
        public const string MASTER_PROCESS = "master";
        public const string REPLICA_PROCESS = "replica";

        public ProcessInformation(string[] commandLine, ProcessType processType, string registryHostUrl) {
            ProcessType = processType;
            ProcessTypeDeclaration = processType == ProcessType.Master ? MASTER_PROCESS : REPLICA_PROCESS;
            Description = processType.ToString();
            RegistryHostUrl = registryHostUrl;
            // An argument counts if it reads service, ignoring case, once leading dashes and
            // slashes are removed. So --service, -Service and /service all match, but service-mode
            // does not.
            IsStartedByService = commandLine.Any(arg => string.Equals(arg.TrimStart('-', '/'), "service", StringComparison.OrdinalIgnoreCase));
        }

        public ProcessType ProcessType { get; }

        public string ProcessTypeDeclaration { get; }

        public string Description { get; }

        public string RegistryHostUrl { get; }

        public bool IsStartedByService { get; }

        /// <summary>
        /// This is the only writable property and stays null until a caller sets it.
        /// </summary>
        public string ApiUrls { get; set; }
    }
}

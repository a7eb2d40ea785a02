/*
 * Result of an uninstallation task: its status plus counters for removed, no agent found and
 * failed, and a total that nothing here checks against their sum.
 */
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.TaskManager;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Installation
{
	[DataContract(Name = "uninstallationStatus")]
	public class UninstallationStatus
	{
		[DataMember(Name = "taskStatusResult")]
		public TaskStatusResult StatusResult { get; set; }

		[DataMember(Name = "uninstalled")]
		public int Uninstalled { get; set; }

		[DataMember(Name = "noAgentFound")]
		public int NoAgentFound { get; set; }

		[DataMember(Name = "uninstallationFailed")]
		public int UninstallationFailed { get; set; }

		[DataMember(Name = "total")]
		public int Total { get; set; }
    }
}

/*
 * Result of an installation task, holding its status plus counters for new installs, upgrades,
 * already current, failed and a total.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

using OBROVIK.Utility.DomainModel.TaskManager;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Installation
{
	[DataContract(Name = "installationStatus")]
	public class InstallationStatus
	{
		[DataMember(Name = "taskStatusResult")]
		public TaskStatusResult StatusResult { get; set; }

		[DataMember(Name = "newlyInstalled")]
		public int NewlyInstalled { get; set; }

		[DataMember(Name = "upgraded")]
		public int Upgraded { get; set; }

		[DataMember(Name = "upToDate")]
		public int AlreadyUpToDate { get; set; }

		[DataMember(Name = "installationFailed")]
		public int InstallationFailed { get; set; }

		/// <summary>
		/// Set independently; nothing here checks that it equals the sum of the four counters.
		/// </summary>
		[DataMember(Name = "total")]
		public int Total { get; set; }
	}
}

/*
 * Contract for scheduling an immediate discovery task from a request and its operation targets,
 * returning an int; createdBy defaults to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using OBROVIK.Utility.DomainModel.TaskManager;

using SyreVo.Utility.DomainModel.Discovery;

namespace SyreVo.Manager.Discovery.Services
{
	internal interface IDiscoveryTaskScheduler
	{
		#region Public Methods

		Task<int> ScheduleImmediateDiscoveryTask(DiscoveryTaskRequest discoveryTaskRequest, List<OperationTarget> discoveryTargets, string createdBy = null);

		#endregion
	}
}

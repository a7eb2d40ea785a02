/*
 * Contract for managing discovery: starting, scheduling, running and deleting discovery jobs,
 * reading task status and discovered devices, and updating refresh times, polling intervals and
 * gateway-proxy use.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using OBROVIK.Utility.DomainModel.Discovery.Enums;

using SyreVo.Utility.DomainModel.Discovery;

namespace SyreVo.Manager.Discovery.Services
{
	public interface IDiscoveryManager
	{
		#region Methods

		/// <summary>
		/// Returns an int, and the status, device and request lookups below take an int task id.
		/// </summary>
		Task<int> InitiateDiscovery(List<DiscoveryDetails> discoveryDetails, string createdBy, DiscoveryType discoveryType);

		Task ReschedulePeriodicDiscoveries();

		/// <summary>
		/// Returns a single active task id, while the next method returns all of them.
		/// </summary>
		int GetActiveDiscoveryTaskId();

		IEnumerable<int> GetActiveDiscoveryTasksIds();

		Task<int> GetScheduledDiscoveryTasksCount();

		Task<IEnumerable<DiscoveryInfo>> GetDiscoveryScheduledTasks();

		Task<DiscoveryDetails> GetDiscoveryJob(string jobName);

		void DeleteDiscoveryJobs(IEnumerable<string> jobNames);

		Task<int> RunDiscoveryTask(List<string> jobNames, string createdBy);

		Task<int> AddAndRunDiscoveryTask(List<DiscoveryDetails> discoveryDetails, string createdBy, DiscoveryType discoveryType);

		/// <summary>
		/// Unlike the task-level methods, this returns a string, and startNow defaults to true.
		/// </summary>
		string AddDiscoveryTask(DiscoveryDetails discoveryDetails, string createdBy, bool startNow = true);

		Task<DiscoveryTaskStatus> GetDiscoveryTaskStatus(int taskId);

		void CreateDiscoveryTaskFinishedNotification(int taskId);

		/// <summary>
		/// Passwords are requested only when the flag is set; it defaults to false.
		/// </summary>
		List<DiscoveryDetails> GetDefaultDiscoverySettings(bool isPasswordsRequired = false);

		Task<IEnumerable<KeyValuePair<string, string>>> GetDiscoveredDevices(int taskId);

		bool UpdateLastRefreshTime(List<DiscoveryDetails> discoveryDetails);

		DiscoveryTaskRequest GetTaskRequest(int taskId);

		List<string> GetRegisterDeviceTargets(int taskId);

		/// <summary>
		/// Both parameters are optional and default to null, so callers may pass either, both or
		/// neither.
		/// </summary>
		Task<bool> UpdateDiscoveryData(DiscoveryDetails discoveryDetails = null, List<string> jobNames = null);

		Task<bool> GetDordalixDiscoveryData(string createdBy);

		Task RunTasksEmptyRefreshTime();

		Task UpdatePollingIntervals();

		/// <summary>
		/// The two overloads select devices either by target address or by registration task id.
		/// </summary>
		Task UpdateDeviceUseGWProxy(List<string> targetAddresses);

		Task UpdateDeviceUseGWProxy(int registrationTaskId);

		#endregion
	}
}

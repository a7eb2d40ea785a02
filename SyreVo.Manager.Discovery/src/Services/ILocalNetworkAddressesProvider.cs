/*
 * Contract that turns discovery details into operation targets asynchronously, either from the
 * local network or by broadcasting for agent hosts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using OBROVIK.Utility.DomainModel.TaskManager;

using SyreVo.Utility.DomainModel.Discovery;

namespace SyreVo.Manager.Discovery.Services
{
	internal interface ILocalNetworkAddressesProvider
	{
		#region Public Methods

		Task<List<OperationTarget>> GetLocalNetworkTargetsForDiscovering(DiscoveryDetails discoveryDetails);

		Task<List<OperationTarget>> BroadcastZenviviaAgentHosts(DiscoveryDetails discoveryDetails);

		#endregion
	}
}

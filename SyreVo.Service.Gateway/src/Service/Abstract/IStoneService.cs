/*
 * Contract to start stone from a StoneConfig, stop it, and ask whether it runs.
 */
using SyreVo.Utility.DomainModel.Stone;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    public interface IStoneService
    {
        bool StoneIsRunning { get; }
        /// <summary>
        /// stopOnFailedStart defaults to true when the caller omits it.
        /// </summary>
        bool Start(StoneConfig config, bool stopOnFailedStart = true);
        void Stop();
    }
}

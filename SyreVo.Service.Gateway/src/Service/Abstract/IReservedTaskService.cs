/*
 * Contract to read reserved task configuration, apply it, and confirm it was applied.
 */
using SyreVo.Utility.DomainModel.ReservedTasks;
using System;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    public interface IReservedTaskService
    {
        ReservedTaskConfiguration GetCurrnetConfiguration();
        void ApplyConfiguration(ReservedTaskConfiguration configuration);
        /// <summary>
        /// Offset defaults to null when the caller omits it.
        /// </summary>
        void EnsureThatConfigurationApplied(TimeSpan? offset = null);
    }
}

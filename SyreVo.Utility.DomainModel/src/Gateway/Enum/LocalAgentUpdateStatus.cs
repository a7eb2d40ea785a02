/*
 * The local agent update result, from UpToDate 0 to Failed 2, with CannotUpdate aliasing Failed.
 */
using System;

namespace SyreVo.Utility.DomainModel.Gateway.Enum
{
    public enum LocalAgentUpdateStatus
    {
        UpToDate = 0,
        Updated = 1,
        Failed = 2,
        CannotUpdate = Failed,
    }
}

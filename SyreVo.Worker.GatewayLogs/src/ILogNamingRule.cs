/*
 * Contract that derives a string name for a given log source.
 */
using SyreVo.Worker.GatewayLogs.Services.Internal;

namespace SyreVo.Worker.GatewayLogs.Services
{
    public interface ILogNamingRule
    {
        string GetName(ILogSource logSource);
    }
}

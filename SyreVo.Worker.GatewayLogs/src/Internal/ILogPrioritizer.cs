/*
 * Contract that gives each log source an integer priority; higher values sort first.
 */
namespace SyreVo.Worker.GatewayLogs.Services.Internal
{
    public interface ILogPrioritizer
    {
        int GetPriority(ILogSource source);
    }
}

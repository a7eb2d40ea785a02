/*
 * Contract for collecting named log sources, then producing one in-memory stream.
 */
using System.IO;

namespace SyreVo.Worker.GatewayLogs.Services.Internal
{
    public interface ILogContainer
    {
        void Add(string name, ILogSource logSource);
        MemoryStream RealizeStream();
    }
}

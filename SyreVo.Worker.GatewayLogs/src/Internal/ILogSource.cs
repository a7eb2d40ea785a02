/*
 * Contract for a named log with a save time and a readable stream.
 */
using System;
using System.IO;

namespace SyreVo.Worker.GatewayLogs.Services.Internal
{
    public interface ILogSource
    {
        string Name { get; }
        DateTime SavedDateTime { get; }

        Stream GetStream();
    }
}

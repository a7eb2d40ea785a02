/*
 * Exception signalling that a log entry would exceed a container's size budget.
 */
using System;

namespace SyreVo.Worker.GatewayLogs.Services.Internal.LogContainers
{
    public class LogContainerOverflowException : Exception
    {
        public LogContainerOverflowException() { }
    }
}

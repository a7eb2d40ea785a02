/*
 * A message-only exception, visible only inside this assembly.
 */
using System;

namespace SyreVo.Worker.Discovery.Service.Exceptions
{
    internal class DiscoveryException : Exception
    {
        public DiscoveryException(string message) : base(message)
        {
        }
    }
}

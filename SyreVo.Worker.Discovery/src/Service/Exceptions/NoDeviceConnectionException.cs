/*
 * A message-only exception that the LDA engine throws when no devices are found or the lookup
 * times out.
 */
namespace SyreVo.Worker.Discovery.Service.Exceptions
{
    using System;

    public class NoDeviceConnectionException : Exception
    {
        public NoDeviceConnectionException(string msg)
            : base(msg)
        {
        }
    }
}

/*
 * A serializable exception with an optional message and no data beyond Exception.
 */
using System;

namespace SyreVo.Worker.Discovery.Service.Exceptions
{
    [Serializable]
    public class DeviceDeletedException : Exception
    {
        public DeviceDeletedException()
        {

        }
        public DeviceDeletedException(string message) : base(message) { }
    }
}

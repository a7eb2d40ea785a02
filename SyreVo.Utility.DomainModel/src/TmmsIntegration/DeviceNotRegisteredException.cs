/*
 * A dedicated exception type that lets callers catch this case on its own; the three constructors
 * only forward to Exception's matching ones.
 */
using System;

namespace SyreVo.Utility.DomainModel.TmmsIntegration
{
    public class DeviceNotRegisteredException : Exception
    {
        public DeviceNotRegisteredException()
            :base()
        {
        }
        public DeviceNotRegisteredException(string message)
            :base(message)
        {
        }
        public DeviceNotRegisteredException(string message, Exception inner)
            : base(message, inner)
        { 
        }
    }
}

using System;
using System.Net.Sockets;

namespace OBROVIK.Utility.DomainModel.Exceptions
{
    public static class NetworkExceptionExtensions
    {
        /// <summary>The exception, or one inside it, says that the network or the host could not be reached.</summary>
        public static bool IsNetworkUnreacheble(this Exception exception)
        {
            for (var current = exception; current != null; current = current.InnerException)
            {
                if (current is SocketException socketException
                    && (socketException.SocketErrorCode == SocketError.NetworkUnreachable
                        || socketException.SocketErrorCode == SocketError.HostUnreachable
                        || socketException.SocketErrorCode == SocketError.NetworkDown))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

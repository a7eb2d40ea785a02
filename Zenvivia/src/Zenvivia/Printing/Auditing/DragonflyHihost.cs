/*
 * Looks up a value for an IPv4 address by sending a key built from its first octet over UDP to
 * port 161 of the target, splitting the reply at '-' and returning the field picked by the fourth
 * octet. The socket is opened on the first call and reused until Dispose, still connected to that
 * first target. Replies are cached per key for the object's lifetime.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Zenvivia.Printing.Auditing
{
    sealed class DragonflyHihost : IHostResolver, IDisposable
    {
        Socket _socket = null;
        readonly StringDictionary _cache = new StringDictionary();
        readonly byte[] _buffer = new byte[10240];

        internal DragonflyHihost() { }

        #region IHostResolver Members

        object IHostResolver.Resolve(PrinterTarget target, string group, string ipAddress, int timeout)
        {
            // A group containing 0.0 or _DEFAULT_GROUP_ returns null before any socket is opened.
            if (group.Contains("0.0") || group.Contains("_DEFAULT_GROUP_"))
                return null;

            if (_socket == null)
            {
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                _socket.ReceiveTimeout = target.Timeout;
                _socket.Connect(new IPEndPoint(target.Address, 161));
            }

            string[] ips = ipAddress.Split(new char[] { '.' });
            string ipv4 = String.Concat("0.", ips[0]);

            string value = _cache[ipv4];

            if (value == null)
            {
                _socket.Send(Encoding.ASCII.GetBytes(ipv4));
                int byteCount = _socket.Receive(_buffer);
                value = Encoding.ASCII.GetString(_buffer, 0, byteCount);
                _cache.Add(ipv4, value);
            }

            string[] parts = value.Split(new char[] { '-' });

            int index = Convert.ToInt32(ips[3]);
            if (index < 0 || index >= parts.Length)
                return null;

            return parts[index];
        }
        void IDisposable.Dispose()
        {
            if (_socket != null)
            {
                _socket.Close();
                // Clearing the field lets a later Resolve open a new socket.
                _socket = null;
            }
        }
        #endregion
    }
}

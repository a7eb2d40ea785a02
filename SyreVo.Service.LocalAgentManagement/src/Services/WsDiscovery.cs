/*
 * Finds hosts on one network interface by multicasting a WS-Discovery Probe over UDP to port 3702
 * and recording the source address of every datagram that comes back. For each IPv4 or IPv6
 * unicast address, one socket joins the interface's multicast groups of that family and binds to
 * the local address. A background receive loop starts on the socket before the probes are sent.
 * All loops add to one shared concurrent bag, and the method returns once every loop has ended.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace SyreVo.Service.LocalAgentManagement.Services
{
    internal class WsDiscovery
    {
        private const int multicastPort = 3702;
        /// <summary>
        /// Port 0 lets the operating system pick a free local port, and replies to the probe come
        /// back to that port.
        /// </summary>
        private const int unicastPort = 0;
        /// <summary>
        /// The {messageId} placeholder is replaced with a new GUID for each socket. The probe asks
        /// for devices of type Computer.
        /// </summary>
        private const string xmlTemplate = @"<s:Envelope xmlns:s=""http://www.w3.org/2003/05/soap-envelope"" xmlns:a=""http://schemas.xmlsoap.org/ws/2004/08/addressing"">
  <s:Header>
    <a:Action s:mustUnderstand=""1"">http://schemas.xmlsoap.org/ws/2005/04/discovery/Probe</a:Action>
    <a:MessageID>urn:uuid:{messageId}</a:MessageID>
    <a:ReplyTo>
      <a:Address>http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous</a:Address>
    </a:ReplyTo>
    <a:To s:mustUnderstand=""1"">urn:schemas-xmlsoap-org:ws:2005:04:discovery</a:To>
  </s:Header>
  <s:Body>
    <Probe xmlns=""http://schemas.xmlsoap.org/ws/2005/04/discovery"">
      <d:Types xmlns:d=""http://schemas.xmlsoap.org/ws/2005/04/discovery"" xmlns:dp0=""http://schemas.microsoft.com/windows/pub/2005/07"">dp0:Computer</d:Types>
    </Probe>
  </s:Body>
</s:Envelope>";

        /// <summary>
        /// Records the sender of each datagram without reading its content, so the bag can hold the
        /// same address more than once. The loop ends on any exception; a SocketException,
        /// including a receive timeout, ends it silently. This method disposes the socket in every
        /// case.
        /// </summary>
        private static void GetSocketResponse(Socket socket, ConcurrentBag<IPAddress> adresses)
        {
            try
            {
                var buffer = new byte[3000];

                while (true)
                {
                    // Seeding with the local endpoint gives ReceiveFrom an endpoint of the right
                    // address family; the call then overwrites it with the sender's endpoint.
                    EndPoint endPoint = socket.LocalEndPoint;
                    socket.ReceiveFrom(buffer, ref endPoint);

                    if (endPoint is IPEndPoint ipEndPoint)
                    {
                        adresses.Add(ipEndPoint.Address);
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                socket.Dispose();
            }
        }

        /// <summary>
        /// ReceiveTimeout applies to each receive call, so a loop ends only after timeout ms with
        /// no datagram, and total time can exceed timeout while replies keep coming.
        /// </summary>
        public static async Task<IEnumerable<IPAddress>> PerformWsDiscoveryAsync(NetworkInterface netInterface, int timeout)
        {
            var ipAddresses = new ConcurrentBag<IPAddress>();
            var asyncTasks = new List<Task>();

            var ipProps = netInterface.GetIPProperties();
            // Both this query and the per-family filter below are lazy LINQ queries, re-evaluated
            // each time they are enumerated, for the joins and again for the sends.
            var multicastAddresses = ipProps.MulticastAddresses.Select(a => a.Address);
            foreach (var localIp in ipProps.UnicastAddresses.Select(a => a.Address))
            {
                // The socket is declared inside the loop, so each receive task captures its own
                // socket rather than the last one.
                Socket socket = null;
                var multicastAddressesForIpFamily = multicastAddresses.Where(a => a.AddressFamily == localIp.AddressFamily);

                if (localIp.AddressFamily == AddressFamily.InterNetwork)
                {
                    socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    foreach (var multicastAddress in multicastAddressesForIpFamily)
                    {
                        // Joins each same-family multicast group on this local address, with a TTL
                        // of 255 for outgoing multicast.
                        socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(multicastAddress, localIp));
                    }
                    socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 255);
                }
                else if (localIp.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Dgram, ProtocolType.Udp);
                    foreach (var multicastAddress in multicastAddressesForIpFamily)
                    {
                        // IPv6 joins use the local address's scope id to select the interface.
                        socket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.AddMembership, new IPv6MulticastOption(multicastAddress, localIp.ScopeId));
                    }
                    socket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.MulticastTimeToLive, 255);
                }
                else
                {
                    // Addresses of other families get no socket and no probe.
                    continue;
                }

                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
                socket.Bind(new IPEndPoint(localIp, unicastPort));
                socket.MulticastLoopback = true;
                socket.ReceiveTimeout = timeout;

                var probe = xmlTemplate.Replace("{messageId}", Guid.NewGuid().ToString());
                var probeBytes = Encoding.UTF8.GetBytes(probe);

                // The receive loop starts before the probes are sent and takes over the socket,
                // including its disposal.
                asyncTasks.Add(Task.Run(() => GetSocketResponse(socket, ipAddresses)));
                foreach (var multicastAddress in multicastAddressesForIpFamily)
                {
                    // One probe goes to each same-family multicast group on the WS-Discovery port;
                    // with no such group, nothing is sent and the loop just times out.
                    socket.SendTo(probeBytes, 0, probeBytes.Length, SocketFlags.None, new IPEndPoint(multicastAddress, multicastPort));
                }
            }

            // An interface with no IPv4 or IPv6 unicast addresses returns an empty bag at once.
            await Task.WhenAll(asyncTasks);
            return ipAddresses;
        }
    }
}

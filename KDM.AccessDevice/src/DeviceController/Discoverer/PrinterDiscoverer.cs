using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace KDM.AccessDevice.DeviceController.Discoverer
{
    /// <summary>
    /// Finds printers on the local segment: one SNMP v1 GET of a Printer-MIB object sent to a broadcast or
    /// multicast address; every address that answers is a printer.
    /// The environment setting SYREVO_DISCOVERY_INTERFACE (an interface name, e.g. "lo") limits the
    /// broadcast/multicast addresses to that interface.
    /// </summary>
    public static class PrinterDiscoverer
    {
        private static readonly string InterfaceName = Environment.GetEnvironmentVariable("SYREVO_DISCOVERY_INTERFACE");

        /// <summary>IPv4 broadcast address of every interface that is up.</summary>
        public static IEnumerable<IPAddress> BroadcastAddresses()
        {
            var result = new List<IPAddress>();
            foreach (var networkInterface in Interfaces())
            {
                foreach (var unicast in networkInterface.GetIPProperties().UnicastAddresses)
                {
                    if (unicast.Address.AddressFamily != AddressFamily.InterNetwork || unicast.IPv4Mask == null)
                        continue;
                    byte[] address = unicast.Address.GetAddressBytes();
                    byte[] mask = unicast.IPv4Mask.GetAddressBytes();
                    for (int i = 0; i < 4; i++)
                        address[i] = (byte)(address[i] | ~mask[i]);
                    var broadcast = new IPAddress(address);
                    if (!result.Contains(broadcast))
                        result.Add(broadcast);
                }
            }
            return result;
        }

        /// <summary>IPv6 all-nodes multicast address (ff02::1) scoped to every IPv6 interface that is up.</summary>
        public static IEnumerable<IPAddress> MulticastIPv6Addresses()
        {
            var result = new List<IPAddress>();
            foreach (var networkInterface in Interfaces().Where(n => n.Supports(NetworkInterfaceComponent.IPv6)))
            {
                var properties = networkInterface.GetIPProperties().GetIPv6Properties();
                if (properties == null)
                    continue;
                var multicast = IPAddress.Parse("ff02::1");
                multicast.ScopeId = properties.Index;
                result.Add(multicast);
            }
            return result;
        }

        /// <summary>Addresses of the printers that answer an SNMP GET of prtGeneralReset.1 sent to <paramref name="target"/>.</summary>
        public static Task<ISet<IPAddress>> DiscoverAllAsync(IPAddress target, int port, string community, int timeoutMs)
        {
            return ProbeAsync(target, port, community, Mib.Instance.GetOid("prtGeneralReset", 1), timeoutMs);
        }

        /// <summary>
        /// Local device agents (USB printers shared by a PC). Their agent is a host program that is not part of this
        /// tree and its announcement protocol is unknown, so nothing is sent and none are found.
        /// </summary>
        public static Task<ISet<IPAddress>> DiscoverLocalDeviceAgents(IPAddress target, int timeoutMs)
        {
            return Task.FromResult<ISet<IPAddress>>(new HashSet<IPAddress>());
        }

        internal static IEnumerable<NetworkInterface> Interfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                .Where(n => string.IsNullOrEmpty(InterfaceName) || n.Name == InterfaceName);
        }

        /// <summary>Sends one SNMP v1 GET of <paramref name="oid"/> and gathers the senders of the answers until the timeout.</summary>
        internal static async Task<ISet<IPAddress>> ProbeAsync(IPAddress target, int port, string community, string oid, int timeoutMs)
        {
            var found = new HashSet<IPAddress>();
            using (var client = new UdpClient(target.AddressFamily))
            {
                if (target.AddressFamily == AddressFamily.InterNetwork)
                    client.EnableBroadcast = true;
                byte[] request = GetRequest(community, oid);
                await client.SendAsync(request, request.Length, new IPEndPoint(target, port));
                var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                while (true)
                {
                    int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0)
                        break;
                    var receive = client.ReceiveAsync();
                    if (await Task.WhenAny(receive, Task.Delay(left)) != receive)
                        break;
                    try
                    {
                        var answer = receive.Result;
                        if (answer.Buffer.Length > 0 && answer.Buffer[0] == 0x30)
                            found.Add(answer.RemoteEndPoint.Address);
                    }
                    catch (AggregateException)
                    {
                        // e.g. ICMP port unreachable from one host: keep listening for the others
                    }
                }
            }
            return found;
        }

        private static byte[] GetRequest(string community, string oid)
        {
            byte[] varBind = Tlv(0x30, Tlv(0x06, EncodeOid(oid)), Tlv(0x05));
            byte[] pdu = Tlv(0xA0, Tlv(0x02, new byte[] { 1 }), Tlv(0x02, new byte[] { 0 }), Tlv(0x02, new byte[] { 0 }), Tlv(0x30, varBind));
            return Tlv(0x30, Tlv(0x02, new byte[] { 0 }), Tlv(0x04, Encoding.UTF8.GetBytes(community ?? string.Empty)), pdu);
        }

        private static byte[] EncodeOid(string oid)
        {
            var parts = oid.Trim('.').Split('.').Select(uint.Parse).ToArray();
            var stream = new MemoryStream();
            stream.WriteByte((byte)(parts[0] * 40 + parts[1]));
            foreach (uint part in parts.Skip(2))
            {
                var bytes = new Stack<byte>();
                uint value = part;
                bytes.Push((byte)(value & 0x7F));
                while ((value >>= 7) > 0)
                    bytes.Push((byte)(0x80 | (value & 0x7F)));
                foreach (byte b in bytes)
                    stream.WriteByte(b);
            }
            return stream.ToArray();
        }

        private static byte[] Tlv(byte tag, params byte[][] contents)
        {
            byte[] body = contents.SelectMany(c => c).ToArray();
            var stream = new MemoryStream();
            stream.WriteByte(tag);
            if (body.Length < 0x80)
            {
                stream.WriteByte((byte)body.Length);
            }
            else
            {
                stream.WriteByte(0x82);
                stream.WriteByte((byte)(body.Length >> 8));
                stream.WriteByte((byte)body.Length);
            }
            stream.Write(body, 0, body.Length);
            return stream.ToArray();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Numerics;

namespace OBROVIK.Utility.Common.Common
{
    public static class IpHelper
    {
        /// <summary>
        /// Every address from <paramref name="startIp"/> to <paramref name="endIp"/>, both included; empty when either is
        /// not an address, the two are of different families, or the start is past the end.
        /// </summary>
        public static IEnumerable<string> GetIPRange(string startIp, string endIp)
        {
            if (!IPAddress.TryParse(startIp, out var start) || !IPAddress.TryParse(endIp, out var end) || start.AddressFamily != end.AddressFamily)
            {
                return Enumerable.Empty<string>();
            }
            var length = start.GetAddressBytes().Length;
            var first = ToNumber(start);
            var last = ToNumber(end);
            var result = new List<string>();
            for (var current = first; current <= last; current++)
            {
                result.Add(ToAddress(current, length).ToString());
            }
            return result;
        }

        /// <summary>The address as text that sorts like the address: IPv4 octets as three digits, IPv6 as 32 hex digits.</summary>
        public static string GetSortableIp(IPAddress ipAddress)
        {
            var bytes = ipAddress.GetAddressBytes();
            return bytes.Length == 4 ? string.Join(".", bytes.Select(b => b.ToString("D3"))) : string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        public static string GetConvertedIpAddress(IPAddress ipAddress)
        {
            return GetSortableIp(ipAddress);
        }

        private static BigInteger ToNumber(IPAddress address)
        {
            var bytes = address.GetAddressBytes();
            return new BigInteger(bytes, isUnsigned: true, isBigEndian: true);
        }

        private static IPAddress ToAddress(BigInteger number, int length)
        {
            var bytes = number.ToByteArray(isUnsigned: true, isBigEndian: true);
            var padded = new byte[length];
            bytes.CopyTo(padded, length - bytes.Length);
            return new IPAddress(padded);
        }
    }
}

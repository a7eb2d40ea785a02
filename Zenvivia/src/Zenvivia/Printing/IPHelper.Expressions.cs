using System.Collections;
using System.Collections.Generic;
using System.Net;

namespace Zenvivia.Printing
{
    public sealed partial class IPHelper
    {
        /// <summary>Every address of an expression ("a.b.c.d", "a.b.c-d.e", "start-stop" or "net/prefix"), in order.</summary>
        public static IPAddress[] GetIPs(string expression)
        {
            Hashtable ipTable = new Hashtable();
            GetIPs(GetNormalizeIPExpression(expression), ipTable);
            List<IPAddress> ips = new List<IPAddress>();
            foreach (object key in ipTable.Keys)
            {
                ips.Add((IPAddress)key);
            }
            ips.Sort((x, y) => GetIntValueOfIp(x.GetAddressBytes(), false).CompareTo(GetIntValueOfIp(y.GetAddressBytes(), false)));
            return ips.ToArray();
        }

        /// <summary>The expression without blanks.</summary>
        private static string GetNormalizeIPExpression(string expression)
        {
            return expression == null ? string.Empty : expression.Trim().Replace(" ", string.Empty);
        }

        /// <summary>
        /// The value of address bytes: inMemoryOrder true gives the value IPAddress(long) takes for them (first byte lowest),
        /// false the value of the bytes read as a number (first byte highest), which is the form IPAddress(long) puts a
        /// host mask in.
        /// </summary>
        private static long GetIntValueOfIp(byte[] bytes, bool inMemoryOrder)
        {
            long value = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                int shift = inMemoryOrder ? 8 * i : 8 * (bytes.Length - 1 - i);
                value |= (long)bytes[i] << shift;
            }
            return value;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace Zenvivia.Printing
{
    public sealed partial class IPHelper
    {
        // Instantiation is not required as all methods are static
        public IPHelper()
        {

        }

        // Matches strings like 9 or 150-200 or 10.0.0-231.1 - does not handle leading zeroes
        private static readonly string rangeExp = @"(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5])";
        /// <summary>
        /// One octet value, or two octet values joined by a hyphen as a range.
        /// </summary>
        private static readonly string safeRangeExp = @"(?:" + rangeExp + @"|" + rangeExp + @"\-" + rangeExp + @")";

        // IPv4 with octet ranges
        private static readonly Regex IPEDRegEx = new Regex(
            @"^(?:((?:(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5]))|(?:(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5])\-(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5]))))\.(?:((?:(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5]))|(?:(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5])\-(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5]))))\.(?:((?:(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5]))|(?:(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5])\-(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5]))))\.(?:((?:(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5]))|(?:(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5])\-(?:[0-9]|[1-9][0-9]|[1][0-9][0-9]|2[0-4][0-9]|25[0-5]))))$");

        // Expands IP expression to full IP addresses
        private static void GetIPs(string expression, Hashtable ipTable)
        {
            // Parse the network notation such as 10.82.6.0/24
            if (expression.Split('/').Length == 2)
            {
                // A network block is resolved to its first and last address, then expanded as a
                // "start-stop" range by the recursive call.
                List<IPAddress> ips = GetIPsFromExpression(expression);
                if (ips != null && ips.Count == 2)
                    GetIPs(ips[0].ToString() + "-" + ips[1].ToString(), ipTable);
            }
            else if (IPEDRegEx.IsMatch(expression))
            {
                // Split the address at . and parse each section
                string[] ipTokens = expression.Split('.');
                // Holds one list of candidate values per dotted octet.
                ArrayList[] ranges = new ArrayList[ipTokens.Length];

                for (int j = 0; j < ranges.Length; j++)
                {
                    ranges[j] = new ArrayList();

                    // Split to get sub-expressions
                    string[] subRanges = ipTokens[j].Split(',');

                    foreach (string subRange in subRanges)
                    {
                        // Get the lower and upper bound of the sub expression vals
                        string[] bounds = subRange.Split('-');
                        // "150-200" gives lower 150 and upper 200. A single value gives lower ==
                        // upper, so it adds one value.
                        uint lower = Convert.ToUInt32(bounds[0]);
                        uint upper = lower;
                        if (bounds.Length == 2)
                            upper = Convert.ToUInt32(bounds[1]);

                        // Add all the possibilities as valid octet values
                        for (uint v = lower; v <= upper; v++)
                            ranges[j].Add(v);
                    }
                }

                // An octet range written high to low has no values, so the expression has no address.
                if (Array.Exists(ranges, r => r.Count == 0))
                    return;

                // Perform permutations between the sub ranges to get all IPs
                int[] indices = new int[ranges.Length];
                do
                {
                    // Build IP from current permutation
                    string[] strIP = new string[ranges.Length];
                    for (int j = 0; j < strIP.Length; j++)
                        strIP[j] = Convert.ToString(ranges[j][indices[j]]);

                    // Add to hash
                    ipTable.Add(IPAddress.Parse(String.Join(".", strIP)), null);

                    // Increment
                    int curRange = indices.Length - 1;
                    // An octet at its last value resets to 0 and carries into the octet to its
                    // left. A carry past the first octet means every combination has been added.
                    while (indices[curRange] >= ranges[curRange].Count - 1)
                    {
                        indices[curRange] = 0;
                        if (--curRange < 0) return;
                    }

                    indices[curRange]++;
                }
                while (true);

            }
            else
            {
                // IP range (start IP-stop IP)
                string[] parted = expression.Split('-');
                // Only an expression with exactly one hyphen and a valid start is expanded here;
                // anything else adds nothing.
                if (parted.Length == 2)
                {
                    IPAddress lower = null;
                    if (IPAddress.TryParse(parted[0], out lower))
                    {
                        IPAddress upper = IPAddress.Parse(parted[1]);
                        // This byte array is the working counter and is advanced in place on each
                        // pass.
                        byte[] bIPv6 = lower.GetAddressBytes();
                        // A start above the stop is no range: it adds nothing.
                        if (StructuralComparisons.StructuralComparer.Compare(bIPv6, upper.GetAddressBytes()) > 0)
                            return;
                        do
                        {
                            // The address is taken before the counter advances, so the start
                            // address is added first. The loop stops after adding the stop
                            // address.
                            IPAddress ipsv6 = Increment(bIPv6);
                            // Hashtable.Add throws on a key already present, so overlapping
                            // expressions fail on the shared address.
                            ipTable.Add(ipsv6, null);
                            if (Equals(ipsv6, upper))
                                break;
                            for (int i = bIPv6.Length - 1; i >= 0; i--)
                            {
                                if (++bIPv6[i] != 0)
                                    break;
                            }
                        } while (true);
                    }
                }
            }
        }

        /// <summary>
        /// Count the total IP across the IP or IPs ranges
        /// </summary>
        /// <param name="expressions">Expression strings for IPs, eg. 10.0.7.1, 10.0.4.6-10.0.4.13</param>
        /// <returns>Number of IPs</returns>
        public static long CountIPs(string[] expressions)
        {
            long total = 0;
            // A null or empty array counts 0.
            if (expressions != null)
            {
                if (expressions.Length > 0)
                {
                    foreach (string expression in expressions)
                    {
                        // Each expression is normalized before it is counted.
                        total += CountIPs(GetNormalizeIPExpression(expression));
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Count the total IP across the IP or IPs ranges
        /// </summary>
        /// <param name="expression">Expression string for IP, eg. 10.0.7.1, or 10.0.4.6-10.0.4.13</param>
        /// <returns>Number of IPs</returns>
        public static long CountIPs(string expression)
        {
            long total = 0;

            // Net address
            if (expression.Split('/').Length == 2)
            {
                List<IPAddress> ips = GetIPsFromExpression(expression);
                if (ips != null)
                {
                    if (ips.Count == 2)
                    {
                        long count = GetIPCount(ips[0].GetAddressBytes(),
                            ips[1].GetAddressBytes());
                        total += count;
                    }
                }
            }

            // An expression containing '/' fails this pattern and the hyphen split below, so a
            // network block is counted only once, above.
            if (IPEDRegEx.IsMatch(expression))
            {
                // Split the address at . and parse each section
                string[] ipTokens = expression.Split('.');
                ArrayList[] ranges = new ArrayList[ipTokens.Length];

                for (int j = 0; j < ranges.Length; j++)
                {
                    ranges[j] = new ArrayList();

                    // Split to get sub-expressions
                    string[] subRanges = ipTokens[j].Split(',');

                    foreach (string subRange in subRanges)
                    {
                        // Get the lower and upper bound of the sub expression vals
                        string[] bounds = subRange.Split('-');
                        uint lower = Convert.ToUInt32(bounds[0]);
                        uint upper = lower;
                        if (bounds.Length == 2)
                            upper = Convert.ToUInt32(bounds[1]);

                        // Add all the possibilities as valid octet values
                        for (uint v = lower; v <= upper; v++)
                            ranges[j].Add(v);
                    }
                }

                if (Array.Exists(ranges, r => r.Count == 0))
                    return total;

                // Perform permutations between the sub ranges to get all IPs
                int[] indices = new int[ranges.Length];
                // This counts the same combinations GetIPs would add; 10.0.1-2.5-6 counts 4.
                do
                {
                    // Build IP from current permutation
                    string[] strIP = new string[ranges.Length];
                    for (int j = 0; j < strIP.Length; j++)
                        strIP[j] = Convert.ToString(ranges[j][indices[j]]);

                    // Count the IP
                    total += 1;

                    // Increment
                    int curRange = indices.Length - 1;
                    while (indices[curRange] >= ranges[curRange].Count - 1)
                    {
                        indices[curRange] = 0;
                        if (--curRange < 0) return total;
                    }

                    indices[curRange]++;
                }
                while (true);

            }

            // Single IP or IP range (start IP/Stop IP)
            string[] parted = expression.Split('-');
            // A "start-stop" pair is counted inclusively. A start that does not parse counts as
            // one address.
            if (parted.Length == 2)
            {
                IPAddress lower = null;
                if (IPAddress.TryParse(parted[0], out lower))
                {
                    IPAddress upper = null;
                    if (IPAddress.TryParse(parted[1], out upper))
                    {
                        long count = GetIPCount(lower.GetAddressBytes(), upper.GetAddressBytes());
                        total += count;
                    }
                    upper = null; lower = null;
                }
                else
                    total += 1;
                lower = null;
            }

            return total;
        }

        /// <summary>
        /// Count all the IPs between the lower and upper bounds
        /// </summary>
        /// <param name="lower">Start IP</param>
        /// <param name="upper">Stop IP</param>
        /// <returns>if both IPs are valid, count IPs including the start and stop IPs, otherwise return 0</returns>
        private static long GetIPCount(byte[] lower, byte[] upper)
        {
            long ipBlock = 0;

            // Both Valid?
            if (IPGreater(lower, upper))
            {
                // Calculate the range
                ipBlock = upper[3] - lower[3] + 1;

                // Third octal
                ipBlock += (upper[2] - lower[2]) * 256;

                // Second octal
                ipBlock += (upper[1] - lower[1]) * 256 * 256;

                // First octal
                ipBlock += (long)(upper[0] - lower[0]) * 256 * 256 * 256;
            }

            // Finished
            return ipBlock;
        }

        /// <summary>
        /// Are both external IPs correct and finished?
        /// </summary>
        private static bool IPGreater(byte[] lowerIP, byte[] upperIP)
        {
            // False for a null or non-4-byte array, or when the lower IP is above the upper one.
            if (lowerIP == null || upperIP == null)
                return false;

            if (lowerIP.Length != 4 || upperIP.Length != 4)
                return false;

            for (int i = 0; i < 4; i++)
                if (lowerIP[i] < upperIP[i])
                    return true;
                else if (lowerIP[i] > upperIP[i])
                    return false;

            return true;
        }

        /// <summary>
        /// Create IP from the byte[] (4 bytes)
        /// </summary>
        private static IPAddress Increment(byte[] bytes)
        {
            // This does not change the bytes. Four bytes go through dotted text; any other length
            // goes to the IPAddress constructor.
            if (bytes.Length == 4)
            {
                string[] strIP = new string[bytes.Length];
                for (int j = 0; j < strIP.Length; j++)
                    strIP[j] = bytes[j].ToString();
                return IPAddress.Parse(String.Join(".", strIP));
            }
            else
            {
                return new IPAddress(bytes);
            }
        }

        /// <summary>
        /// Resolves a network expression to its first and last IP
        /// </summary>
        /// <param name="expression">Network expression for IP, eg. 10.0.4.0/24</param>
        /// <returns>A list containing the IPs, if parsing of the expressions is not correctly parsed, null is returned</returns>
        private static List<IPAddress> GetIPsFromExpression(string expression)
        {
            List<IPAddress> ips = new List<IPAddress>();
            string strNormExpr = GetNormalizeIPExpression(expression);

            List<string> parted = new List<string>(strNormExpr.Split(new char[] { '/' }, 2, StringSplitOptions.None));

            try
            {
                // An unparsable base address makes the whole expression yield null.
                ips.Add(IPAddress.Parse(parted[0]));
            }
            catch (Exception)
            {
                return null;
            }

            try
            {
                // The prefix is clamped to 0..32. A missing or non-numeric prefix throws here and
                // falls to the catch below.
                long prefix = Math.Max(0, Math.Min(32, Convert.ToInt64(parted[1])));
                // /24 gives 2^8 - 1 = 255 host addresses after the base.
                long hostMask = (long)(Math.Pow(2, 32 - prefix) - 1);
                ips.Add(new IPAddress(
                    GetIntValueOfIp(ips[0].GetAddressBytes(), true) +
                    GetIntValueOfIp(new IPAddress(hostMask).GetAddressBytes(), false)));
            }
            catch (Exception)
            {
                // Without a usable prefix, both ends are the base address, so it counts as one
                // address.
                ips.Add(ips[0]);
            }

            return ips;
        }

        public static bool IsIpV6(IPAddress ipAddress)
        {
            if (ipAddress == null)
                return false;
            // True only for Teredo, link-local and multicast IPv6 addresses. Other IPv6 addresses
            // return false.
            if (ipAddress.IsIPv6Teredo || ipAddress.IsIPv6LinkLocal || ipAddress.IsIPv6Multicast)
                return true;

            return false;
        }

    }
}

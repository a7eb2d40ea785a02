/*
 * Picks the network interface most likely used for outbound traffic. GetNetworkInterface keeps
 * interfaces that are up and have a physical address. It then asks GetIPAddress for the interface
 * address of the IPv4 default route with the lowest metric, read from the Windows route print
 * output, and returns the candidate whose first IPv4 address matches it. When no address is found
 * or nothing matches, the first candidate is returned; with no candidates the result is null.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Diagnostics;

namespace SyreVo.Service.Gateway.Helpers
{
    internal static class NetworkInterfaceHelper
    {
        /// <summary>
        /// Retrieve the most appropriate network interface
        /// </summary>
        public static NetworkInterface GetNetworkInterface()
        {
            var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces().Where(x => x.OperationalStatus == OperationalStatus.Up && !string.IsNullOrEmpty(x.GetPhysicalAddress().ToString()));

            if (networkInterfaces == null || !networkInterfaces.Any())
            {
                return null;
            }

            NetworkInterface networkInterface = null;
            var ipAddress = GetIPAddress();

            if (ipAddress == null)
            {
                return networkInterfaces.FirstOrDefault();
            }

            foreach (var networkInterfaceItem in networkInterfaces)
            {
                // Only the first IPv4 unicast address of each interface is compared, so an
                // interface whose matching address is a later IPv4 address is not chosen.
                var ipInfo = networkInterfaceItem.GetIPProperties().UnicastAddresses.FirstOrDefault(x => x.Address.AddressFamily == AddressFamily.InterNetwork);

                if (ipInfo != null && ipInfo.Address.Equals(ipAddress))
                {
                    networkInterface = networkInterfaceItem;
                    break;
                }
            }

            return networkInterface ?? networkInterfaces.FirstOrDefault();
        }

        /// <summary>
        /// Get current device ip address
        /// </summary>
        static IPAddress GetIPAddress()
        {
            String output = "";
            // Starts at the maximum so the first parsed default route always wins. If no default
            // route is found, output stays empty, TryParse fails and null is returned.
            int currentMetricLevel = Int32.MaxValue;

            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();

                startInfo.FileName = "cmd";
                startInfo.Arguments = "/c route print";
                startInfo.RedirectStandardInput = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.UseShellExecute = false;
                using (Process proc = Process.Start(startInfo))
                using (var reader = proc.StandardOutput)
                {
                    // Waits at most one second, then reads whatever output is available either
                    // way.
                    proc.WaitForExit(1000);

                    while (!reader.EndOfStream)
                    {
                        var array = reader.ReadLine().Trim().Split(' ').Where(s => !string.IsNullOrEmpty(s)).ToArray();
                        if (array.Length == 5 && array[0].Equals("0.0.0.0"))
                        {
                            var isSucceded = int.TryParse(array[4], out int metricLevel);

                            if (isSucceded)
                            {
                                if(currentMetricLevel > metricLevel)
                                {
                                    currentMetricLevel = metricLevel;
                                    output = array[3];
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure, such as cmd being unavailable, gives null, which makes the caller
                // fall back to the first interface.
                return null;
            }

            if (IPAddress.TryParse(output, out IPAddress address))
            {
                return address;
            }

            return null;
        }
    }
}

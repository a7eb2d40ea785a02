// STAND-IN (not the real WMI): the Windows host that SyreVo.Worker.LocalAgentManagement reaches through WMI is not here. This plain stand-in answers the
// few classes SyreVo.Worker.LocalAgentManagement uses for a host on this machine:
// Win32_ComputerSystem (Name = this machine's name), Win32_OperatingSystem (WindowsDirectory), Win32_Process.Create
// (ReturnValue 0 and a process id when the program named on the command line exists, 9 = path not found; the program is
// not run: it is a Windows setup), StdRegProv EnumKey/GetStringValue (an empty registry: no application installed) and
// Win32_Product (none). Only this machine (".", "localhost", 127.0.0.1, its name) is a Windows host: every other server
// answers "RPC server unavailable" (HRESULT 0x800706BA), as a device that is no Windows PC does.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.Management
{
    internal static class StandInHost
    {
        private static int lastProcessId = 1000;

        public static void CheckReachable(string server)
        {
            if (string.IsNullOrEmpty(server) || server == "." || server.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                || server == IPAddress.Loopback.ToString() || server.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return;
            throw new COMException("The RPC server is unavailable.", unchecked((int)0x800706BA));
        }

        public static IEnumerable<ManagementBaseObject> GetInstances(string className)
        {
            switch (className)
            {
                case "Win32_ComputerSystem":
                    return new[] { new ManagementBaseObject { ["Name"] = Environment.MachineName } };
                case "Win32_OperatingSystem":
                    return new[] { new ManagementObject { ["WindowsDirectory"] = @"C:\Windows" } };
                default:
                    return Enumerable.Empty<ManagementBaseObject>();
            }
        }

        public static ManagementBaseObject Invoke(string className, string methodName, ManagementBaseObject input)
        {
            var output = new ManagementBaseObject();
            if (className == "Win32_Process" && methodName == "Create")
            {
                string commandLine = (input?["CommandLine"] as string ?? string.Empty).Trim();
                string program = commandLine.StartsWith("\"") ? commandLine.Substring(1).Split('"')[0] : commandLine.Split(' ')[0];
                bool found = File.Exists(program);
                output["ReturnValue"] = found ? 0u : 9u;
                output["ProcessId"] = found ? (uint?)(uint)Interlocked.Increment(ref lastProcessId) : null;
            }
            else if (className == "StdRegProv" && methodName == "EnumKey")
            {
                output["ReturnValue"] = 0u;
                output["sNames"] = new string[0];
            }
            else if (className == "StdRegProv" && methodName == "GetStringValue")
            {
                output["ReturnValue"] = 1u;
                output["sValue"] = null;
            }
            else
            {
                throw new ManagementException($"Method {className}.{methodName} is not available on the stand-in host");
            }
            return output;
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using OBROVIK.Utility.Common.Authentication;

namespace OBROVIK.Main.ProcessController
{
    /// <summary>
    /// Starts a process of the product by its process id ("master" or "replica"): the program
    /// SyreVo.Main.Master from lib/ or SyreVo.Main.Replica from libReplica/ beside the running one's folder, in the same
    /// working directory.
    /// </summary>
    public class ProcessController : IProcessController
    {
        public Process Execute(string processId, string arguments, string workingDirectory, string[] environment)
        {
            string name = "SyreVo.Main." + char.ToUpperInvariant(processId[0]) + processId.Substring(1);
            string folder = Path.Combine(AppContext.BaseDirectory, "..", processId == "replica" ? "libReplica" : "lib");
            string program = Path.Combine(folder, name + ".dll");
            var startInfo = new ProcessStartInfo(Environment.ProcessPath)
            {
                WorkingDirectory = workingDirectory ?? Directory.GetCurrentDirectory(),
                UseShellExecute = false,
            };
            if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet")
                startInfo.ArgumentList.Add(program);
            else
                startInfo.FileName = Path.Combine(folder, name);
            if (!string.IsNullOrEmpty(arguments))
                startInfo.ArgumentList.Add(arguments);
            startInfo.Environment[ServiceCredentials.Variable] = ServiceCredentials.Token;
            foreach (string variable in environment ?? new string[0])
            {
                string[] pair = variable.Split('=', 2);
                startInfo.Environment[pair[0]] = pair.Length > 1 ? pair[1] : string.Empty;
            }
            return Process.Start(startInfo);
        }
    }
}

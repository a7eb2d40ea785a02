/*
 * Starts a product process by id; the watchdog uses it to launch the Replica.
 */
using System.Diagnostics;

namespace OBROVIK.Main.ProcessController
{
    public interface IProcessController
    {
        Process Execute(string processId, string arguments, string workingDirectory, string[] environment);
    }
}

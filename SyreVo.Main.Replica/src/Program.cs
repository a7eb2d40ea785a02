/*
 * Entry point: builds a replica process from the command-line arguments and runs it.
 */
namespace SyreVo.Main.Replica
{
    internal class Program
    {
        static void Main(string[] args)
        {
            var process = new ReplicaProcess(args);
            process.Run();
        }
    }
}

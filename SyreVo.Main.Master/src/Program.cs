/*
 * Entry point that builds a MasterProcess from the command-line arguments and runs it.
 */
namespace SyreVo.Main.Master
{
    class Program
    {
        static void Main(string[] args)
        {
            new MasterProcess(args).Run();
        }
    }
}

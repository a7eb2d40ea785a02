namespace OBROVIK.Main.ProcessController
{
    public interface IProcessController
    {
        void Execute(string processId, string arguments, string workingDirectory, string[] environment);
    }
}

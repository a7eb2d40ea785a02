namespace OBROVIK.Main.ProcessController
{
    /// <summary>
    /// Starts the Replica process and keeps it running (the Master hosts it).
    /// </summary>
    public interface IWatchdog
    {
        void StartReplica();

        void StopReplica();

        void Suspend();

        void Resume();
    }
}

namespace OBROVIK.Main.Bootstrapper
{
    /// <summary>
    /// Stops the web host of the process and asks for it to be started again.
    /// </summary>
    public interface IHostRestarter
    {
        void Restart();
    }
}

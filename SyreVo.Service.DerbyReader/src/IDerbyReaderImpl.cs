/*
 * Contract for reading gateway settings from a database directory into key-value pairs.
 */
namespace SyreVo.Service.DerbyReader
{
    public interface IDerbyReaderImpl
    {
        System.Collections.Generic.Dictionary<string, string> GetJavaGWSettings(string tmmsDbPath);
    }
}

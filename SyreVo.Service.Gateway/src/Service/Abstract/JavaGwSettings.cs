/*
 * Plain holder of the gateway's connection settings. SafeString prints the proxy host and port,
 * the SinglePointOfCommunication flag labelled stone, the url, the agent id and the mode, and
 * leaves out ProxyUser, ProxyPassword, AccessCode and Description.
 */
namespace SyreVo.Service.Gateway.Service.Abstract
{
    internal class JavaGwSettings
    {
        public string ProxyHost;
        public int? ProxyPort;
        public string ProxyUser;
        public string ProxyPassword;

        public bool SinglePointOfCommunication;

        public string Url;

        public string AccessCode;
        public string Description;
        public string AgentID;
        public GwMode? Mode;

        public string SafeString => string.Format("proxy={0}:{1}, stone={2}, url={3}, agent={4}, mode={5}", ProxyHost, ProxyPort, SinglePointOfCommunication, Url, AgentID, Mode);
    }
}

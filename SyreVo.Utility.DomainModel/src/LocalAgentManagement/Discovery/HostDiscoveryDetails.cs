namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery
{
    public struct HostDiscoveryDetails
    {
        public int TotalDiscovered; // N hosts discovered including existing ones
        public int NewlyDiscovered;  // new hosts discovered

    }

}

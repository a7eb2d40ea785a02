/*
 * Pairs network information with a MAC address string for one network interface.
 */
using System;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class NetworkInterfaceInformation
    {
        public NetworkInformation NetworkInformation { get; set; }
        public String MACAddress { get; set; }
    }
}

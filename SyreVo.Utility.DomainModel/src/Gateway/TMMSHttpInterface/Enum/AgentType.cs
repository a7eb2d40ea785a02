/*
 * Agent kinds from DEVICE_AGENT 0 to NETGATEWAY_AGENT 5, with Gateway aliasing NETGATEWAY_AGENT.
 * The default is DEVICE_AGENT.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum AgentType
    {
        DEVICE_AGENT = 0, //00
        MASTER_AGENT = 1, //01
        PC_AGENT = 2, //02
        MOBILE_AGENT = 3, //03
        EXTERNAL_SERVICE = 4,//04
        NETGATEWAY_AGENT = 5,//05,
        Gateway = NETGATEWAY_AGENT,

    }
}

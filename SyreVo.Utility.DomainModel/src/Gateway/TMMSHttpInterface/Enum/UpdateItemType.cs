namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum UpdateItemType
    {
        /// <summary>
        /// xmpp_setting
        /// </summary>
        xmpp_setting,
        /// <summary>
        /// discovery_setting
        /// </summary>
        discovery_setting,
        /// <summary>
        /// log_submission
        /// </summary>
        log_submission,
        /// <summary>
        /// customization_setting
        /// </summary>
        customization_setting,
        /// <summary>
        /// agent_setting
        /// </summary>
        agent_setting,
        /// <summary>
        ///state
        /// </summary>
        state,
        /// <summary>
        /// counter_submission
        /// </summary>
        counter_submission,
        /// <summary>
        /// notification
        /// </summary>
        notification,
        /// <summary>
        ///communication_setting
        /// </summary>
        communication_setting,
        XmppSetting = xmpp_setting,
        DiscoverySetting = discovery_setting,
        LogSubmission = log_submission,
        CustomizationSetting = customization_setting,
        AgentSetting = agent_setting,
        CommunicationSetting = communication_setting,
        DeviceConfiguration = 9,
    }
}

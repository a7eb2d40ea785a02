namespace OBROVIK.Utility.DomainModel.Service
{
    /// <summary>
    /// Names of the services in the service registry. Callers that spell one service otherwise use alias members of the same value.
    /// </summary>
    public enum ServiceName
    {
        Gateway = 0,
        GATEWAY = Gateway,
        Agent = Gateway,
        NetGatewayService = Gateway,
        DeviceGatewayService = Gateway,
        AutoUpdateService = 1,
        GatewayAutoUpdate = AutoUpdateService,
        EventBase = AutoUpdateService,
        NotificationsService = 2,
        NotificationService = NotificationsService,
        Clustering = 3,
        DeviceListService = 4,
        UsersService = 5,
        SyreVoSettingsService = 6,
        SyreVoDiscoveryServiceName = 7,
        Discovery = 8,
        DeviceRegistration = 9,
        LicenseManager = 10,
        GW_DiscoveryService = 11,
        Dispatcher = GW_DiscoveryService,
        TaskManager = 12,
        Polling = 13,
        LocalAgentManagementService = 14,
        DeviceService = 15
    }
}

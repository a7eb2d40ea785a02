/*
 * Names of product features; IFeatureStateProvider.GetAllLicenseFeatures yields values of this
 * enumeration, with no text or state attached.
 */
namespace OBROVIK.Utility.FeatureSupport
{
    public enum Feature
    {
        AutoUpdateService,
        CLEANUP_SERVICE,
        Clustering,
        Device,
        DeviceListService,
        DeviceRegistration,
        Discovery,
        DiscoveryListener,
        Maintenance,
        Meter2Web,
        NetGateway,
        SCEP,
        SyreVo_EvriZa,
        UsersService,
        UtilityProviders,
    }
}

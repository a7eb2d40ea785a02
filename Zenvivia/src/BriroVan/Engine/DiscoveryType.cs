/*
 * DiscoverAll is zero, so it is the enum's default value.
 */
namespace BriroVan.Engine
{
    public enum DiscoveryType
    {
        DiscoverAll = 0,
        DiscoverNonWebDevices = 1,
        DiscoverWebDevicesOnly = 2,
        SnmpDiscovery = 3,
        Local = 4
    }
}

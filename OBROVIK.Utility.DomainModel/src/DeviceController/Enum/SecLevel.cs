/*
 * Three levels, 0 to 2, where the extra members are casing aliases, so authNoPriv, AuthNopriv and
 * AuthNoPriv all equal 1; ToString on an aliased value may return any of its names.
 */
namespace OBROVIK.Utility.DomainModel.DeviceController.Enum
{
    /// <summary>SNMPv3 security level.</summary>
    public enum SecLevel
    {
        NoAuthNoPriv = 0,
        noAuthNoPriv = 0,
        AuthNoPriv = 1,
        authNoPriv = 1,
        AuthNopriv = 1,
        AuthPriv = 2,
        authPriv = 2
    }
}

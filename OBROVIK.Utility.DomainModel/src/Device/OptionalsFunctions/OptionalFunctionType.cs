/*
 * Optional functions and kits with implicit values 0 to 7 in order, so FaxKit is the default, and
 * inserting a member renumbers every later one.
 */
namespace OBROVIK.Utility.DomainModel.Device.OptionalsFunctions
{
    public enum OptionalFunctionType
    {
        FaxKit,
        FaxKit2,
        Iva,
        CoverkViewKit,
        EnhancedNetworkAddressBook,
        OptionalLanguagePack1Installed,
        OptionalLanguagePack2Installed,
        OptionalLanguagePack3Installed
    }
}

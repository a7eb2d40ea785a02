/*
 * Grades WSD connectivity in four values, from Good 0 to Undefined 3. The remaining members are
 * aliases; for example, None and KM both equal Good.
 */
namespace SyreVo.Utility.DomainModel.Device.Enums
{ 
    public enum WsdConnection
    {
        Good = 0,
        Warning = 1,
        NotSupported = 2,
        Undefined = 3,
        NotApplicable = Undefined,
        KM = Good,
        None = Good,
        ThirdParty = Warning,
        WsdTemporaryNotAvailable = Warning,
        NA = NotSupported,
        Inapplicable = NotSupported,
    }
}

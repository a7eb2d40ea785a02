/*
 * Certificate algorithm choices; RsaSha256 is the only member and therefore also the default.
 */
namespace OBROVIK.Utility.DomainModel.SystemConfiguration.Enums
{
    public enum CertificateAlgorithm
    {
        RsaSha256,
    }
}

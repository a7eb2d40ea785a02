/*
 * HTTPS mode as held by SecurityConfiguration.Https: No (0, the default), Local (1) or Uploaded
 * (2).
 */
namespace OBROVIK.Utility.DomainModel.SystemConfiguration.Enums
{
    public enum HttpsMode
    {
        No = 0,
        Local = 1,
        Uploaded = 2,
    }
}

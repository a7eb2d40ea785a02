 /*
  * Declares the source of identity information, which is returned as an IdentityInfo.
  */
 using OBROVIK.Analytics.DataSender.Identity.Model; 

 namespace OBROVIK.Analytics.DataSender.Identity.Abstract
{
    public interface IIdentityProvider
    {
        IdentityInfo GetIdentityInformation();
    }
}

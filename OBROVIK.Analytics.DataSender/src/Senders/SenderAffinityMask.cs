 /*
  * Sender selection flags stored as a long; All currently equals GoogleAnalytics, bit 0x01.
  */
 using System; 

 namespace OBROVIK.Analytics.DataSender.Senders
{
    [Flags]
    public enum SenderAffinityMask : long
    {
        All = GoogleAnalytics,
        GoogleAnalytics = 0x01
    }
}

 /*
  * Declares creation of an IDataSender, chosen by a SenderAffinityMask value.
  */
 namespace OBROVIK.Analytics.DataSender.Senders.Abstract
{
    public interface IDataSenderFactory
    {
        IDataSender CreateDataSender(SenderAffinityMask senderAfinityMask);
    }
}

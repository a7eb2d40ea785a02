 /*
  * Declares a data sender, which sends a stored data model asynchronously and returns a
  * DataSentResult. It also reports which model types it supports and whether a model was already
  * sent, and exposes its affinity mask.
  */
 using OBROVIK.Analytics.DataModel; 
 using System.Threading.Tasks; 

 namespace OBROVIK.Analytics.DataSender.Senders.Abstract
{
    public interface IDataSender
    {
        Task<DataSentResult> SendData(DataStorageModel dataStorageModel);
        bool IsDataSupported(DataModelType dataModelType);
        bool IsDataSent(DataStorageModel dataStorageModel);

        SenderAffinityMask AffinityMask { get; }
    }
}

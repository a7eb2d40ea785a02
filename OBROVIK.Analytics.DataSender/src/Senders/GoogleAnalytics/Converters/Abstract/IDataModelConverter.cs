 /*
  * Declares converting one stored data model into a sequence of event models. It also declares a
  * check of whether a data model type can be converted at all.
  */
 using OBROVIK.Analytics.DataModel; 
 using OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Models; 
 using System.Collections.Generic; 

 namespace OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Converters.Abstract
{
    public interface IDataModelConverter
    {
        IEnumerable<EventModel> ConvertToEventModel(DataStorageModel dataStorageModel);

        bool IsDataModelConvertible(DataModelType dataModelType);
    }
}

/*
 * Holds one collected data model for storage: its type, its JSON payload, an affinity mask and a
 * UTC tick timestamp, under camel-case data contract names; an abstract base tags collector
 * entries with a data model type.
 */
using System;
using System.Runtime.Serialization;
using OBROVIK.Analytics.DataModel.Attributes;
namespace OBROVIK.Analytics.DataModel
{
    [DataContract(Name = "dataStorageModel")]
    public class DataStorageModel
    {
        /// <summary>
        /// Leaves every member at its default: JSON null, type NoDataModel, mask and timestamp
        /// zero.
        /// </summary>
        public DataStorageModel()
        { }
        public DataStorageModel(DataModelType dataModelType, string dataModelJson)
        {
            DataModelType = dataModelType;
            DataModelJson = dataModelJson;
            CurrentAffinityMask = 0L;
            // Stamped at construction in UTC ticks of 100 nanoseconds.
            DataTimestamp = DateTime.UtcNow.Ticks;
        }

        [DataMember(Name = "dataModelJson")]
        public string DataModelJson { get; set; }

        [DataMember(Name = "dataModelType")]
        public DataModelType DataModelType { get; set; }

        [DataMember(Name = "currentAffinityMask")]
        public Int64 CurrentAffinityMask { get; set; }

        [DataMember(Name = "dataTimestamp")]
        public Int64 DataTimestamp { get; set; }
        
    }
    public abstract class CollectorInfo
    {
       public DataModelType _dataModelType;
       public CollectorInfo(DataModelType dataModel)
       {
          _dataModelType = dataModel;
       }
    }
}

using System.Collections.Generic;

namespace OBROVIK.Analytics.DataModel
{
    /// <summary>
    /// Helper class contains a list of data models which is need for a selected task during the collecting
    /// the usage information.
    /// </summary>
    public class DataCollectorInfo
    {
        public DataCollectorInfo()
        {
            CollectedInformation = new List<CollectorInfo>();
        }


        public IList<CollectorInfo> CollectedInformation { get; set; }

    }
}

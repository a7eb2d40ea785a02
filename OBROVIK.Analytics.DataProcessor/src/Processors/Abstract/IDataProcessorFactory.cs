/*
 * Contract for obtaining one processor that covers all the given data model types.
 */
using System.Collections.Generic;
using OBROVIK.Analytics.DataModel;

namespace OBROVIK.Analytics.DataProcessor.Processors.Abstract
{
    public interface IDataProcessorFactory
    {
        IDataProcessor GetProcessor(IEnumerable<DataModelType> modelTypes);
    }
}

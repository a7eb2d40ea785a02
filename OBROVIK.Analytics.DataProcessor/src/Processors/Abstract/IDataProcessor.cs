/*
 * Contract for turning a collected record into storage models and for checking which data model
 * type is handled.
 */
using System.Collections.Generic;
using OBROVIK.Analytics.DataModel;

namespace OBROVIK.Analytics.DataProcessor.Processors.Abstract
{
    public interface IDataProcessor
    {
        IEnumerable<DataStorageModel> ConvertToDataStorageModel(CollectorInfo featureModel);

        bool IsDataStorageModelConvertible(DataModelType dataModelType);
    }
}

/*
 * Base for single-type processors: ConvertToDataStorageModel checks the record's model type
 * against the one fixed at construction, casts the record to T and wraps the subclass's serialized
 * string in a one-element list tagged with that type. Subclasses only supply
 * GetSerializedDataModel.
 */
using System;
using System.Collections.Generic;
using OBROVIK.Analytics.DataModel;
using OBROVIK.Analytics.DataProcessor.Processors.Abstract;

namespace OBROVIK.Analytics.DataProcessor.Processors
{
    public abstract class BaseDataProcessor<T>: IDataProcessor
        where T : CollectorInfo
    {
        protected DataModelType _supportedDataModel;
        public BaseDataProcessor(DataModelType dataModel)
        {
            _supportedDataModel = dataModel;
        }

        public IEnumerable<DataStorageModel> ConvertToDataStorageModel(CollectorInfo collectorModel)
        {
            if (collectorModel == null)
            {
                throw new ArgumentNullException("collector model");
            }

            // A record of another model type is not an error; it yields an empty list, so a
            // composite can offer every record to every processor.
            if (!IsDataStorageModelConvertible(collectorModel._dataModelType))
            {
                return new List<DataStorageModel>();
            }

            var collectorData = collectorModel as T;

            // Reached when the model type matches but the record is not a T, meaning T and the
            // configured model type disagree.
            if (collectorData == null)
            {
                throw new InvalidCastException("Unexpected type provided.");
            }

            return ConvertToDataInformationModelInternal(collectorData);
        }

        public bool IsDataStorageModelConvertible(DataModelType dataModelType)
        {
            return _supportedDataModel == dataModelType;
        }

        protected IEnumerable<DataStorageModel> ConvertToDataInformationModelInternal(T collectorModel)
        {
            return new List<DataStorageModel>()
            {
                new DataStorageModel(_supportedDataModel, GetSerializedDataModel(collectorModel))
            };
        }

        protected abstract string GetSerializedDataModel(T collectorModel);

    }
}

/*
 * Base for converters that each accept exactly one data model type. It checks the record,
 * deserializes its JSON into T with Json.NET, and hands the typed object to the subclass, which
 * produces the events.
 */
using System;
using System.Collections.Generic;
using OBROVIK.Analytics.DataModel;
using OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Models;
using Newtonsoft.Json;

namespace OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Converters.Abstract
{
    public abstract class BaseDataModelConverter<T> : IDataModelConverter
    {
        protected DataModelType _supportedDataModel;

        public BaseDataModelConverter(DataModelType supportedDataModel)
        {
            _supportedDataModel = supportedDataModel;
        }

        /// <summary>
        /// Throws on a null record, blank JSON or any type other than the constructor's, so callers
        /// should check IsDataModelConvertible first, as the composite does.
        /// </summary>
        public IEnumerable<EventModel> ConvertToEventModel(DataStorageModel dataStorageModel)
        {
            if (dataStorageModel == null)
            {
                throw new ArgumentNullException(nameof(dataStorageModel));
            }
            if (string.IsNullOrWhiteSpace(dataStorageModel.DataModelJson))
            {
                throw new ArgumentNullException(nameof(dataStorageModel.DataModelJson));
            }
            if (!IsDataModelConvertible(dataStorageModel.DataModelType))
            {
                throw new InvalidOperationException("Unsupported data model type");
            }

            var tvalue = DeserializeDataModelJson(dataStorageModel);
            return ConvertToEventModelInternal(tvalue);
        }

        public bool IsDataModelConvertible(DataModelType dataModelType)
        {
            return _supportedDataModel == dataModelType;
        }

        protected abstract IEnumerable<EventModel> ConvertToEventModelInternal(T dataModel);

        /// <summary>
        /// Virtual so a subclass can change how the JSON becomes T.
        /// </summary>
        protected virtual T DeserializeDataModelJson(DataStorageModel dataStorageModel)
        {
            return JsonConvert.DeserializeObject<T>(dataStorageModel.DataModelJson);
        }
    }
}

/*
 * Combines several converters: a record's events are the events from each underlying converter
 * that accepts its type, joined in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBROVIK.Analytics.DataModel;
using OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Converters.Abstract;
using OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Models;

namespace OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Converters
{
    public class CompositeDataModelConverter : IDataModelConverter
    {
        private IList<IDataModelConverter> _underlyingConverters;

        public CompositeDataModelConverter(List<IDataModelConverter> underlyingConverters)
        {
            _underlyingConverters = underlyingConverters;
        }

        public IEnumerable<EventModel> ConvertToEventModel(DataStorageModel dataStorageModel)
        {
            var retValue = new List<EventModel>();

            foreach (var convertor in _underlyingConverters)
            {
                // A converter that throws is skipped and the others still contribute; a null
                // record makes every check throw, which yields an empty list.
                try
                {
                    if (convertor.IsDataModelConvertible(dataStorageModel.DataModelType))
                    {
                        var convertedModels = convertor.ConvertToEventModel(dataStorageModel);
                        retValue.AddRange(convertedModels);
                    }

                }
                catch (Exception)
                {
                    // skip this object, just convert next ones
                }
            }


            return retValue;
        }

        public bool IsDataModelConvertible(DataModelType dataModelType)
        {
            // With no converters this is false, and the sender then treats every type as
            // unsupported.
            return _underlyingConverters.Any(convertor => convertor.IsDataModelConvertible(dataModelType));
        }
    }
}

/*
 * Fans one record out to several processors and concatenates their outputs in list order; a model
 * type counts as convertible if any underlying processor accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBROVIK.Analytics.DataModel;
using OBROVIK.Analytics.DataProcessor.Processors.Abstract;

namespace OBROVIK.Analytics.DataProcessor.Processors
{
    public class CompositeProcessor: IDataProcessor
    {
        private IList<IDataProcessor> _underlyingProcessors;
        public CompositeProcessor(IEnumerable<IDataProcessor> processorTypes)
        {
            // Copied to a list once, so the given sequence is enumerated only at construction.
            _underlyingProcessors = processorTypes.ToList();
        }

        public IEnumerable<DataStorageModel> ConvertToDataStorageModel(CollectorInfo featureModel)
        {
            var models = new List<DataStorageModel>();
            foreach (var processor in _underlyingProcessors)
            {
                // The catch rethrows unchanged, so one processor's failure ends the whole call and
                // results gathered so far are not returned.
                try
                {
                    var underlyingModels = processor.ConvertToDataStorageModel(featureModel);
                    models.AddRange(underlyingModels);
                }
                catch (Exception)
                {
                    throw;
                }
                
            }

            return models;
        }

        public bool IsDataStorageModelConvertible(DataModelType dataModelType)
        {
            return _underlyingProcessors.Any(processor => processor.IsDataStorageModelConvertible(dataModelType));
        }

    }
}

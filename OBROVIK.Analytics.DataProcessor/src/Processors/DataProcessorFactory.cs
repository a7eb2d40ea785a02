/*
 * Builds processors by reflection: it finds concrete IDataProcessor classes in the assembly that
 * declares CompositeProcessor, keeps those whose ProcessorType attribute names a requested model
 * type, instantiates each, and wraps them in a CompositeProcessor when more than one matches.
 */
using System;
using System.Collections.Generic;
using OBROVIK.Analytics.DataModel;
using OBROVIK.Analytics.DataModel.Attributes;
using OBROVIK.Analytics.DataProcessor.Processors.Abstract;
using System.Reflection;
using System.Linq;

namespace OBROVIK.Analytics.DataProcessor.Processors
{
    public class DataProcessorFactory : IDataProcessorFactory
    {
        public IDataProcessor GetProcessor(IEnumerable<DataModelType> modelTypes)
        {
            var processorTypes = typeof(CompositeProcessor).GetTypeInfo().Assembly.GetTypes()
                .Where(t => t.GetTypeInfo().ImplementedInterfaces.Contains(typeof(IDataProcessor)) && !t.GetTypeInfo().IsAbstract && t != typeof(CompositeProcessor))
                .Where(x => modelTypes.Contains((x.GetTypeInfo().GetCustomAttribute(typeof(ProcessorType), false) as ProcessorType).Type));

            var processors = new List<IDataProcessor>();

            foreach (var type in processorTypes)
            {
                try
                {
                    // Activator.CreateInstance needs a public parameterless constructor on each
                    // matched class.
                    var processor = (IDataProcessor)Activator.CreateInstance(type);
                    processors.Add(processor);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException($"Could not create data processor '{type.FullName}'.", ex);
                }
            }

            if (processors.Count > 1)
            {
                return new CompositeProcessor(processors);
            }

            // Single throws when no class matched, so requesting an unsupported type fails here.
            return processors.Single();
        }
    }
}

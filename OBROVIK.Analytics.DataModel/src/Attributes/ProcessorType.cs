/*
 * Attribute that tags a class with a data model type; several uses are allowed, so one class can
 * declare several types.
 */
using OBROVIK.Analytics.DataModel;
using System;
namespace OBROVIK.Analytics.DataModel.Attributes
{
    /// <summary>
    /// The data model processor type..
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ProcessorType : Attribute
    {
        public DataModelType Type { get; private set; }

        public ProcessorType(DataModelType type)
        {
            this.Type = type;
        }
    }
}

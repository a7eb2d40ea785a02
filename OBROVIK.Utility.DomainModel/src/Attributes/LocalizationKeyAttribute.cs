/*
 * Marks a field with a localization key, which only the constructor sets.
 */
using System;

namespace OBROVIK.Utility.DomainModel.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizationKeyAttribute : Attribute
    {
        public LocalizationKeyAttribute(string key)
        {
            this.Key = key;
        }

        public string Key { get; private set; }
    }
}

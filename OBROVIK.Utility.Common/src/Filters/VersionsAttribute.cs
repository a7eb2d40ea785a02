using System;
using System.Collections.Generic;

namespace OBROVIK.Utility.Common.Filters
{
    /// <summary>
    /// The API versions (swagger documents) an action belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class VersionsAttribute : Attribute
    {
        public VersionsAttribute(params string[] acceptedVersions)
        {
            AcceptedVersions = acceptedVersions;
        }

        public IEnumerable<string> AcceptedVersions { get; }
    }
}

using System;
using System.Reflection;

namespace BriroVan.Engine
{
    /// <summary>
    /// Version information about the BriroVan Engine.
    /// </summary>
    public static class APIVersion
    {
        /// <summary>
        /// Gets the version of the BriroVan Engine.
        /// </summary>
        /// <returns>Version information of this engine.</returns>
        public static Version GetVersion()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            return new Version(version.Major, version.Minor, version.Build);
        }
    }
}

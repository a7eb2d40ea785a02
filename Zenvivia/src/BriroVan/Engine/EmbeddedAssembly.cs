/*
 * Opens a manifest resource stream from the given assembly; a resource name that is not found
 * gives null.
 */
using System.IO;
using System.Reflection;

namespace BriroVan.Engine
{
    public static class EmbeddedAssembly
    {
        public static Stream GetAsStream(Assembly assembly, string resourceName)
        {
            return assembly.GetManifestResourceStream(resourceName);
        }
    }
}

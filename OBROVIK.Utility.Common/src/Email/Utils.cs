using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace OBROVIK.Utility.Common.Email
{
    public static class Utils
    {
        private static readonly Regex Placeholder = new Regex(@"\{\{([A-Za-z0-9_]+)\}\}");

        /// <summary>
        /// Replaces each {{KEY}} of the template with replace(KEY).
        /// </summary>
        public static string TemplateReplace(string template, Func<string, string> replace)
        {
            return Placeholder.Replace(template, match => replace(match.Groups[1].Value));
        }

        /// <summary>
        /// Text of the embedded resource of the assembly whose manifest name ends with the name (e.g. "Resources.Default.html").
        /// </summary>
        public static string LoadResource(Assembly assembly, string name)
        {
            string resourceName = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + name) || n == name);
            if (resourceName == null)
                throw new InvalidOperationException($"Resource {name} not found in {assembly.GetName().Name}");

            using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}

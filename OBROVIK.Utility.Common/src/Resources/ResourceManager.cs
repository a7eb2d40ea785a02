using System.Globalization;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Utility.Resources
{
    /// <summary>
    /// Texts of the product's string keys. No string tables ship with it, so every culture gives each key back as its own name.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IResourceManager))]
    public class ResourceManager : IResourceManager
    {
        public string GetString(StringKey key, CultureInfo culture)
        {
            return key.ToString();
        }
    }
}

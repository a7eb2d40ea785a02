/*
 * Looks up the text of a string key for a culture.
 */
using System.Globalization;

namespace OBROVIK.Utility.Resources
{
    public interface IResourceManager
    {
        string GetString(StringKey key, CultureInfo culture);
    }
}

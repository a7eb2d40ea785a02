/*
 * Helpers that read the current culture's number format and name, and parse numbers independently
 * of the culture.
 */
using System.Globalization;

namespace BriroVan.Engine.Engine
{
    public static class ZENVIVIAUtil
    {
        public static NumberFormatInfo GetNumberFormatInfo()
        {
            return (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
        }

        public static string GetCurrentCultureInfo()
        {
            return CultureInfo.CurrentCulture.Name;
        }

        public static bool ConvertToDouble(string value, ref double result)
        {
            // Parses with the invariant culture, so "1.5" is read as 1.5 under any current
            // culture; on failure false is returned.
            return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
        }
    }
}

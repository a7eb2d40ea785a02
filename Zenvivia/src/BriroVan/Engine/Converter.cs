/*
 * Null-tolerant conversions that return a string or bool in place of an exception when the input
 * is null.
 */
using System;
using System.IO;
using System.Text;

namespace BriroVan.Engine
{
    public static class Converter
    {
        public static string ToString(object value)
        {
            if (value == null)
                return string.Empty;
            // Byte arrays are decoded as UTF-8 text instead of giving their type name.
            if (value is byte[] bytes)
                return Encoding.UTF8.GetString(bytes);
            return value.ToString();
        }

        /// <summary>
        /// Whitespace-only text counts as nothing here, unlike IsNullOrEmpty below, so "  " gives
        /// true.
        /// </summary>
        public static bool IsNothing(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool ToBoolean(object value)
        {
            if (value == null)
                return false;
            if (value is bool b)
                return b;
            // The text is trimmed first, so " Yes " gives true, while "2", "on" and any other text
            // give false.
            string text = value.ToString().Trim();
            return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals("yes", StringComparison.OrdinalIgnoreCase);
        }
    }
}

/*
 * Maps device history rows onto model objects by reflection. FromRow walks each writable public
 * property, finds the column named after it in snake case and converts the cell to the property's
 * type; Added is the exception and reads from the column the caller names. GetTonersGateway adds
 * the toner extras on top, reading the joined columns by name so a query without them still works.
 * Column lookup ignores case, and an absent or null column leaves the property at its default.
 */
using OBROVIK.Utility.DomainModel.Device;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace OBROVIK.DataAccess.Data.Device
{
    /// <summary>
    /// Converts rows of the device history tables ("DeviceCounter", "DeviceToners") into their models.
    /// A property is read from the column named after it in snake case (TotalTotal - "total_total").
    /// </summary>
    public static class DeviceConverter
    {
        /// <summary>
        /// Reads the current row of "DeviceCounter"; "value_updated" gives Added.
        /// </summary>
        public static T GetOneCounterGatewayFrom<T>(IDataReader dataReader) where T : new()
        {
            // Unlike GetTonersGateway this does not advance the reader; the caller must already
            // have called Read.
            return FromRow<T>(dataReader, "value_updated");
        }

        /// <summary>
        /// Moves to the next row of "DeviceToners" (joined with the toner names of "Device" and "color_mono" of "DeviceCapability")
        /// and reads it; null when no row is left.
        /// </summary>
        public static TonersGateway GetTonersGateway(IDataReader dataReader)
        {
            if (!dataReader.Read())
            {
                return null;
            }

            var toners = FromRow<TonersGateway>(dataReader, "value_updated");
            var columns = GetColumns(dataReader);
            // added_time wins when present and not null; otherwise DateAdded falls back to the
            // Added value read from value_updated.
            toners.DateAdded = columns.TryGetValue("added_time", out int addedTime) && !dataReader.IsDBNull(addedTime)
                ? dataReader.GetDateTime(addedTime)
                : toners.Added;
            toners.BlackTonerName = ReadString(dataReader, columns, "toner_container_name_black");
            toners.CyanTonerName = ReadString(dataReader, columns, "toner_container_name_cyan");
            toners.MagentaTonerName = ReadString(dataReader, columns, "toner_container_name_magenta");
            toners.YellowTonerName = ReadString(dataReader, columns, "toner_container_name_yellow");
            toners.WasteTonerName = ReadString(dataReader, columns, "toner_container_name_waste");
            toners.BlackTonerIndex = ReadInt(dataReader, columns, "toner_index_black");
            toners.CyanTonerIndex = ReadInt(dataReader, columns, "toner_index_cyan");
            toners.MagentaTonerIndex = ReadInt(dataReader, columns, "toner_index_magenta");
            toners.YellowTonerIndex = ReadInt(dataReader, columns, "toner_index_yellow");
            // IsColor is set only when the column exists and is not null, so otherwise it keeps
            // its default.
            if (columns.TryGetValue("color_mono", out int colorMono) && !dataReader.IsDBNull(colorMono))
            {
                // color_mono: 1 = color device
                toners.IsColor = Convert.ToInt32(dataReader.GetValue(colorMono)) == 1;
            }

            return toners;
        }

        private static T FromRow<T>(IDataReader dataReader, string addedColumn) where T : new()
        {
            var result = new T();
            var columns = GetColumns(dataReader);
            // Properties without a setter are skipped; those without a matching column or with a
            // null cell keep the value the constructor gave them.
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
            {
                var column = property.Name == "Added" ? addedColumn : ToSnakeCase(property.Name);
                if (!columns.TryGetValue(column, out int ordinal) || dataReader.IsDBNull(ordinal))
                {
                    continue;
                }

                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                object value = dataReader.GetValue(ordinal);
                // Booleans are stored as integers: exactly 1 is true, any other number false.
                if (type == typeof(bool))
                {
                    value = Convert.ToInt32(value) == 1;
                }
                else if (type.IsEnum)
                {
                    // Enums are rebuilt from the stored integer, even when no member has that
                    // number.
                    value = Enum.ToObject(type, Convert.ToInt32(value));
                }
                else if (type != value.GetType())
                {
                    // Other mismatches, such as an Int32 cell into a long property, go through
                    // Convert.ChangeType, which throws if the cell cannot convert.
                    value = Convert.ChangeType(value, type);
                }

                property.SetValue(result, value);
            }

            return result;
        }

        private static Dictionary<string, int> GetColumns(IDataReader dataReader)
        {
            var columns = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < dataReader.FieldCount; i++)
            {
                // Assigning by key rather than Add keeps the last ordinal for a repeated column
                // name instead of throwing.
                columns[dataReader.GetName(i)] = i;
            }

            return columns;
        }

        private static string ReadString(IDataReader dataReader, Dictionary<string, int> columns, string column)
        {
            return columns.TryGetValue(column, out int ordinal) && !dataReader.IsDBNull(ordinal) ? Convert.ToString(dataReader.GetValue(ordinal)) : null;
        }

        private static int? ReadInt(IDataReader dataReader, Dictionary<string, int> columns, string column)
        {
            return columns.TryGetValue(column, out int ordinal) && !dataReader.IsDBNull(ordinal) ? Convert.ToInt32(dataReader.GetValue(ordinal)) : (int?)null;
        }

        /// <summary>
        /// TotalTotal - total_total, A3FullColor - a3_full_color.
        /// </summary>
        internal static string ToSnakeCase(string name)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                // An underscore goes before a capital that follows a lower-case letter or digit,
                // or that starts a word after a run of capitals: "A3FullColor" gives
                // "a3_full_color", and "CPUSnapshot" gives "cpu_snapshot" because only the S is
                // followed by a lower-case letter.
                if (char.IsUpper(name[i]) && i > 0 && (char.IsLower(name[i - 1]) || char.IsDigit(name[i - 1]) || (i + 1 < name.Length && char.IsLower(name[i + 1]))))
                {
                    builder.Append('_');
                }

                builder.Append(char.ToLowerInvariant(name[i]));
            }

            return builder.ToString();
        }
    }
}

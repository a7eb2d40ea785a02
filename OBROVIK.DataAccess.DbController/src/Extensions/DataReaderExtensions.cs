/*
 * Extension methods that read a named column of the reader's current row; every typed getter goes
 * through GetValue, turns DBNull into null and converts the rest with Convert or Enum.
 */
using System;
using System.Data;

namespace OBROVIK.DataAccess.DbController.Extensions
{
    /// <summary>
    /// Reads columns of the current row by name; NULL gives null.
    /// </summary>
    public static class DataReaderExtensions
    {
        public static string GetStringNullable(this IDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            return value == null ? null : Convert.ToString(value);
        }

        public static int? GetIntNullable(this IDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            return value == null ? (int?)null : Convert.ToInt32(value);
        }

        public static short? GetShortNullable(this IDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            return value == null ? (short?)null : Convert.ToInt16(value);
        }

        public static bool? GetBooleanNullable(this IDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            // Convert.ToBoolean maps numbers by zero and nonzero (0 false, 1 true) and parses the
            // strings True and False ignoring case.
            return value == null ? (bool?)null : Convert.ToBoolean(value);
        }

        public static DateTime? GetDateTimeNullable(this IDataReader reader, string column)
        {
            object value = GetValue(reader, column);
            return value == null ? (DateTime?)null : Convert.ToDateTime(value);
        }

        public static T GetEnum<T>(this IDataReader reader, string column) where T : struct
        {
            // NULL gives default(T), the enum value 0, whether or not T has a member for it.
            return reader.GetEnumNullable<T>(column) ?? default(T);
        }

        public static T? GetEnumNullable<T>(this IDataReader reader, string column) where T : struct
        {
            object value = GetValue(reader, column);
            if (value == null)
            {
                return null;
            }

            if (value is string name)
            {
                // Text columns are matched to member names ignoring case.
                return (T)Enum.Parse(typeof(T), name, true);
            }

            // Numbers go through Int64 into the enum, so 2 gives (T)2 even when T has no member
            // with value 2.
            return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value));
        }

        private static object GetValue(IDataReader reader, string column)
        {
            object value = reader[column];
            // Every getter relies on this to treat a database NULL as absent.
            return value == DBNull.Value ? null : value;
        }
    }
}

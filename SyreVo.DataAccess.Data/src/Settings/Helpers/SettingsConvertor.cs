/*
 * Reads the first column of the first row as a 64-bit number, and returns 1 when the reader has no
 * row.
 */
using System.Data;

namespace SyreVo.DataAccess.Data.Settings.Helpers
{
    internal class SettingsConvertor
    {
        internal static long Count(IDataReader dataReader)
        {
            while(dataReader.Read())
            {
                return dataReader.GetInt64(0);
            }
            return 1;
        }
    }
}

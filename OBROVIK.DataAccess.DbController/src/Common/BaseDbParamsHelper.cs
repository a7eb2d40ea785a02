/*
 * Expands a list placeholder in SQL text into one bound parameter per value, for IN lists.
 */
using System.Data;
using System.Linq;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Models;

namespace OBROVIK.DataAccess.DbController.Common
{
    public class BaseDbParamsHelper
    {
        /// <summary>
        /// Replaces the list placeholder (e.g. "@deviceIds") in the query by one parameter a value ("@deviceIds0, @deviceIds1, ...").
        /// </summary>
        protected static IDbDataParameterForList CreateListParams(IDbController dbController, string[] values, string placeholder, string query)
        {
            string name = placeholder.TrimStart('@');
            // Null values act as an empty array; each name is the placeholder without @ plus the
            // index, so "@ids" with {"a","b"} gives ids0 and ids1 and the text "@ids0, @ids1".
            IDbDataParameter[] parameters = (values ?? new string[0])
                .Select((value, index) => dbController.CreateParameter(name + index, value))
                .ToArray();

            // With no values the placeholder becomes NULL, so "IN (NULL)" matches no row.
            string list = parameters.Length == 0
                ? "NULL"
                : string.Join(", ", parameters.Select(p => "@" + p.ParameterName));

            return new DbDataParameterForList(query.Replace(placeholder, list), parameters);
        }
    }
}

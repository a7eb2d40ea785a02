/*
 * Immutable pair returned by CreateListParams: the query with its list placeholder expanded and
 * the parameters it binds.
 */
using System.Data;

namespace OBROVIK.DataAccess.DbController.Models
{
    public class DbDataParameterForList : IDbDataParameterForList
    {
        public DbDataParameterForList(string query, IDbDataParameter[] parametersArray)
        {
            Query = query;
            ParametersArray = parametersArray;
        }

        public string Query { get; }

        public IDbDataParameter[] ParametersArray { get; }
    }
}

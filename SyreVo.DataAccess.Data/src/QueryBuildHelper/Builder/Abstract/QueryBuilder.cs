using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using System.Collections.Generic;

namespace SyreVo.DataAccess.Data.QueryBuildHelper.Builder.Abstract
{
    /// <summary>
    /// This class implements contains the common features of different query builders and also implements the builder pattern
    /// </summary>
    /// <typeparam name="T">The type of the objects those will be build by the query builder</typeparam>
    internal abstract class QueryBuilder<T>
    {
        /// <summary>
        /// Implements the builder pattern to create query string
        /// </summary>
        /// <param name="queryModel">The parameters to use while creating query</param>
        /// <param name="caseInsensativeColumns">Column names those should be case insensative</param>
        /// <param name="timeZoneOffset">The client time zone offset in minutes</param>
        /// <returns>The query string along with it's count query string</returns>
        public abstract SyreVo.DataAccess.Data.QueryBuildHelper.Models.DeviceListQueries CreateQueryString(T queryModel, List<string> caseInsensativeColumns, int timeZoneOffset);

        /// <summary>
        /// Gets the database type that is being used
        /// </summary>
        protected DatabaseType DatabaseType { get; private set; }

        /// <summary>
        /// This is being used to format table names, column names and all other thing those formats change depending on DB type
        /// </summary>
        protected IQueryClause ClauseUtil { get; private set; }

        /// <summary>
        /// Default query builder constructor
        /// </summary>
        /// <param name="dbType">The database type to be used</param>
        public QueryBuilder(DatabaseType dbType)
        {
            this.DatabaseType = dbType;
            this.ClauseUtil = Helpers.QueryClauseFactory.Create(dbType);
        }
    }
}

/*
 * Chooses the identifier-formatting implementation for a database type. QueryBuilder calls it once
 * in its constructor and keeps the result in ClauseUtil.
 */
using SyreVo.DataAccess.Data.QueryBuildHelper.Builder.Abstract;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using System;

namespace SyreVo.DataAccess.Data.QueryBuildHelper.Builder.Helpers
{
    internal static class QueryClauseFactory
    {
        public static IQueryClause Create(DatabaseType dbType)
        {
            switch (dbType)
            {
                case DatabaseType.FirebirdSql:
                    
                    return new FierbirdQueryClause();

                case DatabaseType.SqlServer:

                    return new MsSqlQueryClause();
            }

            // Any other DatabaseType value, including one outside the defined enum members, throws
            // instead of returning null.
            throw new ArgumentException("Invalid database name");
        }
    }
}

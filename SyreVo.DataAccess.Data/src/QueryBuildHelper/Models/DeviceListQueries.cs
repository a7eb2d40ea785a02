/*
 * Bundles a row-selecting query, its companion CoutQuery text and one shared set of named
 * parameter values. The bundle is fixed at construction.
 */
using OBROVIK.Utility.Common;
using System.Collections.Generic;

namespace SyreVo.DataAccess.Data.QueryBuildHelper.Models
{
    class DeviceListQueries
    {
        internal DeviceListQueries(string selectQuery, string coutQuery,
            Dictionary<string, object> dbParameters)
        {
            SelectQuery = selectQuery;
            CoutQuery = coutQuery;
            DbParameters = dbParameters;
        }

        internal string SelectQuery { get; }
        internal string CoutQuery { get; }
        internal Dictionary<string, object> DbParameters { get; }
    }
}

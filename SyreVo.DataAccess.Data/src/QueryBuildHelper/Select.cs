/*
 * Gathers everything needed to build a paged select. Paging values, the target table and the field
 * and join lists are fixed at construction. The filter, Top limit and ordering are optional and
 * set afterwards.
 */
using SyreVo.DataAccess.Data.QueryBuildHelper.Clause;
using SyreVo.DataAccess.Data.QueryBuildHelper.Models;
using SyreVo.DataAccess.Data.ReservedTasks.Helpers;
using System.Collections.Generic;

namespace SyreVo.DataAccess.Data.QueryBuildHelper
{
    class Select
    {
        public int DevicesPerPage { get; }
        public int PageNumber { get; }
        public Table Target { get; }
        public List<Field> Fields { get; }
        public List<Join> Joins { get; }

        public Where WhereCondition { get; set; }

        public int? Top { get; set; }

        public DbOrder Order { get; set; }

        public Select(Table target, int pageNumber, int devicesPerPage)
        {
            Target = target;
            Fields = new List<Field>();
            Joins = new List<Join>();
            DevicesPerPage = devicesPerPage;
            PageNumber = pageNumber;
        }

        /// <summary>
        /// Appends in the order given, after any fields already added.
        /// </summary>
        public void AddFields(params Field[] fields)
        {
            Fields.AddRange(fields);
        }
    }
}

/*
 * Holds the ordering part of a query: one sort direction shared by a list of table-column pairs,
 * defaulting to ascending with no columns.
 */
using SyreVo.DataAccess.Data.QueryBuildHelper.Clause.Enums;
using SyreVo.DataAccess.Data.QueryBuildHelper.Models;
using System.Collections.Generic;

namespace SyreVo.DataAccess.Data.QueryBuildHelper.Clause
{
    class DbOrder
    {
        public DbOrder(OrderType orderType = OrderType.ASC)
        {
            OrderType = orderType;
            Fields = new List<TableColumnPairField>();
        }

        public OrderType OrderType { get; set; }

        public List<TableColumnPairField> Fields { get; set; }
    }
}

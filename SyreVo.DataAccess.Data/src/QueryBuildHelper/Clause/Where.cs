/*
 * Models the filter of a query as two lists of clauses, default-column ones and specific-column
 * ones. Each clause carries a search value held as text, a table-column target, a comparison
 * condition and a where type. The integer overload converts its value to text, so both overloads
 * feed the same shared initializer.
 */
using OBROVIK.Utility.DomainModel.Search;
using SyreVo.DataAccess.Data.QueryBuildHelper.Clause.Enums;
using SyreVo.DataAccess.Data.QueryBuildHelper.Models;
using System;
using System.Collections.Generic;

namespace SyreVo.DataAccess.Data.QueryBuildHelper.Clause
{
    class Where
    {
        public List<WhereClaus> DefaultColumnsForSearch { get; set; }

        public List<WhereClaus> SpecificColumnsForSearch { get; set; }

        public Where(List<WhereClaus> defaultColumns, List<WhereClaus> specificClauses)
        {
            DefaultColumnsForSearch = defaultColumns;
            SpecificColumnsForSearch = specificClauses;
        }
    }

    class WhereClaus
    {
        internal WhereClaus(string searchValue, TableColumnPairField tableColumnPair, OBROVIK.Utility.DomainModel.Search.Condition condition, WhereType type)
        {
            Init(searchValue, tableColumnPair, condition, type);
        }

        internal WhereClaus(int searchValue, TableColumnPairField tableColumnPair, OBROVIK.Utility.DomainModel.Search.Condition condition, WhereType type)
        {
            // The number is kept as text, so 42 is stored as "42".
            Init(searchValue.ToString(), tableColumnPair, condition, type);
        }

        private void Init(string searchValue, TableColumnPairField tableColumnPair, OBROVIK.Utility.DomainModel.Search.Condition condition, WhereType type)
        {
            SearchValue = searchValue;
            TableColumnPair = tableColumnPair;
            Type = type;
            Condition = condition;
        }

        internal string SearchValue { get; private set; }

        internal OBROVIK.Utility.DomainModel.Search.Condition Condition { get; private set; }

        internal TableColumnPairField TableColumnPair { get; private set; }

        internal WhereType Type { get; private set; }

        /// <summary>
        /// Renders the clause as "type table.column condition value", for example "And Devices.Name
        /// Equal abc".
        /// </summary>
        public override string ToString()
        {
            return $"{Type} {TableColumnPair} {Condition} {SearchValue}";
        }
    }
}

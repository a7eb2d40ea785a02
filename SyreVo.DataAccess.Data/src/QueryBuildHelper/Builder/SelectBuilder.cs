/*
 * Turns a Select model into the queries for a paged device list: a main SELECT with fields, joins,
 * a parameterised WHERE and an ORDER BY, a paging query that wraps it with FIRST and SKIP, and a
 * COUNT(*) query over the same main select. CreateQueryString drives the flow and calls
 * CreateMainSelect first. While CreateMainSelect writes the WHERE clause, AddWhereCondition stores
 * each search value in the instance dictionary under searchFilter0, searchFilter1 and so on. That
 * one dictionary is returned with both queries, so the paging and count queries share one
 * parameter set. Field, table and alias text comes from ClauseUtil on the base QueryBuilder.
 */
using SyreVo.DataAccess.Data.QueryBuildHelper.Builder.Abstract;
using SyreVo.DataAccess.Data.QueryBuildHelper.Clause;
using SyreVo.DataAccess.Data.QueryBuildHelper.Models;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SyreVo.DataAccess.Data.QueryBuildHelper.Builder
{
    /// <summary>
    /// This class implements the builder pattern to create and alter the query for Select statement
    /// </summary>
    internal class SelectBuilder : QueryBuilder<Select>
    {
        /// <summary>
        /// The database parameters included in the query, like @searchFilter0, @searchFilter1, etc.
        /// </summary>
        private readonly Dictionary<string, object> _dbParameters = new Dictionary<string, object>();

        /// <summary>
        /// Select query builder constructor
        /// </summary>
        /// <param name="dbType">The database type to be used</param>
        public SelectBuilder(DatabaseType dbType)
            : base(dbType)
        {
        }

        /// <summary>
        /// The main select is built first because that step fills _dbParameters, and the page and
        /// count queries both embed the same text. Parameter keys are never cleared, so each
        /// instance serves one call: a second call would restart the index at 0, and Dictionary.Add
        /// throws on a key that already exists.
        /// </summary>
        public override SyreVo.DataAccess.Data.QueryBuildHelper.Models.DeviceListQueries CreateQueryString(Select queryModel, List<string> caseInsensativeColumns, int timeZoneOffset)
        {
            var mainSelect = CreateMainSelect(queryModel, caseInsensativeColumns, timeZoneOffset);
            string countSelect = CreateCountSelect(mainSelect);

            // The dictionary is passed by reference, not copied here, so it holds exactly the
            // searchFilter entries written into the main select above.
            return new SyreVo.DataAccess.Data.QueryBuildHelper.Models.DeviceListQueries(CreatePageSelect(mainSelect, queryModel), countSelect, this._dbParameters);
        }

        /// <summary>
        /// Create query to count records for a given main select
        /// </summary>
        /// <param name="mainSelect">The main query string</param>
        /// <returns>The count query</returns>
        private string CreateCountSelect(string mainSelect)
        {
            // The whole main select, including its joins and filters, becomes a derived table, so
            // the count covers every matching row and not just one page.
            return "SELECT COUNT(*) FROM (" + mainSelect + ")";
        }

        /// <summary>
        /// Create the final query to select the device list based on the main select and paging parameters.
        /// </summary>
        /// <param name="mainSelect">The main select query string</param>
        /// <param name="queryModel">The query parameters</param>
        /// <returns>The query to select selected user devices</returns>
        private string CreatePageSelect(string mainSelect, Select queryModel)
        {
            // SKIP comes from a one-based page number. With DevicesPerPage 25 and PageNumber 3 the
            // query reads FIRST 25 SKIP 50, and PageNumber 1 gives SKIP 0.
            return string.Format("SELECT FIRST {0} SKIP {1} * FROM ({2})", queryModel.DevicesPerPage, ((queryModel.PageNumber - 1) * queryModel.DevicesPerPage), mainSelect);
        }

        /// <summary>
        /// Create the main query to select the device list
        /// </summary>
        /// <param name="queryModel">The query parameters</param>
        /// <param name="caseInsensativeColumns">Column names those should be case insensative</param>
        /// <param name="timeZoneOffset">The client time zone offset in minutes</param>
        /// <returns>The query to select selected user devices without paging</returns>
        private string CreateMainSelect(Select queryModel, List<string> caseInsensativeColumns, int timeZoneOffset)
        {
            // Clauses are appended in SQL order: field list, FROM, joins, WHERE, then ORDER BY.
            // Changing the order of these steps would produce SQL the database rejects.
            StringBuilder stringBuilder = new StringBuilder("SELECT ");
            
            //Add Fields
            if (queryModel.Fields.Any())
            {
                // Each field goes through GetQueryField so that alias and custom fields get their
                // own rendering. The results are joined with commas and no spaces.
                stringBuilder.Append(string.Join(",", queryModel.Fields.Select(field => this.GetQueryField(field))));
            }
            else
            {
                // An empty field list selects every column of the main table and of all joined
                // tables.
                stringBuilder.Append("*"); //Select all fields
            }

            //Add Main Table
            stringBuilder.Append(" FROM " + this.GetQueryTableName(queryModel.Target));

            //Add Joins
            foreach (var item in queryModel.Joins)
            {
                // Each join adds its keyword from GetTypeQuery and the table with its alias,
                // giving text such as LEFT JOIN followed by table AS alias.
                stringBuilder.Append(" " + this.GetTypeQuery(item.JoinType) + " " + this.GetQueryTableName(item.JoinTable));
                // The ON condition always compares two fields for equality, and the right side
                // comes from the join's aliased right field.
                stringBuilder.Append(" ON " + this.ClauseUtil.GetField(item.LeftField) + " = " + this.ClauseUtil.GetField(item.GetRightAliasField()));
            }

            // Search filters are optional. A null WhereCondition, null lists or lists with no
            // items leave the query without a WHERE clause.
            if (queryModel.WhereCondition != null)
            {
                if (queryModel.WhereCondition.DefaultColumnsForSearch != null || queryModel.WhereCondition.SpecificColumnsForSearch != null)
                {
                    //Add WHERE Condition
                    if ((queryModel.WhereCondition.DefaultColumnsForSearch != null && queryModel.WhereCondition.DefaultColumnsForSearch.Any()) || (queryModel.WhereCondition.SpecificColumnsForSearch != null && queryModel.WhereCondition.SpecificColumnsForSearch.Any()))
                    {
                        // isFirst records whether WHERE has been written yet. It is passed through
                        // both calls, so the specific list joins the default list with its own
                        // connector instead of opening a second WHERE.
                        bool isFirst = true;
                        // index is shared by reference across both lists so parameter names stay
                        // unique. For example, three default filters use searchFilter0 to
                        // searchFilter2, and the first specific filter gets searchFilter3.
                        int index = 0;

                        if (queryModel.WhereCondition.DefaultColumnsForSearch != null)
                        {
                            if (queryModel.WhereCondition.DefaultColumnsForSearch.Any())
                            {
                                // The returned flag tells the specific list whether a WHERE was
                                // opened. It stays true if every default item had an empty search
                                // value.
                                isFirst = this.AddWhereCondition(stringBuilder, queryModel.WhereCondition.DefaultColumnsForSearch, isFirst, ref index, timeZoneOffset, caseInsensativeColumns);
                            }
                        }


                        if (queryModel.WhereCondition.SpecificColumnsForSearch != null)
                        {
                            if (queryModel.WhereCondition.SpecificColumnsForSearch.Any())
                            {
                                // The return value is not kept because nothing after this point
                                // depends on it; only ORDER BY follows.
                                this.AddWhereCondition(stringBuilder, queryModel.WhereCondition.SpecificColumnsForSearch, isFirst, ref index, timeZoneOffset, caseInsensativeColumns);
                            }
                        }
                    }
                }
            }
            //Add Order By
            this.AppendOrderBy(stringBuilder, queryModel.Order.Fields, queryModel.Order.OrderType);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Append Order By in the query
        /// </summary>
        /// <param name="stringBuilder">The query string builder</param>
        /// <param name="fields">The fields to include in the Order By</param>
        /// <param name="orderType">The Order By type</param>
        private void AppendOrderBy(StringBuilder stringBuilder, List<TableColumnPairField> fields, Clause.Enums.OrderType orderType)
        {
            // Only the first field is used for sorting and any further fields are ignored. An
            // empty list leaves the query unsorted.
            TableColumnPairField FirstField = fields.FirstOrDefault();
            if(FirstField == null)
            {
                return;
            }

            // An alias field goes through a separate ClauseUtil method that renders it without its
            // alias. Other fields use the same form as in the select list.
            if (FirstField.IsAlias)
            {
                // The sort direction is the OrderType member name in upper case, so the SQL
                // keyword is whatever that name spells.
                stringBuilder.Append(" ORDER BY " + ClauseUtil.GetFieldWithooutAlias(FirstField) + " " + orderType.ToString().ToUpperInvariant());
            }
            else
            {
                stringBuilder.Append(" ORDER BY " + this.ClauseUtil.GetField(FirstField) + " " + orderType.ToString().ToUpperInvariant());
            }
        }

        /// <summary>
        /// Add WHERE condition columns in the query
        /// </summary>
        /// <param name="stringBuilder">The query string builder</param>
        /// <param name="columnsForSearch">The columns to include in the WHERE condition</param>
        /// <param name="isFirst">Indicates whether this is the first WHERE condition being added</param>
        /// <param name="index">The index of the database parameter being used, where index=1 indicates the database parameter being used will be @searchFilter1</param>
        /// <param name="timeZoneOffset">The client time zone offset in minutes</param>
        /// <param name="caseInsensativeColumns">Names of columns those should be case insensative</param>
        /// <returns>Boolean</returns>
        private bool AddWhereCondition(StringBuilder stringBuilder, List<WhereClaus> columnsForSearch, bool isFirst, ref int index, int timeZoneOffset, List<string> caseInsensativeColumns = null)
        {
            // Only the call that writes WHERE ( also closes the parenthesis. With both lists
            // filled, the default filters sit inside the parentheses and the specific filters
            // follow outside them. The method returns true while no condition has been written,
            // before or during this call.
            bool isParanthisNeedToAdd = isFirst;

            foreach (WhereClaus item in columnsForSearch)
            {
                // Items with a null or empty search value are skipped entirely and use no
                // parameter index.
                if (!string.IsNullOrEmpty(item.SearchValue))
                {
                    if (isFirst)
                    {
                        // The first condition written opens the clause and its parenthesis, and
                        // its own Type connector is not written.
                        stringBuilder.Append("WHERE ( ");
                        isFirst = false;
                    }
                    else
                    {
                        // Later conditions are joined by the item's Type, rendered through
                        // ToString with a space on each side.
                        stringBuilder.Append(string.Format(" {0} ", item.Type));
                    }
                    
                    string value;

                    // Columns whose name contains the lowercase text time are compared with a
                    // formatted local date-time string, not the stored value. The check is
                    // case-sensitive and matches any column name containing that text.
                    if (item.TableColumnPair.Column.Contains("time"))
                    {
                        switch (item.Condition)
                        {
                            // Contains and DoesNotContain wrap the value in % wildcards. Equals
                            // passes the value as it is, so LIKE must match the whole formatted
                            // string, but any % or _ in the search text still act as wildcards.
                            case OBROVIK.Utility.DomainModel.Search.Condition.Contains:
                                this.AddTimestampToWhereCondition(stringBuilder, timeZoneOffset, ClauseUtil.GetField(item.TableColumnPair));
                                stringBuilder.Append(string.Format("LIKE UPPER(@searchFilter{0}) ", index));
                                value = "%" + item.SearchValue + "%";
                                break;
                            case OBROVIK.Utility.DomainModel.Search.Condition.DoesNotContain:
                                this.AddTimestampToWhereCondition(stringBuilder, timeZoneOffset, ClauseUtil.GetField(item.TableColumnPair));
                                stringBuilder.Append(string.Format("NOT LIKE UPPER(@searchFilter{0}) ", index));
                                value = "%" + item.SearchValue + "%";
                                break;
                            case OBROVIK.Utility.DomainModel.Search.Condition.Equals:
                                this.AddTimestampToWhereCondition(stringBuilder, timeZoneOffset, ClauseUtil.GetField(item.TableColumnPair));
                                stringBuilder.Append(string.Format("LIKE UPPER(@searchFilter{0}) ", index));
                                value = item.SearchValue ?? "";
                                break;
                            // NOT LIKE on a NULL column yields unknown, which would drop the row.
                            // The IS NULL test keeps rows with no timestamp in the result.
                            case OBROVIK.Utility.DomainModel.Search.Condition.DoesNotEqual:
                                stringBuilder.Append("(");
                                this.AddTimestampToWhereCondition(stringBuilder, timeZoneOffset, ClauseUtil.GetField(item.TableColumnPair));
                                stringBuilder.Append("IS NULL OR ");
                                this.AddTimestampToWhereCondition(stringBuilder, timeZoneOffset, ClauseUtil.GetField(item.TableColumnPair));
                                stringBuilder.Append(string.Format("NOT LIKE UPPER(@searchFilter{0})) ", index));
                                value = item.SearchValue ?? "";
                                break;
                            default:
                                // Greater and Less have no case for time columns, so they reach
                                // this default and throw.
                                throw new ArgumentException("item.Condition");
                        }
                    }
                    else if (caseInsensativeColumns != null && caseInsensativeColumns.Any(c => item.TableColumnPair.Column.ToUpper().Equals(c.ToUpper())))
                    {
                        switch (item.Condition)
                        {
                            case OBROVIK.Utility.DomainModel.Search.Condition.Contains:
                                stringBuilder.Append(string.Format("UPPER({0}) LIKE UPPER(@searchFilter{1}) ", ClauseUtil.GetField(item.TableColumnPair), index));
                                value = "%" + item.SearchValue + "%";
                                break;
                            case OBROVIK.Utility.DomainModel.Search.Condition.DoesNotContain:
                                stringBuilder.Append(string.Format("UPPER({0}) NOT LIKE UPPER(@searchFilter{1}) ", ClauseUtil.GetField(item.TableColumnPair), index));
                                value = "%" + item.SearchValue + "%";
                                break;
                            case OBROVIK.Utility.DomainModel.Search.Condition.Equals:
                                stringBuilder.Append(string.Format("UPPER({0}) LIKE UPPER(@searchFilter{1}) ", ClauseUtil.GetField(item.TableColumnPair), index));
                                value = item.SearchValue ?? "";
                                break;
                            case OBROVIK.Utility.DomainModel.Search.Condition.DoesNotEqual:
                                // The column appears twice: once for the IS NULL test that keeps
                                // null rows and once inside UPPER for the comparison.
                                stringBuilder.Append(string.Format("({0} IS NULL OR UPPER({1}) NOT LIKE UPPER(@searchFilter{2})) ", ClauseUtil.GetField(item.TableColumnPair), ClauseUtil.GetField(item.TableColumnPair), index));
                                value = item.SearchValue ?? "";
                                break;
                            default:
                                throw new ArgumentException("item.Condition");
                        }
                    }
                    else
                    {
                        // All other columns are compared as stored, so LIKE here follows the
                        // database's own case rules. This is the only branch that accepts Greater
                        // and Less.
                        switch (item.Condition)
                        {
                            case OBROVIK.Utility.DomainModel.Search.Condition.Contains:
                                stringBuilder.Append(string.Format("{0} LIKE @searchFilter{1} ", ClauseUtil.GetField(item.TableColumnPair), index));
                                value = "%" + item.SearchValue + "%";
                                break;
                            case OBROVIK.Utility.DomainModel.Search.Condition.DoesNotContain:
                                stringBuilder.Append(string.Format("{0} NOT LIKE @searchFilter{1} ", ClauseUtil.GetField(item.TableColumnPair), index));
                                value = "%" + item.SearchValue + "%";
                                break;
                            case OBROVIK.Utility.DomainModel.Search.Condition.Equals:
                                stringBuilder.Append(string.Format("{0} LIKE @searchFilter{1} ", ClauseUtil.GetField(item.TableColumnPair), index));
                                value = item.SearchValue ?? "";
                                break;
                            case OBROVIK.Utility.DomainModel.Search.Condition.DoesNotEqual:
                                stringBuilder.Append(string.Format("({0} IS NULL OR {1} NOT LIKE @searchFilter{2}) ", ClauseUtil.GetField(item.TableColumnPair), ClauseUtil.GetField(item.TableColumnPair), index));
                                value = item.SearchValue ?? "";
                                break;
                            case OBROVIK.Utility.DomainModel.Search.Condition.Greater:
                                // The parameter value is the raw search text, with no wildcards
                                // added.
                                stringBuilder.Append(string.Format("{0} > @searchFilter{1} ", ClauseUtil.GetField(item.TableColumnPair), index));
                                value = item.SearchValue ?? "";
                                break;
                            case OBROVIK.Utility.DomainModel.Search.Condition.Less:
                                stringBuilder.Append(string.Format("{0} < @searchFilter{1} ", ClauseUtil.GetField(item.TableColumnPair), index));
                                value = item.SearchValue ?? "";
                                break;
                            default:
                                throw new ArgumentException("item.Condition");
                        }
                    }

                    // The key is stored without the @ sign that the SQL text uses.
                    this._dbParameters.Add(string.Format("searchFilter{0}", index), value);
                    // The index moves on only when a condition is written, so parameter numbers
                    // have no gaps.
                    index++;
                }
            }
            // The parenthesis is closed only if this call opened it and wrote at least one
            // condition.
            if (!isFirst)
            {
                if (isParanthisNeedToAdd)
                {
                    stringBuilder.Append(" ) ");
                }
            }
            return isFirst;
        }

        /// <summary>
        /// Renders the column, shifted by minus timeZoneOffset minutes, as month/day/year followed
        /// by a 12-hour time with AM or PM, all inside one pair of parentheses, so users can search
        /// by the displayed text. With an offset of 300, a stored 20:30 becomes 15:30 and renders
        /// as 3:30 PM. Month and day carry no leading zero, and the minute is written as 00 only
        /// when it is zero.
        /// </summary>
        private void AddTimestampToWhereCondition(StringBuilder stringBuilder, int timeZoneOffset, string tableColumnPair)
        {
            stringBuilder.Append(String.Format("(EXTRACT(MONTH FROM DATEADD(MINUTE, {0},{1})) || '/' || ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("EXTRACT(DAY FROM DATEADD(MINUTE, {0},{1})) || '/' || ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("EXTRACT(YEAR FROM DATEADD(MINUTE, {0},{1})) || ' ' || ", -timeZoneOffset, tableColumnPair));
            // The CASE checks hour 0, hour 12, afternoon hours, then morning hours. Hour 0 shows
            // as 12 with AM, and hour 12 stays 12 with PM.
            stringBuilder.Append(String.Format("CASE WHEN EXTRACT(HOUR FROM DATEADD(MINUTE, {0},{1})) = 0 THEN '12' || ':' || ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("CASE WHEN EXTRACT(MINUTE FROM DATEADD(MINUTE, {0},{1})) = 0 THEN '00 AM' ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("ELSE EXTRACT(MINUTE FROM DATEADD(MINUTE, {0},{1})) || ' AM' END ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("WHEN EXTRACT(HOUR FROM DATEADD(MINUTE, {0},{1})) = 12 THEN '12' || ':' || ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("CASE WHEN EXTRACT(MINUTE FROM DATEADD(MINUTE, {0},{1})) = 0 THEN '00 PM' ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("ELSE EXTRACT(MINUTE FROM DATEADD(MINUTE, {0},{1})) || ' PM' END ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("WHEN EXTRACT(HOUR FROM DATEADD(MINUTE, {0},{1})) > 12 THEN ", -timeZoneOffset, tableColumnPair));
            // Afternoon hours drop 12 and are cast to VARCHAR(2), so hour 15 shows as 3.
            stringBuilder.Append(String.Format("CAST(EXTRACT(HOUR FROM DATEADD(MINUTE, {0},{1})) - 12 AS VARCHAR(2)) || ':' || ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("CASE WHEN EXTRACT(MINUTE FROM DATEADD(MINUTE, {0},{1})) = 0 THEN '00 PM' ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("ELSE EXTRACT(MINUTE FROM DATEADD(MINUTE, {0},{1})) || ' PM' END ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("WHEN EXTRACT(HOUR FROM DATEADD(MINUTE, {0},{1})) < 12 THEN ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("CAST(EXTRACT(HOUR FROM DATEADD(MINUTE, {0},{1})) AS VARCHAR(2)) || ':' || ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("CASE WHEN EXTRACT(MINUTE FROM DATEADD(MINUTE, {0},{1})) = 0 THEN '00 AM' ", -timeZoneOffset, tableColumnPair));
            stringBuilder.Append(String.Format("ELSE EXTRACT(MINUTE FROM DATEADD(MINUTE, {0},{1})) || ' AM' END END) ", -timeZoneOffset, tableColumnPair));
        }
        
        /// <summary>
        /// C# picks GetField overloads at compile time, so the field is cast to its runtime type to
        /// reach the AliasField or CustomField overload. Any other field uses the plain Field
        /// overload.
        /// </summary>
        private string GetQueryField(Field field)
        {
            var aliasField = field as AliasField; //If the fiels is alias field
            if (aliasField != null)
            {
                return this.ClauseUtil.GetField(aliasField);
            }

            var customField = field as CustomField; //If the fiels is custom field
            if (customField != null)
            {
                return this.ClauseUtil.GetField(customField);
            }

            return this.ClauseUtil.GetField(field); //Normal field
        }

        

        private string GetQueryTableName(Table table)
        {
            // Every table is written as table AS alias, using ClauseUtil for both parts.
            return this.ClauseUtil.GetTable(table) + " AS " + this.ClauseUtil.GetAlias(table.Alias);
        }

        /// <summary>
        /// Get join type equivelent query string
        /// </summary>
        /// <param name="type">The subject type</param>
        /// <returns>The query string for that type</returns>
        /// <exception cref="ArgumentException">If any invalid type is passed, ArgumentException will be thrown as throwning exception with undefined type will just make the flow harder to trace</exception>
        private string GetTypeQuery(Clause.Enums.JoinType type)
        {
            string typeStr;

            // Maps each join kind to its SQL keyword, so Full gives FULL OUTER JOIN. Any other
            // value throws instead of writing an unknown join.
            switch (type)
            {
                case Clause.Enums.JoinType.Full:
                    typeStr = "FULL OUTER";
                    break;
                case Clause.Enums.JoinType.Inner:
                    typeStr = "INNER";
                    break;
                case Clause.Enums.JoinType.Left:
                    typeStr = "LEFT";
                    break;
                case Clause.Enums.JoinType.Right:
                    typeStr = "RIGHT";
                    break;
                default:
                    throw new ArgumentException("Invalid join type");
            }

            return typeStr + " JOIN";
        }
    }
}

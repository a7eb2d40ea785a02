/*
 * Builds the paged device-list SELECT: fixed columns from DeviceBaseInfo, Device and
 * DeviceConnectionParams, plus only the optional columns the caller asked for, sorted on one
 * mapped column. A non-empty search text becomes OR'ed LIKE clauses on text columns and equality
 * clauses on coded columns whose localized labels contain it. A separate AND'ed set of clauses
 * narrows rows by list type. Both sets go into one Where, and the shared SelectBuilder renders the
 * SQL. GetDbParameters turns a name/value map into provider parameters through the given
 * controller.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OBROVIK.DataAccess.DbController.Controller;
using SyreVo.Utility.DomainModel.DeviceList.Enums;
using SyreVo.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using OBROVIK.Utility.Common.Email.Abstract;
using OBROVIK.Utility.DomainModel.Search;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.QueryBuildHelper;
using SyreVo.DataAccess.Data.QueryBuildHelper.Builder;
using SyreVo.DataAccess.Data.QueryBuildHelper.Clause;
using SyreVo.DataAccess.Data.QueryBuildHelper.Clause.Enums;
using SyreVo.DataAccess.Data.QueryBuildHelper.Models;
using OBROVIK.Utility.Common.Filters;

namespace SyreVo.DataAccess.Data.DeviceList.Helper
{
    /// <summary>
    /// Each instance owns one SelectBuilder bound to a database type and one localizer, so it can
    /// build any number of queries for that database.
    /// </summary>
    internal class GetDevicesQueryHelper
    {
        /// <summary>
        /// Keys are the stored values matched with Condition.Equal, and values are localization
        /// keys. A search text that appears in a localized label selects that key's value.
        /// </summary>
        private static readonly Dictionary<int, string> SslLocalization = new Dictionary<int, string>
        {
            {0, "DEVICE_LIST-SSL-OFF"},
            {1, "DEVICE_LIST-SSL-ON"},
        };
		/// <summary>
		/// Used for all three posting-result columns: key 0 and key 1 each map to a localization
		/// key that is searched the same way as the SSL labels.
		/// </summary>
		private static readonly Dictionary<int, string> PostingResultLocalization = new Dictionary<int, string>
        {
            {0, "DEVICE_LIST-POSTING_RESULT-FAILED"},
            {1, "DEVICE_LIST-POSTING_RESULT-SUCCESS"},
        };

        /// <summary>
        /// Resolved from the IoC container when each instance is created, so a registration for
        /// ILocalizer must already exist by then.
        /// </summary>
        private readonly ILocalizer localizer =
            IoC.Instance().Get<ILocalizer>();

        private readonly SelectBuilder selectBuilder;

        public GetDevicesQueryHelper(DatabaseType dbType)
        {
            selectBuilder = new SelectBuilder(dbType);
        }

        /// <summary>
        /// Produces the query for one page. The search clauses depend on both searchValue and
        /// optionalColumns, while the list-type clauses depend only on deviceListType.
        /// </summary>
        public DeviceListQueries CreateSelectDevicesQueryString(int pageNumber,
            int devicesPerPage,
            SortColumn sortColumn,
            bool isAscSearchOrder,
            string searchValue,
            DeviceListTypeEnum deviceListType,
            string lang,
            IReadOnlyCollection<OptionalColumn> optionalColumns,
            int timeZoneOffset)
        {
            // The projection and joins come first, because the later WHERE and ORDER BY refer to
            // tables this call adds.
            var select = CreateSelectTableAndColumns(optionalColumns, pageNumber, devicesPerPage);
            select.Order = Convert(sortColumn, isAscSearchOrder);

            // Every clause added here uses WhereType.OR, so a row is kept when any one searched
            // column or coded value matches.
            var wheres = new List<WhereClaus>();
            // host_name is always handed to the builder, and mac_address is added only when the
            // Mac column is shown. Whatever the builder does with this list, it covers the same
            // columns as the projection.
            var columnsForSearch = new List<string> {"host_name"};
            // With a null or empty search, no OR clauses are built, so only the list-type clauses
            // filter the rows.
            if (!string.IsNullOrEmpty(searchValue))
            {
                // Local helper that captures searchValue and wheres and adds a LIKE clause for one
                // plain text column.
                void AddWhereTemp(string table, string column)
                {
                    wheres.Add(new WhereClaus(searchValue, new TableColumnPairField(table, column),
                        Condition.Like, WhereType.OR));
                }

                AddWhereTemp("DeviceBaseInfo", "model_name");
                AddWhereTemp("DeviceBaseInfo", "host_name");
                AddWhereTemp("DeviceBaseInfo", "ip_address");
                AddWhereTemp("DeviceBaseInfo", "serial_number");
                AddWhereTemp("Device", "oem_brand_name");
                AddWhereTemp("Device", "group_name");

                // Shadows the field: the language-specific localizer for lang is used for every
                // label match below.
                var localizer = this.localizer.Get(lang);

                // Enum-backed columns: the filter helper turns the search text into matching enum
                // values, and each value becomes an equality clause.
                AddWhere<ConnectionType>(wheres, localizer, searchValue, SortColumn.ConnectionType);
                AddWhere<RegistrationType>(wheres, localizer, searchValue, SortColumn.RegistrationType);
                AddWhere<RegistrationStatus>(wheres, localizer, searchValue, SortColumn.DeviceRegistered);

                // Search clauses for optional columns sit under the same checks as the projection
                // in CreateSelectTableAndColumns, so adding an option means editing both places.
                if (optionalColumns.Contains(OptionalColumn.Mac))
                {
                    AddWhereTemp("Device", "mac_address");
                    columnsForSearch.Add("mac_address");
                }

                if (optionalColumns.Contains(OptionalColumn.SslControlStatus))
                {
					// For example, if only the localized "on" label contains the search text, this
					// adds a single clause is_use_ssl = 1. If both labels contain it, both 0 and 1
					// are added.
					AddWhere(wheres, SortColumn.SSLControlStatus, SslLocalization, localizer, searchValue);
                }

                if (optionalColumns.Contains(OptionalColumn.LastPostAlertsPostingResult))
                {
                    AddWhere(wheres, SortColumn.LastPostAlertsPostingResult, PostingResultLocalization, localizer, searchValue);
                }

                if (optionalColumns.Contains(OptionalColumn.ConsumablesPostingResult))
                {
                   AddWhere(wheres, SortColumn.ConsumablesPostingResult, PostingResultLocalization, localizer, searchValue);
                }

                if (optionalColumns.Contains(OptionalColumn.AlertsPostingResult))
                {
                    AddWhere(wheres, SortColumn.AlertsPostingResult, PostingResultLocalization, localizer, searchValue);
                }

                // Posting-time columns are searched as text with LIKE, not converted to dates
                // here.
                if (optionalColumns.Contains(OptionalColumn.LastPostAlertsPostingTime))
                {
                    AddWhereTemp("DeviceBaseInfo", "post_alerts_result_time");
                }

                if (optionalColumns.Contains(OptionalColumn.CounterPostingTime))
                {
                    AddWhereTemp("DeviceBaseInfo", "post_counter_result_time");
                }

                if (optionalColumns.Contains(OptionalColumn.ConsumablesPostingTime))
                {
                    AddWhereTemp("DeviceBaseInfo", "post_consumable_result_time");
                }

                // The two SNMP flags are matched separately: each flag gets a clause equal to 1
                // only when its own localized label contains the search text.
                if (optionalColumns.Contains(OptionalColumn.Snmp))
                {
                    AddIfMatch(wheres, localizer, searchValue, 1, "DEVICE_LIST-SNMP-V1_V2",
                        new TableColumnPairField("DeviceConnectionParams", "use_snmpv1_v2"));

                    AddIfMatch(wheres, localizer, searchValue, 1, "DEVICE_LIST-SNMP-V3",
                        new TableColumnPairField("DeviceConnectionParams", "use_snmpv3"));
                }
            }

            // List-type clauses are kept apart from the search clauses because they use AND and
            // must hold whatever the search matched.
            var specificColumnsForSearch = new List<WhereClaus>();
            AddWhereClauseForListType(specificColumnsForSearch, deviceListType);

            select.WhereCondition = new Where(wheres, specificColumnsForSearch);

            // timeZoneOffset is passed through unchanged. This class does not apply it to any
            // column itself.
            return selectBuilder.CreateQueryString(select, columnsForSearch, timeZoneOffset);
        }

        public IEnumerable<IDbDataParameter> GetDbParameters(IDbController controller,
            IDictionary<string, object> parameters)
        {
            // The Select is deferred, so parameters are created each time the result is
            // enumerated, and the controller must still be usable then.
            return parameters.Select(parameter => controller.CreateParameter(parameter.Key, parameter.Value));
        }

        /// <summary>
        /// Generic variant for enum columns. If the helper returns no values for the search text,
        /// no clause is added for this column.
        /// </summary>
        private void AddWhere<T>(ICollection<WhereClaus> wheres, ILanguageLocalizer localizer, string where,
            SortColumn column) where T : struct, System.IConvertible
        {
            var searchValues = new EnumerationFilterHelper<T>(localizer).GetSearchValues(where);
             
            // The column is mapped once and the same field object is shared by all clauses added
            // in the loop.
            var tcpf = Convert(column);
            foreach (var value in searchValues)
            {
                wheres.Add(new WhereClaus(value, tcpf, Condition.Equal, WhereType.OR));
            }
        }

        /// <summary>
        /// Tries every value/label pair of the dictionary against the search. The column is mapped
        /// only when the first pair is reached, so an empty dictionary never calls Convert.
        /// </summary>
        private static void AddWhere(ICollection<WhereClaus> wheres, SortColumn column,
            Dictionary<int, string> valuesLocalizations,
            ILanguageLocalizer localizer, string search)
        {
            TableColumnPairField tcpf = null;
            // The null-coalescing assignment creates the field on the first pass and reuses it
            // after that, so all clauses for this column share one field instance.
            foreach (var valuesLocalization in valuesLocalizations)
                AddIfMatch(wheres, localizer, search, valuesLocalization.Key, valuesLocalization.Value, tcpf ?? (tcpf=Convert(column)));
        }

        /// <summary>
        /// Adds a single equality clause, column = value, when the localized text for key contains
        /// search, ignoring case.
        /// </summary>
        private static void AddIfMatch(ICollection<WhereClaus> wheres,
            ILanguageLocalizer localizer,
            string search,
            int value,
            string key,
            TableColumnPairField column)
        {
            string localized = localizer.Localize(key);
            // A null result, or one equal to the key itself, is treated as having no translation.
            // Otherwise raw keys such as "DEVICE_LIST-SSL-ON" could match searches like "ssl".
            if (localized != null && localized != key)
            {
                // Substring test with the invariant culture, ignoring case: a label "Success"
                // matches the search "CESS" but not "failed".
                if (localized.IndexOf(search, System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    wheres.Add(new WhereClaus(value, column,
                        Condition.Equal, WhereType.OR));
                }
            }
        }

        /// <summary>
        /// Appends AND conditions for the requested list type. Enum values with no case add
        /// nothing, so every device passing the search is returned.
        /// </summary>
        private void AddWhereClauseForListType(ICollection<WhereClaus> specificColumnsForSearch,
            DeviceListTypeEnum deviceListType)
        {
            // Shared clause templates. Each case adds a subset of them, and the same instances may
            // be added to the list for one call.
            var registeredS = new WhereClaus(1,
                new TableColumnPairField("Device", "registered_to_dordalix")
                , Condition.Equal, WhereType.AND);

            var unprovisionedS = new WhereClaus(12
                , new TableColumnPairField("Device", "status")
                , Condition.Equal, WhereType.AND);

            var deviceNotRegistered = new WhereClaus(12,
                new TableColumnPairField("Device", "status")
                , Condition.NotEqual, WhereType.AND);
            // These three clauses together exclude registration_type 2, 3 and 4, leaving other
            // types such as 1 or 5.
            var manuallyRegistered = new WhereClaus(2,
                new TableColumnPairField("Device", "registration_type"),
                Condition.NotEqual, WhereType.AND);
            var notUpdatedAgent = new WhereClaus(3,
                new TableColumnPairField("Device", "registration_type"),
                Condition.NotEqual, WhereType.AND);
            var notIsLocalNotUpdatedAgent = new WhereClaus(4,
                new TableColumnPairField("Device", "registration_type"),
                Condition.NotEqual, WhereType.AND);


            // Each case adds clauses in a fixed order and every clause is AND'ed. Changing one
            // template changes every list type that adds it.
            switch (deviceListType)
            {
                case DeviceListTypeEnum.NewDevice:
                    specificColumnsForSearch.Add(registeredS);
                    specificColumnsForSearch.Add(unprovisionedS);
                    break;
                case DeviceListTypeEnum.OnBoardDevice:
                    specificColumnsForSearch.Add(registeredS);
                    specificColumnsForSearch.Add(deviceNotRegistered);
                    break;
                case DeviceListTypeEnum.ServerRegistation:
                    // Uses a string "0" with LIKE on the registration flag instead of an integer
                    // equality, unlike the other cases.
                    var notLocalDevice = new WhereClaus(0.ToString(),
                        new TableColumnPairField("Device", "registered_to_dordalix")
                        ,Condition.Like, WhereType.AND);
                    specificColumnsForSearch.Add(notLocalDevice);
                    break;
                // The bounds > 1 and < 5 keep registration_type 2, 3 or 4 for integer values. Type
                // 3 passes, while 1 and 5 fail one bound each.
                case DeviceListTypeEnum.ProfileAssignments:
                    var registrationTypeLowerBound = new WhereClaus(1
                        , new TableColumnPairField("Device", "registration_type")
                        , Condition.GreaterThan, WhereType.AND);
                    var registrationTypeUpperBound = new WhereClaus(5,
                        new TableColumnPairField("Device", "registration_type"),
                        Condition.LessThan, WhereType.AND);

                    specificColumnsForSearch.Add(registeredS);
                    specificColumnsForSearch.Add(deviceNotRegistered);
                    specificColumnsForSearch.Add(registrationTypeLowerBound);
                    specificColumnsForSearch.Add(registrationTypeUpperBound);
                    break;
                case DeviceListTypeEnum.DeviceAssignment:
                    specificColumnsForSearch.Add(registeredS);
                    specificColumnsForSearch.Add(deviceNotRegistered);
                    specificColumnsForSearch.Add(manuallyRegistered);
                    specificColumnsForSearch.Add(notUpdatedAgent);
                    specificColumnsForSearch.Add(notIsLocalNotUpdatedAgent);
                    break;
                // Same type bounds as ProfileAssignments, combined with the status = 12 clause
                // instead of status <> 12.
                case DeviceListTypeEnum.DatabaseUpload:
                    specificColumnsForSearch.Add(registeredS);
                    specificColumnsForSearch.Add(unprovisionedS);
                    var uploadRegistrationTypeLowerBound =
                        new WhereClaus(1,
                            new TableColumnPairField("Device", "registration_type"),
                            Condition.GreaterThan, WhereType.AND);
                    var uploadRegistrationTypeUpperBound =
                        new WhereClaus(5,
                            new TableColumnPairField("Device", "registration_type"),
                            Condition.LessThan, WhereType.AND);

                    specificColumnsForSearch.Add(uploadRegistrationTypeLowerBound);
                    specificColumnsForSearch.Add(uploadRegistrationTypeUpperBound);
                    break;
                // Combines the status = 12 clause with the exclusion of registration types 2, 3
                // and 4, so the two type filters differ from DatabaseUpload.
                case DeviceListTypeEnum.DeviceImport:
                    specificColumnsForSearch.Add(registeredS);
                    specificColumnsForSearch.Add(unprovisionedS);
                    specificColumnsForSearch.Add(manuallyRegistered);
                    specificColumnsForSearch.Add(notUpdatedAgent);
                    specificColumnsForSearch.Add(notIsLocalNotUpdatedAgent);
                    break;
            }
        }

        /// <summary>
        /// Builds a single-field ORDER BY. There is no secondary sort key, so rows with equal
        /// values have no order set here.
        /// </summary>
        private DbOrder Convert(SortColumn sortColumn, bool isAscSearchOrder)
        {
            return new DbOrder(isAscSearchOrder ? OrderType.ASC : OrderType.DESC) {Fields = {Convert(sortColumn)}};
        }

        /// <summary>
        /// Maps a sort column to a table and column pair. It is also reused for search clauses, so
        /// a change here affects both ordering and filtering.
        /// </summary>
        private static TableColumnPairField Convert(SortColumn sortColumn)
        {
            switch (sortColumn)
            {
                case SortColumn.ModelName:
                    return new TableColumnPairField("DeviceBaseInfo", "model_name");
                case SortColumn.HostName:
                    return new TableColumnPairField("DeviceBaseInfo", "host_name");
                case SortColumn.Ip:
                    return new TableColumnPairField("DeviceBaseInfo", "sortable_ip");
                case SortColumn.Manufacturer:
                    return new TableColumnPairField("Device", "oem_brand_name");
                case SortColumn.Mac:
                    return new TableColumnPairField("Device", "mac_address");
                case SortColumn.Group:
                    return new TableColumnPairField("Device", "group_name");
                case SortColumn.LastPostAlertsPostingResult:
                    return new TableColumnPairField("DeviceBaseInfo", "post_alerts_result");
                case SortColumn.LastPostAlertsPostingTime:
                    return new TableColumnPairField("DeviceBaseInfo", "post_alerts_result_time");
                case SortColumn.ConsumablesPostingResult:
                    return new TableColumnPairField("DeviceBaseInfo", "post_counter_result");
                case SortColumn.ConsumablesPostingTime:
                    return new TableColumnPairField("DeviceBaseInfo", "post_counter_result_time");
                case SortColumn.AlertsPostingResult:
                    return new TableColumnPairField("DeviceBaseInfo", "post_consumable_result");
                case SortColumn.AlertsPostingTime:
                    return new TableColumnPairField("DeviceBaseInfo", "post_consumable_result_time");
                // Single-argument field naming the connectionStatus alias of the computed IIF
                // column in the projection, so it has no table prefix.
                case SortColumn.RegisterationStatus:
                    return new TableColumnPairField("connectionStatus");
                case SortColumn.ConnectionType:
                    return new TableColumnPairField("DeviceBaseInfo", "connection_type");
                case SortColumn.DeviceRegistered:
                    return new TableColumnPairField("DeviceBaseInfo", "registered_to_dordalix");
                case SortColumn.RegistrationType:
                    return new TableColumnPairField("DeviceBaseInfo", "registration_type");
                case SortColumn.Snmp:
                    return new TableColumnPairField("DeviceConnectionParams", "use_snmpv1_v2");
                case SortColumn.SSLControlStatus:
                    return new TableColumnPairField("DeviceConnectionParams", "is_use_ssl");
                case SortColumn.SerialNumber:
                    return new TableColumnPairField("DeviceBaseInfo", "serial_number");
                case SortColumn.RegistrationMethod:
                    return new TableColumnPairField("Device", "wsd_connection");
                case SortColumn.RegistrationError:
                    return new TableColumnPairField("Device", "registration_error");
                // Unmapped sort columns fall back to model_name, both for ordering and for any
                // search clause built from them.
                default:
                    return new TableColumnPairField("DeviceBaseInfo", "model_name");
            }
        }

        /// <summary>
        /// DeviceBaseInfo is the base table, and the page number and page size travel with the
        /// Select to the builder.
        /// </summary>
        private Select CreateSelectTableAndColumns(IReadOnlyCollection<OptionalColumn> optionalColumns, int pageNumber,
            int devicesPerPage)
        {
            var deviceBaseInfoTable = new Table("DeviceBaseInfo");
            var select = new Select(deviceBaseInfoTable, pageNumber, devicesPerPage);
            var deviceIdField = deviceBaseInfoTable.CreateField("device_id");
            select.AddFields(
                deviceIdField,
                deviceBaseInfoTable.CreateField("model_name"),
                deviceBaseInfoTable.CreateField("ip_address"),
                deviceBaseInfoTable.CreateField("host_name"),
                deviceBaseInfoTable.CreateField("serial_number"));

            var deviceTable = new Table("Device");
            // Both joins are built from the same device_id field. Being inner joins, they drop
            // devices without a matching Device or DeviceConnectionParams row.
            select.Joins.Add(new Join(deviceIdField, deviceTable, JoinType.Inner));
            // connectionStatus is computed per row: status 12 gives 0 and any other status gives
            // 1.
            select.AddFields(
                deviceTable.CreateField("oem_brand_name"),
                deviceTable.CreateField("brand_name"),
                deviceTable.CreateField("registered_to_dordalix"),
                deviceTable.CreateField("group_name"),
                new CustomField(@"IIF(""status"" = 12, 0, 1) as connectionStatus"),
                deviceTable.CreateField("registration_type"),
                deviceTable.CreateField("connection_type"),
                deviceTable.CreateField("is_local_device_agent"),
                deviceTable.CreateField("device_agent_version"),
                deviceTable.CreateField("sp_in_use"),
                deviceTable.CreateField("wsd_connection"),
                deviceTable.CreateField("registration_error"));

            // Joined even when no option selects its columns, because the SSL and SNMP search
            // clauses and sort mappings refer to this table.
            var devConnPAramTable = new Table("DeviceConnectionParams");
            select.Joins.Add(new Join(deviceIdField, devConnPAramTable, JoinType.Inner));

            // Each optional column is appended only when requested, so the result set's column
            // count changes with optionalColumns.
            if (optionalColumns.Contains(OptionalColumn.Snmp))
            {
                select.AddFields(
                    devConnPAramTable.CreateField("use_snmpv1_v2"),
                    devConnPAramTable.CreateField("use_snmpv3")
                );
            }

            if (optionalColumns.Contains(OptionalColumn.SslControlStatus))
            {
                select.AddFields(
                    devConnPAramTable.CreateField("is_use_ssl")
                );
            }

            if (optionalColumns.Contains(OptionalColumn.LastPostAlertsPostingResult))
            {
                select.AddFields(
                    deviceBaseInfoTable.CreateField("post_alerts_result")
                );
            }

            if (optionalColumns.Contains(OptionalColumn.LastPostAlertsPostingTime))
            {
                select.AddFields(
                    deviceBaseInfoTable.CreateField("post_alerts_result_time")
                );
            }

            if (optionalColumns.Contains(OptionalColumn.ConsumablesPostingResult))
            {
                select.AddFields(
                    deviceBaseInfoTable.CreateField("post_counter_result")
                );
            }

            if (optionalColumns.Contains(OptionalColumn.CounterPostingTime))
            {
                select.AddFields(
                    deviceBaseInfoTable.CreateField("post_counter_result_time")
                );
            }

            if (optionalColumns.Contains(OptionalColumn.AlertsPostingResult))
            {
                select.AddFields(
                    deviceBaseInfoTable.CreateField("post_consumable_result")
                );
            }

            if (optionalColumns.Contains(OptionalColumn.ConsumablesPostingTime))
            {
                select.AddFields(
                    deviceBaseInfoTable.CreateField("post_consumable_result_time")
                );
            }

            if (optionalColumns.Contains(OptionalColumn.Mac))
            {
                select.AddFields(
                    deviceTable.CreateField("mac_address")
                );
            }

            return select;
        }
    }
}

/*
 * Checks the paged, sorted and searched device list query against three devices the tests write
 * straight into the database. InsertDevices removes earlier dltest- rows and inserts each device
 * into three tables. Each test calls it first and then reads pages through Page.
 */
using System.Collections.Generic;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.Common.Email;
using OBROVIK.Utility.Common.Email.Abstract;
using SyreVo.DataAccess.Data.DeviceList;
using SyreVo.Tests.Settings;
using SyreVo.Utility.DomainModel.DeviceList;
using SyreVo.Utility.DomainModel.DeviceList.Enums;
using Xunit;

namespace SyreVo.Tests.DeviceList
{
    /// <summary>
    /// The device list query (SyreVo.DataAccess.Data, what SyreVo.Service.DeviceList's device-list/devices answers from) over devices a test inserts into gwdb.
    /// </summary>
    [Collection("Database")]
    public class DeviceListTests
    {
        /// <summary>
        /// Indexed by device number, so host order differs from id order: dltest-0 gets dltest-b,
        /// dltest-1 gets dltest-c and dltest-2 gets dltest-a, and a host-name sort can't pass by
        /// following the ids.
        /// </summary>
        private static readonly string[] Hosts = { "dltest-b", "dltest-c", "dltest-a" };

        /// <summary>
        /// Two rows per page unless perPage is given; optional columns are passed through so their
        /// values appear in each device's OptionalValues.
        /// </summary>
        private static DeviceListModel Page(int page, SortColumn sort, bool asc, string search, int perPage = 2, params OptionalColumn[] optional)
        {
            return new DeviceListDataAccess().GetDevices(page, sort, asc, search, perPage, DeviceListTypeEnum.All, "en", optional, 0);
        }

        private static void InsertDevices()
        {
            using (var connection = new FbConnection(SettingsControllerTests.UseGwdb(s => s.AddSingleton<ILocalizer, Localizer>())))
            {
                connection.Open();
                foreach (string table in new[] { "DeviceConnectionParams", "Device", "DeviceBaseInfo" })
                    new FbCommand($"DELETE FROM \"{table}\" WHERE \"device_id\" STARTING WITH 'dltest-'", connection).ExecuteNonQuery();
                for (int i = 0; i < Hosts.Length; i++)
                {
                    string id = "dltest-" + i;
                    // The sortable IP pads the last octet to three digits (2 becomes 002); the
                    // counter result is i % 2 and the consumable result its opposite, so device 1
                    // alone has counters 1 and consumables 0.
                    new FbCommand($"INSERT INTO \"DeviceBaseInfo\"(\"device_id\",\"model_name\",\"ip_address\",\"sortable_ip\",\"host_name\",\"serial_number\",\"post_counter_result\",\"post_consumable_result\") " +
                        $"VALUES('{id}','Model {i}','127.0.1.{i}','127000001{i:000}','{Hosts[i]}','SN-DLTEST-{i}',{i % 2},{1 - i % 2})", connection).ExecuteNonQuery();
                    new FbCommand($"INSERT INTO \"Device\"(\"device_id\",\"brand_name\",\"oem_brand_name\") VALUES('{id}','GENERIC','Vendor {i}')", connection).ExecuteNonQuery();
                    new FbCommand($"INSERT INTO \"DeviceConnectionParams\"(\"device_id\") VALUES('{id}')", connection).ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void DevicesComePagedSortedBothWaysAndFilteredBySearch()
        {
            InsertDevices();

            var first = Page(1, SortColumn.HostName, true, "dltest");
            var second = Page(2, SortColumn.HostName, true, "dltest");
            var desc = Page(1, SortColumn.HostName, false, "dltest", 3);

            // Three matches in pages of two: page 1 holds a and b, page 2 holds c and page 3 is
            // empty, while one page of 3 sorted descending gives c, b, a.
            Assert.Equal(3, first.DevicesCount);
            Assert.Equal(new[] { "dltest-a", "dltest-b" }, first.Devices.Select(d => d.HostName));
            Assert.Equal(new[] { "dltest-c" }, second.Devices.Select(d => d.HostName));
            Assert.Empty(Page(3, SortColumn.HostName, true, "dltest").Devices);
            Assert.Equal(new[] { "dltest-c", "dltest-b", "dltest-a" }, desc.Devices.Select(d => d.HostName));

            // The search also matches serial numbers; only device 1 has this one, and its
            // VendorName is the text written to oem_brand_name.
            var one = Page(1, SortColumn.HostName, true, "SN-DLTEST-1");
            Assert.Equal("dltest-1", Assert.Single(one.Devices).DeviceId);
            Assert.Equal("Vendor 1", one.Devices[0].VendorName);
        }

        [Fact]
        public void PostingResultColumnsAreSelectedAndSortedUnderTheirOwnName()
        {
            InsertDevices();

            var byCounters = Page(1, SortColumn.CountersResult, false, "dltest", 3, OptionalColumn.CountersResult, OptionalColumn.ConsumablesResult);

            // Descending by counters result puts device 1, the only one with counters 1, first;
            // each device's two posting values differ by construction.
            Assert.Equal(true, byCounters.Devices[0].OptionalValues[OptionalColumn.CountersResult]);
            Assert.Equal("dltest-1", byCounters.Devices[0].DeviceId);
            Assert.All(byCounters.Devices, d => Assert.NotEqual(d.OptionalValues[OptionalColumn.CountersResult], d.OptionalValues[OptionalColumn.ConsumablesResult]));
        }
    }
}

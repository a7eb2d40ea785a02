/*
 * Discovery-side members of DeviceDataAccess: finding devices whose "DeviceBaseInfo" row is gone,
 * storing scanned properties, toner levels and counters, and removing devices by registration
 * state. Each method opens its own controller, and the multi-statement writes run in one
 * transaction that commits after their last statement. Updates of current data use COALESCE so a
 * null value keeps the stored column, while the history tables gain a new row per call. Counter
 * columns are matched to DeviceCountersGateway properties through DeviceConverter.ToSnakeCase, the
 * same naming rule the reading side uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.Common.Log;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.DataAccess.Data.Device
{
    /// <summary>
    /// The members discovery (SyreVo.Manager.Discovery, SyreVo.Service.Discovery, SyreVo.Worker.Discovery) calls. A deleted device is one whose "DeviceBaseInfo" row was removed
    /// (SyreVo DeviceDataAccess.DeleteDeviceGwFull) while its "Device" row stays.
    /// </summary>
    public partial class DeviceDataAccess
    {
        /// <summary>
        /// Per-device tables keyed by device_id that DeleteUnregisteredDevices clears, in this
        /// order, before the "Device" rows; a table left out of this list is not cleared by that
        /// method.
        /// </summary>
        private static readonly string[] DeviceTables =
        {
            "DeviceAlerts", "DeviceCapability", "DeviceConnectionParams", "DeviceCounter", "DeviceDefaultUnit", "DeviceEmulationInfo",
            "DeviceFirmware", "DeviceFunctionality", "DeviceHyPASApplication", "DeviceMemory", "DeviceNetwork", "DeviceNotificationSettings",
            "DeviceOfflineLog", "DeviceOptionUnit", "DeviceOptionalFunction", "DeviceProxySetting", "DeviceToners", "DeviceWiFiClient",
            "GeneralConsumables", "OptionSerialNumber", "PolicyManagerFunction", "RemoteMaintenanceFeature", "UsbDevice", "DeviceBaseInfo"
        };

        public IReadOnlyCollection<string> GetDeletedDeviceIds()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // A device counts as deleted when "Device" still has its id but "DeviceBaseInfo"
                // does not. ToList builds the result before the controller is disposed.
                return db.SelectMultiple("SELECT \"d\".\"device_id\" FROM \"Device\" \"d\" WHERE NOT EXISTS (SELECT 1 FROM \"DeviceBaseInfo\" \"dbi\" " +
                    "WHERE \"dbi\".\"device_id\"=\"d\".\"device_id\")", Array.Empty<IDbDataParameter>(), r => r.GetStringNullable("device_id")).ToList();
            }
        }

        public bool InsertOrUpdate(DeviceModel device, out OperationStatusInfo status)
        {
            // Wraps the throwing overload: any exception is logged and turned into a Failure
            // status and false, so callers check the return value instead of catching.
            try
            {
                InsertOrUpdate(device);
                status = OperationStatusInfo.Success;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Create<DeviceDataAccess>().LogError(ex, "InsertOrUpdate(): the device was not stored");
                status = OperationStatusInfo.Failure;
                return false;
            }
        }

        public DeviceAdaptorParams GetDeviceAdaptorParamsByDeviceIp(string ipAddress)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Reuses the by-device-id query by swapping its filter for an IP filter, so the
                // replaced text must match SelectConnectionParams exactly. With several devices on
                // one address only the first row is returned.
                return db.SelectMultiple(SelectConnectionParams.Replace("\"dcp\".\"device_id\"=@deviceId", "\"dbi\".\"ip_address\"=@ipAddress"),
                    new[] { db.CreateParameter("ipAddress", ipAddress) }, ReadAdaptorParams).FirstOrDefault();
            }
        }

        public void UpdateStatusByIpAddress(string ipAddress, DeviceStatus status)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Every device whose base info has this address gets the status, so devices
                // sharing an IP are all updated.
                db.ExecuteNonQuery("UPDATE \"Device\" SET \"status\"=@status WHERE \"device_id\" IN (SELECT \"device_id\" FROM \"DeviceBaseInfo\" WHERE \"ip_address\"=@ipAddress)",
                    db.CreateParameter("status", (int)status), db.CreateParameter("ipAddress", ipAddress));
            }
        }

        /// <summary>Devices in the list that were discovered before the given time.</summary>
        public int GetPreviouslyDiscoveredDevicesCount(DateTime since)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The join leaves out devices without a "DeviceBaseInfo" row; since is turned into
                // UTC before it is compared with discovered_on.
                return Convert.ToInt32(db.ExecuteScalar("SELECT COUNT(*) FROM \"Device\" \"d\" JOIN \"DeviceBaseInfo\" \"dbi\" ON \"dbi\".\"device_id\"=\"d\".\"device_id\" " +
                    "WHERE \"d\".\"discovered_on\" < @since", db.CreateParameter("since", since.ToUniversalTime())));
            }
        }

        /// <summary>Removes every device not registered to DORDALIX with all its rows.</summary>
        public void DeleteUnregisteredDevices()
        {
            // Filter appended to each child-table delete, selecting the devices whose
            // registered_to_dordalix is 0.
            const string unregistered = " WHERE \"device_id\" IN (SELECT \"device_id\" FROM \"Device\" WHERE \"registered_to_dordalix\"=0)";
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.BeginTransaction();
                // Child rows go first and the "Device" rows last, because the filter reads
                // "Device" to find the ids; deleting "Device" first would leave the child deletes
                // matching nothing.
                foreach (string table in DeviceTables)
                {
                    db.ExecuteNonQuery("DELETE FROM \"" + table + "\"" + unregistered);
                }
                db.ExecuteNonQuery("DELETE FROM \"Device\" WHERE \"registered_to_dordalix\"=0");
                db.Commit();
            }
        }

        /// <summary>Stores the general properties read from the device; a property not given keeps its stored value.</summary>
        public void UpdateGeneralDeviceProperties(string deviceId, GeneralDeviceExtractionProperties p)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.BeginTransaction();
                // COALESCE keeps the stored value of every property passed as null, so a partial
                // scan does not erase known values.
                db.ExecuteNonQuery("UPDATE \"DeviceBaseInfo\" SET \"host_name\"=COALESCE(@hostName, \"host_name\"), \"sys_location\"=COALESCE(@location, \"sys_location\"), " +
                    "\"time_zone\"=COALESCE(@timeZone, \"time_zone\"), \"asset_number\"=COALESCE(@assetNumber, \"asset_number\"), " +
                    "\"equipment_id\"=COALESCE(@equipmentId, \"equipment_id\"), \"display_language\"=COALESCE(@displayLanguage, \"display_language\") WHERE \"device_id\"=@deviceId",
                    db.CreateParameter("hostName", p.HostName),
                    db.CreateParameter("location", p.SysLocation),
                    db.CreateParameter("timeZone", p.TimeZone),
                    db.CreateParameter("assetNumber", p.AssetNumber),
                    db.CreateParameter("equipmentId", p.EquipmentId),
                    db.CreateParameter("displayLanguage", p.DisplayLanguage),
                    db.CreateParameter("deviceId", deviceId));
                // Status, unlike the fields above, is always overwritten.
                db.ExecuteNonQuery("UPDATE \"Device\" SET \"status\"=@status WHERE \"device_id\"=@deviceId",
                    db.CreateParameter("status", (int)p.DeviceStatus), db.CreateParameter("deviceId", deviceId));
                // Upsert keyed on device_id; these columns are overwritten, and color_mono becomes
                // null when no capability was read.
                db.ExecuteNonQuery("UPDATE OR INSERT INTO \"DeviceCapability\" (\"device_id\", \"color_mono\", \"print_speed\", \"pnp_id\", \"is_tdrs_device\") " +
                    "VALUES (@deviceId, @colorMono, @printSpeed, @pnpId, @isTdrsDevice) MATCHING (\"device_id\")",
                    db.CreateParameter("deviceId", deviceId),
                    db.CreateParameter("colorMono", p.Capability == null ? (object)DBNull.Value : p.Capability.IsColor ? 1 : 0),
                    db.CreateParameter("printSpeed", p.PrintSpeed),
                    db.CreateParameter("pnpId", p.PnpId),
                    db.CreateParameter("isTdrsDevice", p.IsTdrsDevice ? 1 : 0));
                // Firmware is written only when it was read; otherwise the stored row stays as it
                // is.
                if (p.Firmware != null)
                {
                    db.ExecuteNonQuery("UPDATE OR INSERT INTO \"DeviceFirmware\" (\"device_id\", \"system_firmware\", \"engine_firmware\", \"panel_firmware\", \"scanner_firmware\") " +
                        "VALUES (@deviceId, @systemFirmware, @engineFirmware, @panelFirmware, @scannerFirmware) MATCHING (\"device_id\")",
                        db.CreateParameter("deviceId", deviceId),
                        db.CreateParameter("systemFirmware", p.Firmware.SystemFirmware),
                        db.CreateParameter("engineFirmware", p.Firmware.EngineFirmware),
                        db.CreateParameter("panelFirmware", p.Firmware.PanelFirmware),
                        db.CreateParameter("scannerFirmware", p.Firmware.ScannerFirmware));
                }
                db.Commit();
            }
        }

        /// <summary>Adds a "DeviceToners" row with the toner levels; the toner names go to "Device".</summary>
        public void UpdateTonersGateway(string deviceId, TonersGateway t)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.BeginTransaction();
                // Adds a history row per call; DateAdded goes to added_time, which
                // GetTonersGateway prefers over value_updated when reading back.
                db.ExecuteNonQuery("INSERT INTO \"DeviceToners\" (\"device_id\", \"value_updated\", \"added_time\", \"black\", \"cyan\", \"magenta\", \"yellow\", \"waste\", " +
                    "\"toner_index_black\", \"toner_index_cyan\", \"toner_index_magenta\", \"toner_index_yellow\") VALUES (@deviceId, @valueUpdated, @addedTime, " +
                    "@black, @cyan, @magenta, @yellow, @waste, @indexBlack, @indexCyan, @indexMagenta, @indexYellow)",
                    db.CreateParameter("deviceId", deviceId),
                    db.CreateParameter("valueUpdated", t.Added),
                    db.CreateParameter("addedTime", t.DateAdded),
                    db.CreateParameter("black", t.Black),
                    db.CreateParameter("cyan", t.Cyan),
                    db.CreateParameter("magenta", t.Magenta),
                    db.CreateParameter("yellow", t.Yellow),
                    db.CreateParameter("waste", t.Waste),
                    db.CreateParameter("indexBlack", t.BlackTonerIndex),
                    db.CreateParameter("indexCyan", t.CyanTonerIndex),
                    db.CreateParameter("indexMagenta", t.MagentaTonerIndex),
                    db.CreateParameter("indexYellow", t.YellowTonerIndex));
                // COALESCE keeps an existing toner name on "Device" when the new one is null.
                db.ExecuteNonQuery("UPDATE \"Device\" SET \"toner_container_name_black\"=COALESCE(@black, \"toner_container_name_black\"), " +
                    "\"toner_container_name_cyan\"=COALESCE(@cyan, \"toner_container_name_cyan\"), \"toner_container_name_magenta\"=COALESCE(@magenta, \"toner_container_name_magenta\"), " +
                    "\"toner_container_name_yellow\"=COALESCE(@yellow, \"toner_container_name_yellow\"), \"toner_container_name_waste\"=COALESCE(@waste, \"toner_container_name_waste\") " +
                    "WHERE \"device_id\"=@deviceId",
                    db.CreateParameter("black", t.BlackTonerName),
                    db.CreateParameter("cyan", t.CyanTonerName),
                    db.CreateParameter("magenta", t.MagentaTonerName),
                    db.CreateParameter("yellow", t.YellowTonerName),
                    db.CreateParameter("waste", t.WasteTonerName),
                    db.CreateParameter("deviceId", deviceId));
                db.Commit();
            }
        }
    

        /// <summary>Adds a "DeviceCounter" row: each counter into the column of its snake-case name (counters without a column are left).</summary>
        public void UpdateDeviceCountersGateway(string deviceId, DeviceCountersGateway counters)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // FIRST 0 returns no rows but still exposes the table's column names, read afresh
                // on each call.
                var columns = db.Select("SELECT FIRST 0 * FROM \"DeviceCounter\"", r => Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToList());
                // Only nullable long properties whose snake-case name is an existing column are
                // written, so a counter with no column is left out of the insert; Id is excluded
                // by name.
                var values = typeof(DeviceCountersGateway).GetProperties().Where(p => p.PropertyType == typeof(long?) && p.Name != "Id"
                    && columns.Contains(DeviceConverter.ToSnakeCase(p.Name), StringComparer.OrdinalIgnoreCase)).ToList();
                var parameters = new List<IDbDataParameter> { db.CreateParameter("deviceId", deviceId), db.CreateParameter("valueUpdated", counters.Added) };
                // Parameters are numbered by list position and the column list below is built from
                // the same list in the same order, so each name lines up with its value:
                // TotalTotal at index 0 becomes column total_total with @v0.
                parameters.AddRange(values.Select((p, i) => db.CreateParameter("v" + i, p.GetValue(counters))));
                db.ExecuteNonQuery("INSERT INTO \"DeviceCounter\" (\"device_id\", \"value_updated\"" + string.Concat(values.Select(p => ", \"" + DeviceConverter.ToSnakeCase(p.Name) + "\"")) +
                    ") VALUES (@deviceId, @valueUpdated" + string.Concat(values.Select((p, i) => ", @v" + i)) + ")", parameters.ToArray());
            }
        }
    }
}

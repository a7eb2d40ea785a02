/*
 * Writes one device record across the "DeviceBaseInfo", "Device" and "DeviceConnectionParams"
 * tables, and reads two cross-device views back. InsertOrUpdate runs three upserts keyed on
 * device_id inside one transaction and commits them. Only after that does it pass any supplied
 * connection settings to UpdateDeviceConnectionParameters, whose plain UPDATE needs the row made
 * by the third upsert. GetAllDevicesConnectionParams reuses the single-device connection query and
 * row reader of the main class part, minus its filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace OBROVIK.DataAccess.Data.Device
{
    /// <summary>The members the gateway service (SyreVo.Service.Gateway) calls: store a device of the DORDALIX device list, the offline log, all connection parameters.</summary>
    public partial class DeviceDataAccess
    {
        /// <summary>
        /// Updates the row whose device_id matches or inserts a new one, so storing a known device
        /// again overwrites these columns instead of failing on a duplicate key.
        /// </summary>
        private const string UpsertDeviceBaseInfo = "UPDATE OR INSERT INTO \"DeviceBaseInfo\" (\"device_id\", \"model_name\", \"base_model_name\", \"serial_number\", " +
            "\"ip_address\", \"sortable_ip\", \"host_name\", \"description\", \"sys_location\", \"equipment_id\", \"time_zone\") VALUES (@deviceId, @modelName, " +
            "@baseModelName, @serialNumber, @ipAddress, @sortableIp, @hostName, @description, @location, @equipmentId, @timeZone) MATCHING (\"device_id\")";

        /// <summary>
        /// Same upsert on "Device"; discovered_on is rewritten on each call because InsertOrUpdate
        /// passes the current UTC time rather than a stored one.
        /// </summary>
        private const string UpsertDevice = "UPDATE OR INSERT INTO \"Device\" (\"device_id\", \"status\", \"brand_name\", \"oem_brand_name\", \"mac_address\", " +
            "\"is_local_device_agent\", \"device_agent_version\", \"discovered_on\") VALUES (@deviceId, @status, @brandName, @oemBrandName, @macAddress, " +
            "@isLocalDeviceAgent, @deviceAgentVersion, @discoveredOn) MATCHING (\"device_id\")";

        /// <summary>
        /// Only guarantees a connection-parameters row exists; on an existing row it rewrites
        /// device_id with the same value and leaves the settings untouched.
        /// </summary>
        private const string InsertConnectionParamsRow = "UPDATE OR INSERT INTO \"DeviceConnectionParams\" (\"device_id\") VALUES (@deviceId) MATCHING (\"device_id\")";

        public void InsertOrUpdate(DeviceModel device)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.BeginTransaction();
                // A null IP address is stored as an empty string; enums go in as their int value
                // and flags as 1 or 0.
                db.ExecuteNonQuery(UpsertDeviceBaseInfo,
                    db.CreateParameter("deviceId", device.DeviceId),
                    db.CreateParameter("modelName", device.ModelName),
                    db.CreateParameter("baseModelName", device.BaseModelName),
                    db.CreateParameter("serialNumber", device.SerialNumber),
                    db.CreateParameter("ipAddress", device.IpAddress ?? string.Empty),
                    db.CreateParameter("sortableIp", device.SortableIpAddress),
                    db.CreateParameter("hostName", device.HostName),
                    db.CreateParameter("description", device.Description),
                    db.CreateParameter("location", device.Location),
                    db.CreateParameter("equipmentId", device.EquipmentId),
                    db.CreateParameter("timeZone", device.TimeZone));
                db.ExecuteNonQuery(UpsertDevice,
                    db.CreateParameter("deviceId", device.DeviceId),
                    db.CreateParameter("status", (int)device.Status),
                    db.CreateParameter("brandName", device.BrandName),
                    db.CreateParameter("oemBrandName", device.OemBrandName),
                    db.CreateParameter("macAddress", device.MACAddress),
                    db.CreateParameter("isLocalDeviceAgent", device.IsConnectedViaLocalDeviceAgent ? 1 : 0),
                    db.CreateParameter("deviceAgentVersion", (int)device.DeviceAgentVersion),
                    db.CreateParameter("discoveredOn", DateTime.UtcNow));
                // Must precede UpdateDeviceConnectionParameters, whose UPDATE would match no row
                // and silently change nothing if this row were missing.
                db.ExecuteNonQuery(InsertConnectionParamsRow, db.CreateParameter("deviceId", device.DeviceId));
                db.Commit();
            }
            // Runs after the commit on a separate controller and transaction, so a failure there
            // leaves the device rows already stored; null ConnParams keeps the settings the row
            // already holds.
            if (device.ConnParams != null)
            {
                UpdateDeviceConnectionParameters(new[] { device.DeviceId }, device.ConnParams);
            }
        }

        public IEnumerable<DeviceOfflineLog> SelectDeviceOfflineLog()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The LEFT JOIN keeps log entries whose device has no base-information row, with
                // model, serial, address and host as null. A null offline_time becomes now,
                // SpecifyKind only labels it UTC without shifting it, and a null reason becomes
                // enum value 0.
                return db.SelectMultiple("SELECT \"l\".\"device_id\", \"l\".\"offline_time\", \"l\".\"offline_reason\", \"dbi\".\"model_name\", \"dbi\".\"serial_number\", " +
                    "\"dbi\".\"ip_address\", \"dbi\".\"host_name\" FROM \"DeviceOfflineLog\" \"l\" LEFT JOIN \"DeviceBaseInfo\" \"dbi\" ON \"dbi\".\"device_id\"=\"l\".\"device_id\"",
                    Array.Empty<IDbDataParameter>(), r => new DeviceOfflineLog
                    {
                        DeviceId = r.GetStringNullable("device_id"),
                        OfflineTime = DateTime.SpecifyKind(r.GetDateTimeNullable("offline_time") ?? DateTime.UtcNow, DateTimeKind.Utc),
                        OfflineReason = (OfflineReason)(r.GetIntNullable("offline_reason") ?? 0),
                        ModelName = r.GetStringNullable("model_name"),
                        SerialNumber = r.GetStringNullable("serial_number"),
                        IpAddress = r.GetStringNullable("ip_address"),
                        HostName = r.GetStringNullable("host_name")
                    }).ToList();
            }
        }

        public IDictionary<string, DeviceConnectionParams> GetAllDevicesConnectionParams()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Cutting the shared query at " WHERE " drops only the device_id filter and keeps
                // both joins, so each parameters row with base information is read; ToDictionary
                // throws on a null or repeated device_id.
                return db.SelectMultiple(SelectConnectionParams.Substring(0, SelectConnectionParams.IndexOf(" WHERE ", StringComparison.Ordinal)),
                    Array.Empty<IDbDataParameter>(), r => new { Id = r.GetStringNullable("device_id"), Params = (DeviceConnectionParams)ReadAdaptorParams(r) })
                    .ToDictionary(x => x.Id, x => x.Params);
            }
        }
    }
}

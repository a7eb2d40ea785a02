/*
 * Turns result sets from device-registration queries into counts, statuses, agent versions and
 * registration settings. Each internal method takes an open IDataReader, advances it itself with
 * Read, and maps rows through the private Get helpers, which look up columns by name. The
 * single-row methods handle empty and extra rows differently: some return zeros, some return null,
 * DeviceAgentVersion throws on an empty result, and the status and info readers throw when a
 * second row exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using OBROVIK.DataAccess.DbController.Extensions;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using OBROVIK.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Device.Enums;

namespace SyreVo.DataAccess.Data.DeviceRegistration.Converters
{
    internal static class RegistrationResultConverter
    {
        /// <summary>
        /// Reads only the first row, and any further rows are left unread; on an empty result both
        /// counts stay 0. Convert.ToInt32 accepts any numeric column type, such as a 64-bit count,
        /// but throws if the value is above int.MaxValue or is DBNull.
        /// </summary>
        internal static (int registeredDevices, int prepositedDevices) RegisteredDevices(IDataReader dataReader)
        {
            var registeredDevices = 0;
            var prepositedDevices = 0;
            if (dataReader.Read())
            {
                registeredDevices = Convert.ToInt32(dataReader["registered_devices"]);
                // The newly_registered_devices column fills the prepositedDevices element of the
                // tuple.
                prepositedDevices = Convert.ToInt32(dataReader["newly_registered_devices"]);
            }

            return (registeredDevices, prepositedDevices);
        }

        /// <summary>
        /// Expects at most one row. Zero rows give null and one row gives a mapped status; the
        /// second Read turns an extra row into a DataException instead of silently ignoring it.
        /// </summary>
        internal static DeviceRegistrationStatus DeviceRegistrationStatus(IDataReader dataReader)
        {
            DeviceRegistrationStatus status = null;
            if (dataReader.Read())
            {
                status = GetRegistrationStatus(dataReader);
            }

            if (dataReader.Read())
            {
                throw new DataException("Multiple rows returned from query");
            }

            return status;
        }

        /// <summary>
        /// Reads every row into a list before returning, so the reader can be closed after the
        /// call. An empty result gives an empty list, not null.
        /// </summary>
        internal static IEnumerable<DeviceRegistrationStatus> DeviceRegistrationStatuses(IDataReader dataReader)
        {
            var resultList = new List<DeviceRegistrationStatus>();
            while (dataReader.Read())
            {
                var current = GetRegistrationStatus(dataReader);
                resultList.Add(current);
            }

            return resultList;
        }

        /// <summary>
        /// Uses the same loop as DeviceRegistrationStatuses, but each row yields only the device id
        /// and the agent version.
        /// </summary>
        internal static IEnumerable<DeviceAgentVersion> DevicesAgentVersions(IDataReader dataReader)
        {
            var resultList = new List<DeviceAgentVersion>();
            while (dataReader.Read())
            {
                var current = GetDeviceAgentVersionInfo(dataReader);
                resultList.Add(current);
            }

            return resultList;
        }

        /// <summary>
        /// Follows the same single-row rule as DeviceRegistrationStatus: null when the result is
        /// empty, and a DataException when there is more than one row.
        /// </summary>
        internal static DeviceRegistrationInfo DeviceRegistrationInfo(IDataReader dataReader)
        {
            DeviceRegistrationInfo status = null;
            if (dataReader.Read())
            {
                status = GetRegistrationInfo(dataReader);
            }

            if (dataReader.Read())
            {
                throw new DataException("Multiple rows returned from query");
            }

            return status;
        }

        /// <summary>
        /// Unlike RegisteredDevices, it returns from inside the read branch and falls back to (0,
        /// 0) when the query yields no row; any extra rows are ignored.
        /// </summary>
        internal static (int registeredDevices, int devicesUnderRegistration) RegisteredDevicesCounts(
            IDataReader dataReader)
        {
            if (dataReader.Read())
            {
                var registeredDevices = Convert.ToInt32(dataReader["registered_devices"]);
                var devicesUnderRegistration = Convert.ToInt32(dataReader["devices_under_registration"]);
                return (registeredDevices, devicesUnderRegistration);
            }

            return (0, 0);
        }

        /// <summary>
        /// This is the only converter here that throws on an empty result, so callers get a
        /// DataException rather than a default settings object when no row exists.
        /// </summary>
        internal static RegistrationModeSettings DeviceAgentVersion(IDataReader dataReader)
        {
            if (dataReader.Read())
            {
                return new RegistrationModeSettings
                {
                    DeviceAgentVersionSupport =
                        dataReader.GetEnum<DeviceAgentVersionSupport>("device_agent_version"),
                    IsDeviceSupportsMonitorRegistration =
                        dataReader.GetBoolean(dataReader.GetOrdinal("is_monitor_mode_supported"))
                };
            }

            throw new DataException("Unable to retrieve device agent version");
        }

        /// <summary>
        /// registration_type is the only column here read through GetEnumNullable; device_id and
        /// registered_to_dordalix use plain typed reads by ordinal.
        /// </summary>
        private static DeviceRegistrationStatus GetRegistrationStatus(IDataReader dataReader)
        {
            return new DeviceRegistrationStatus
            {
                DeviceId = dataReader.GetString(dataReader.GetOrdinal("device_id")),
                IsRegistered = dataReader.GetBoolean(dataReader.GetOrdinal("registered_to_dordalix")),
                RegistrationType = dataReader.GetEnumNullable<RegistrationType>("registration_type")
            };
        }

        private static DeviceAgentVersion GetDeviceAgentVersionInfo(IDataReader dataReader)
        {
            return new DeviceAgentVersion
            {
                DeviceId = dataReader.GetString(dataReader.GetOrdinal("device_id")),
                DeviceAgentVersionSupport = dataReader.GetEnum<DeviceAgentVersionSupport>("device_agent_version")
            };
        }

        /// <summary>
        /// All four columns are looked up by name via GetOrdinal, so the query must return
        /// device_id, group_name, brand_name and connection_type under exactly these names.
        /// </summary>
        private static DeviceRegistrationInfo GetRegistrationInfo(IDataReader dataReader)
        {
            return new DeviceRegistrationInfo
            {
                DeviceId = dataReader.GetString(dataReader.GetOrdinal("device_id")),
                GroupName = dataReader.GetString(dataReader.GetOrdinal("group_name")),
                BrandName = dataReader.GetString(dataReader.GetOrdinal("brand_name")),
                ConnectionType = dataReader.GetEnum<OBROVIK.Utility.DomainModel.Device.Enums.ConnectionType>("connection_type")
            };
        }
    }
}

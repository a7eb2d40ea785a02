/*
 * Turns the alert table a device controller returns into CurrentDeviceAlert records, reading each
 * row by column position.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using OBROVIK.Utility.DomainModel.Device.Alerts.Enum;

namespace KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors.Alerts
{
    /// <summary>
    /// Reads the alerts a device reports (rows of severity, training level, group, group index, location, code,
    /// description, as the controllers give the printer's alert table). Null when the device gives none.
    /// </summary>
    public class AlertsExtractor
    {
        private readonly string ipAddress;
        private readonly IDeviceController controller;

        public AlertsExtractor(string ipAddress, IDeviceController controller)
        {
            this.ipAddress = ipAddress;
            this.controller = controller ?? throw new ArgumentNullException(nameof(controller));
        }

        public async Task<DeviceAlertsInfo> ExtractPropertiesAsync(bool isInitial)
        {
            // A null or non-RequestResult answer, or a value that is not a list, yields null
            // rather than an empty alert set.
            var rows = (await controller.GetPropertyAsync(DPROP.KDMPGetAlerts) as RequestResult)?.getValue() as IList;
            if (rows == null)
            {
                return null;
            }

            // Read once so all alerts from one poll share the same receive time.
            var now = DateTime.Now;
            var info = new DeviceAlertsInfo();
            // Each row must itself be an IList for this cast. Short rows are tolerated: missing or
            // null numeric cells become 0, while a missing group index becomes null rather than 0.
            foreach (IList row in rows)
            {
                info.Alerts.Add(new CurrentDeviceAlert
                {
                    SeverityLevel = (AlertSeverityLevel)ToInt(row, 0),
                    TrainingLevel = (AlertTrainingLevel)ToInt(row, 1),
                    Group = (AlertGroup)ToInt(row, 2),
                    GroupIndex = row.Count > 3 && row[3] != null ? ToInt(row, 3) : (int?)null,
                    Location = ToInt(row, 4),
                    Code = (AlertCode)ToInt(row, 5),
                    Description = row.Count > 6 ? row[6]?.ToString() : null,
                    ReceiveTime = now
                });
            }
            return info;
        }

        /// <summary>
        /// Gives 0 when the row is too short or the cell is null; e.g. a four-cell row gives
        /// Location 0 and Code 0. Convert.ToInt32 throws on a non-numeric cell.
        /// </summary>
        private static int ToInt(IList row, int index)
        {
            return row.Count > index && row[index] != null ? Convert.ToInt32(row[index]) : 0;
        }
    }
}

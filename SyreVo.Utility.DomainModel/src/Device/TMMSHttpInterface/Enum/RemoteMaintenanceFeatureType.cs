/*
 * Remote maintenance features, with distinct values from FW_UPGRADE 0 to REMOTE_PANEL 14, plus
 * RemoteCounter 15 and RemoteNvram 16.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum RemoteMaintenanceFeatureType
    {
        FW_UPGRADE = 0,
        PANEL_CAPTURE = 1,
        SNAPSHOT = 2,
        PANEL_NOTE = 3,
        DATA_CAPTURE = 4,
        M_MODE = 5,
        RESTART = 6,
        DEVICE_SETTING = 7,
        SEND_FILE = 8,
        HYPAS_MANAGEMENT = 9,
        DEVICE_LOG = 10,
        ALL_ALERT = 11,
        DEBUG_LOG_ON_DEMAND = 12,
        BACKUP_DATA = 13,
        REMOTE_PANEL = 14,
        /// <summary>
        /// These two members alias FW_UPGRADE and M_MODE, so they add no new values.
        /// </summary>
        RemoteSoftwareUpdateProgram = FW_UPGRADE,
        ServiceMode = M_MODE,
        RemoteCounter = 15,
        RemoteNvram = 16,
    }
}

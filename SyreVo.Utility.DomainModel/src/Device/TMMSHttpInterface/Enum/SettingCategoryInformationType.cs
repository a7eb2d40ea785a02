/*
 * Setting categories. SYSTEM to PANEL take 0 to 4, NetworkDevice aliases NETWORK, and distinct
 * values resume at Communication 5 and run to InstallationOptions 8.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum SettingCategoryInformationType
    {
        SYSTEM = 0,
        NETWORK = 1,
        JOB = 2,
        PRINT = 3,
        PANEL = 4,
        NetworkDevice = NETWORK,
        Communication = 5,
        Maintenance = 6,
        ClientLicense = 7,
        InstallationOptions = 8,
    }
}

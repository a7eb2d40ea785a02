/*
 * Plain request for automatic upgrade settings: an on/off switch, an optional time-setting type
 * and a check time kept as text.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class AutoUpdateSettingRequest
    {
        public OnOffType AutoUpgrade { get; set; }
        public UpgradeTimeSettingType? TimeSettingType { get; set; }
        public string CheckTime { get; set; }
    }
}

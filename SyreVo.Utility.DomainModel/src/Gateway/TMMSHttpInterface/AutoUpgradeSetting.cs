/*
 * Holds an automatic-upgrade setting that XmlSerializer reads and writes as the auto_upgrade,
 * time_setting_type and check_time elements, and compares by value.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AutoUpgradeSetting
        : IEquatable<AutoUpgradeSetting>
    {
        public const string DefaultCheckTime = "00:00";

        [XmlElement("auto_upgrade")]
        public OnOffType AutoUpgrade { get; set; }

        [XmlElement("time_setting_type")]
        public UpgradeTimeSettingType? TimeSettingType { get; set; }

        [XmlElement("check_time")]
        public string CheckTime { get; set; }

        public override bool Equals(object obj)
        {
            // A non-AutoUpgradeSetting argument becomes null here, which the typed overload turns
            // into false.
            return this.Equals(obj as AutoUpgradeSetting);
        }

        public bool Equals(AutoUpgradeSetting other)
        {
            // Two null TimeSettingType values count as equal, and CheckTime compares as an ordinal
            // string.
            return other != null
                && this.AutoUpgrade == other.AutoUpgrade
                && this.TimeSettingType == other.TimeSettingType
                && this.CheckTime == other.CheckTime;
        }

        /// <summary>
        /// XmlSerializer consults this method by naming convention, so a null TimeSettingType
        /// leaves out the time_setting_type element entirely.
        /// </summary>
        public bool ShouldSerializeTimeSettingType()
        {
            return this.TimeSettingType != null;
        }
    }
}

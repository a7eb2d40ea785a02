 /*
  * Event category values, numbered 1 to 14 under the contract name eventCategory. A data-contract
  * serializer writes the EnumMember text, so several categories go out with spaces, such as
  * Automatic Configuration. Renaming a member leaves its serialized text unchanged, while changing
  * a Value changes what is written.
  */
 using System.Runtime.Serialization; 

 namespace OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Models.Enums
{
    [DataContract(
        Name = "eventCategory")]
    public enum EventCategory
    {
        [EnumMember(Value = "System")]
        System = 1,

        [EnumMember(Value = "Task")]
        Task = 2,

        [EnumMember(Value = "Device")]
        Device = 3,

        [EnumMember(Value = "Polling")]
        Polling = 4,

        [EnumMember(Value = "Automatic Configuration")]
        AutomaticConfiguration = 5,

        [EnumMember(Value = "Address Book")]
        AddressBook = 6,

        [EnumMember(Value = "Device Settings")]
        DeviceSettings = 7,

        [EnumMember(Value = "HyPAS")]
        HyPAS = 8,

        [EnumMember(Value = "Firmware Upgrade")]
        FirmwareUpgrade = 9,

        [EnumMember(Value = "Restart")]
        Restart = 10,

        [EnumMember(Value = "Users and Groups")]
        UsersAndGroups = 11,

        [EnumMember(Value = "Document box")]
        DocumentBox = 12,

        /// <summary>
        /// The text is the singular Notification though the member is Notifications; Report and
        /// Reports below differ the same way.
        /// </summary>
        [EnumMember(Value = "Notification")]
        Notifications = 13,

        [EnumMember(Value = "Report")]
        Reports = 14,
    }
}

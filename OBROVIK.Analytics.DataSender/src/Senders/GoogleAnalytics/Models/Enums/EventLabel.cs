 /*
  * Event label values, numbered 1 to 61 under the contract name eventLabel, and written by a
  * data-contract serializer as their EnumMember text. They cover startup kinds, outcomes, counts,
  * durations, polling intervals, feature areas, edition, operating system and database. Many
  * member names differ from their text, so match sent data by Value, not by name. A new member
  * needs its own explicit number, since every existing one is set by hand.
  */
 using System.Runtime.Serialization; 

 namespace OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Models.Enums
{
    [DataContract(
        Name = "eventLabel")]
    public enum EventLabel
    {
        [EnumMember(Value = "Migrate from KNA")]
        MigrateFromKNA = 1,

        [EnumMember(Value = "First clean start")]
        FirstCleanStart = 2,

        /// <summary>
        /// Outcome labels; PartialSuccess is written without a space, unlike most text here.
        /// </summary>
        [EnumMember(Value = "Success")]
        Success = 3,

        [EnumMember(Value = "PartialSuccess")]
        PartialSuccess = 4,

        [EnumMember(Value = "Fail")]
        Fail = 5,

        /// <summary>
        /// From here through OperationsCount, each label names a count or a duration.
        /// </summary>
        [EnumMember(Value = "Device Count")]
        DeviceCount = 6,

        [EnumMember(Value = "Device Errors Count")]
        DeviceErrorsCount = 7,

        [EnumMember(Value = "Duration")]
        Duration = 8,

        [EnumMember(Value = "Triggered Tasks Count")]
        TriggeredTasksCount = 9,

        [EnumMember(Value = "Scheduled Tasks Count")]
        ScheduledTasksCount = 10,

        [EnumMember(Value = "Total Created Tasks Count")]
        TotalCreatedTasksCount = 11,

        [EnumMember(Value = "Immediate Created Tasks Count")]
        ImmediateCreatedTasksCount = 12,

        [EnumMember(Value = "Scheduled Created Tasks Count")]
        ScheduledCreatedTasksCount = 13,

        [EnumMember(Value = "Triggered Created Tasks Count")]
        TriggeredCreatedTasksCount = 14,

        [EnumMember(Value = "Operations Count")]
        OperationsCount = 15,

        /// <summary>
        /// These feature-area labels share text with EventCategory members but have their own
        /// numbers; for example, Address Book is category 6 but label 16.
        /// </summary>
        [EnumMember(Value = "Address Book")]
        AddressBook = 16,

        [EnumMember(Value = "Firmware Upgrade")]
        FirmwareUpgrade = 17,

        [EnumMember(Value = "HyPAS")]
        HyPAS = 18,

        [EnumMember(Value = "Device Settings")]
        DeviceSettings = 19,

        /// <summary>
        /// The Count members here drop the Changed Count suffix from their names; for example,
        /// DeviceAdvancedSettings is written as Device Advanced Settings Changed Count.
        /// </summary>
        [EnumMember(Value = "Device Advanced Settings Changed Count")]
        DeviceAdvancedSettings = 20,

        [EnumMember(Value = "Device Advanced Settings Property Changed")]
        DeviceAdvancedSettingsProperty = 21,

        [EnumMember(Value = "Device Default Settings Changed Count")]
        DeviceDefaultSettings = 22,

        [EnumMember(Value = "Device Network Settings Changed Count")]
        DeviceNetworkSettings = 23,

        [EnumMember(Value = "Device System Settings Changed Count")]
        DeviceSystemSettings = 24,

        [EnumMember(Value = "Restart")]
        Restart = 25,

        [EnumMember(Value = "Preferences")]
        Preferences = 26,

        [EnumMember(Value = "Polling")]
        Polling = 27,

        /// <summary>
        /// Polling labels come as four intervals, then two activity ratings, then four task
        /// durations, with counters, alerts, toner and information in the same order.
        /// </summary>
        [EnumMember(Value = "Polling Counters Interval")]
        PollingCountersInterval = 28,

        [EnumMember(Value = "Polling Alerts Interval")]
        PollingAlertsInterval = 29,

        [EnumMember(Value = "Polling Toner Interval")]
        PollingTonerInterval = 30,

        [EnumMember(Value = "Polling Information Interval")]
        PollingInformationInterval = 31,

        [EnumMember(Value = "Polling Average Activity Rating")]
        PollingAverageActivityRating = 32,

        [EnumMember(Value = "Polling Average Activity Rating Delta")]
        PollingAverageActivityRatingDelta = 33,

        [EnumMember(Value = "Polling Counters Task Duration")]
        PollingCountersTaskDuration = 34,

        [EnumMember(Value = "Polling Alerts Task Duration")]
        PollingAlertsTaskDuration = 35,

        [EnumMember(Value = "Polling Toner Task Duration")]
        PollingTonerTaskDuration = 36,

        [EnumMember(Value = "Polling Information Task Duration")]
        PollingInformationTaskDuration = 37,

        [EnumMember(Value = "Discovery")]
        Discovery = 38,

        /// <summary>
        /// Name and text differ here: DeviceUsersUsedTimes is written as Users and Groups Usage
        /// Count, and CreatedTemplatesCount as Templates Created By User Count.
        /// </summary>
        [EnumMember(Value = "Users and Groups Usage Count")]
        DeviceUsersUsedTimes = 39,

        [EnumMember(Value = "Document Box Usage Count")]
        DocumentBoxUsedTimes = 40,

        [EnumMember(Value = "Templates Created By User Count")]
        CreatedTemplatesCount = 41,

        [EnumMember(Value = "Total Generated Reports Count")]
        TotalGeneratedReportsCount = 42,

        [EnumMember(Value = "Address Book Contacts")]
        AddressBookContacts = 43,

        [EnumMember(Value = " Address Book Groups")]
        AddressBookGroups = 44,

        [EnumMember(Value = "Address Book Contacts in Group")]
        AddressBookContactsInGroup = 45,

        [EnumMember(Value = "Address Book Usage Count")]
        AddressBookUsedTimes = 46,
        
        /// <summary>
        /// HyPAS counts for install, activate, both together, deactivate and uninstall, numbered 47
        /// to 51.
        /// </summary>
        [EnumMember(Value = "HyPAS Install Count")]
        HyPASInstallCount = 47,
        
        [EnumMember(Value = "HyPAS Activate Count")]
        HyPASActivateCount = 48,
        
        [EnumMember(Value = "HyPAS Install and Activate Count")]
        HyPASInstallAndActivateCount = 49,
        
        [EnumMember(Value = " HyPAS Deactivate Count")]
        HyPASDeactivateCount = 50,
        
        [EnumMember(Value = "HyPAS Uninstall Count")]
        HyPASUninstallCount = 51,

        /// <summary>
        /// Edition labels, where each underscore in a member name becomes a space in the text.
        /// </summary>
        [EnumMember(Value = "OBROVIK Light")]
        OBROVIK_Light = 52,

        [EnumMember(Value = "OBROVIK Standard")]
        OBROVIK_Standard = 53,

        [EnumMember(Value = "OBROVIK Pro")]
        OBROVIK_Pro = 54,

        /// <summary>
        /// Operating system labels are 55 and 56, and database labels are 57 and 58; DB_SQL is
        /// written as DB MS SQL.
        /// </summary>
        [EnumMember(Value = "OS Windows")]
        OS_Windows = 55,

        [EnumMember(Value = "OS Linux")]
        OS_Linux = 56,

        [EnumMember(Value = "DB Firebird")]
        DB_Firebird = 57,

        [EnumMember(Value = "DB MS SQL")]
        DB_SQL = 58,

        /// <summary>
        /// User counts split by role: admin role and user role.
        /// </summary>
        [EnumMember(Value = "OBROVIK User With Admin Role Count")]
        AdminSystemUsersCount = 59,

        [EnumMember(Value = "OBROVIK User With User Role Count")]
        OtherSystemUsersCount = 60,

        /// <summary>
        /// A device count limited to Firebird, separate from the general Device Count at 6.
        /// </summary>
        [EnumMember(Value = "Number of devices managed by Firebird db")]
        FirebirdDeviceCount = 61
    }
}

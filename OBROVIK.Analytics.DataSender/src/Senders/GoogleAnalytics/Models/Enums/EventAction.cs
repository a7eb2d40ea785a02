 /*
  * Event action values, numbered from 1. A data-contract serializer writes each one as its
  * EnumMember text under the contract name eventAction, so neither the number nor the member name
  * is what goes out.
  */
 using System.Runtime.Serialization; 

 namespace OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Models.Enums
{
    [DataContract(
        Name = "eventAction")]
    public enum EventAction
    {
        [EnumMember(Value = "Discovery")]
        Discovery = 1,

        [EnumMember(Value = "Set")]
        Set = 2,

        [EnumMember(Value = "Maintenance")]
        Maintenance = 3,

        [EnumMember(Value = "Startup")]
        Startup = 4,

        [EnumMember(Value = "Shutdown")]
        Shutdown = 5

    }
}

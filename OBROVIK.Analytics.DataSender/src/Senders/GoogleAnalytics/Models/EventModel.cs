/*
 * Analytics event that outside code cannot change. The protected constructor and setters force
 * creation through the static Create overloads, which turn enum arguments into their wire strings
 * and can attach a label and a numeric value. The DataContract names decide how the model
 * serializes.
 */
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Models.Enums;

namespace OBROVIK.Analytics.DataSender.Senders.GoogleAnalytics.Models
{
    // https://developers.google.com/analytics/devguides/collection/protocol/v1/parameters#event
    [DataContract(Name = "eventModel")]
    public class EventModel
    {
        protected EventModel()
        {
            // Don't allow default constructor
        }

        // [Required] with max_size = 150 bytes
        [DataMember(Name = "eventCategory")]
        public string Category { get; protected set; }
        // [Required] with max_size = 500 bytes
        [DataMember(Name = "eventAction")]
        public string Action { get; protected set; }
        // [Optional] with max_size = 500 bytes
        [DataMember(Name = "eventLabel")]
        public string Label { get; protected set; }
        // [Optional] Abs value should not be greater than 2^53
        [DataMember(Name = "eventValue")]
        public long? Value { get; protected set; }

        /// <summary>
        /// Label and value stay null here.
        /// </summary>
        public static EventModel Create(EventCategory category, EventAction action)
        {
            return new EventModel()
            {
                Category = GetEnumValueString(category),
                Action = GetEnumValueString(action)
            };
        }
        public static EventModel Create(EventCategory category, EventAction action, EventLabel label)
        {
            var retValue = Create(category, action);
            retValue.Label = GetEnumValueString(label);
            return retValue;
        }
        /// <summary>
        /// Stored as given, so a null or blank label is later left out of the post.
        /// </summary>
        public static EventModel Create(EventCategory category, EventAction action, string label)
        {
            var retValue = Create(category, action);
            retValue.Label = label;
            return retValue;
        }
        /// <summary>
        /// Each value overload builds on the matching label overload and then sets the value.
        /// </summary>
        public static EventModel Create(EventCategory category, EventAction action, string label, long value)
        {
            var retValue = Create(category, action, label);
            retValue.Value = value;
            return retValue;
        }
        public static EventModel Create(EventCategory category, EventAction action, EventLabel label, long value)
        {
            var retValue = Create(category, action, label);
            retValue.Value = value;
            return retValue;
        }

        /// <summary>
        /// Returns the member's EnumMember Value when it has one, otherwise the member name; a
        /// member Foo marked with Value "foo" yields "foo". The argument must be a single named
        /// member, because its name is looked up as a field.
        /// </summary>
        protected static string GetEnumValueString(System.Enum value)
        {
            var typeInfo = value.GetType().GetTypeInfo();
            var fieldInfo = typeInfo.GetField(value.ToString());
            var attributes = fieldInfo.GetCustomAttributes(typeof(EnumMemberAttribute), false);
            if (attributes.SingleOrDefault() is EnumMemberAttribute enumMemberAttribute)
            {
                return enumMemberAttribute.Value;
            }

            return value.ToString();
        }
    }
}

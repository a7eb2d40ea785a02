/*
 * Attaches a display label to an enum field and reads it back by reflection from the field that
 * matches a given value.
 */
using System;

namespace SyreVo.Utility.DomainModel
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class LabeledEnumAttribute : Attribute
    {
        private readonly string _label;

        public LabeledEnumAttribute(string label)
        {
            _label = label;
        }

        /// <summary>
        /// The value must be a named member whose field carries this attribute. For an undefined
        /// value GetName returns null and GetField throws. A field without the attribute leaves
        /// attrs empty, so attrs[0] throws.
        /// </summary>
        public static string GetLabel(Enum enumValue)
        {
            var type = enumValue.GetType();
            var name = Enum.GetName(type, enumValue);
            var attrs = (LabeledEnumAttribute[])type.GetField(name)
                .GetCustomAttributes(typeof(LabeledEnumAttribute), false);

            return attrs[0]._label;
        }
    }
}

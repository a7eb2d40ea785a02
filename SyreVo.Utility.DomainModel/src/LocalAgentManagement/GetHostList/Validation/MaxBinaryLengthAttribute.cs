/*
 * Validation attribute that limits a string by its UTF-8 byte count rather than by its character
 * count.
 */
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList.Validation
{
    internal sealed class MaxBinaryLengthAttribute : ValidationAttribute
    {
        public int MaxLength { get; }

        public MaxBinaryLengthAttribute(int maxLength)
        {
            this.MaxLength = maxLength;
        }

        public override bool IsValid(object value)
        {
            var valueString = value as string;
            // Null passes, and a non-null value that isn't a string fails. Example: "ab" is 2
            // bytes, within a limit of 64.
            return value == null || (valueString != null && Encoding.UTF8.GetByteCount(valueString) <= this.MaxLength);
        }
    }
}

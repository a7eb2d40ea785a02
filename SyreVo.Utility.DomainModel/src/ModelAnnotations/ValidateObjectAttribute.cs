/*
 * Property attribute that runs the referenced object's own annotations, so a nested model is
 * checked when its parent is validated.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace SyreVo.Utility.DomainModel.ModelAnnotations
{
    public class ValidateObjectAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Null passes, so pair this with Required to reject a missing object.
            if (value != null)
            {
                var results = new List<ValidationResult>();
                // A fresh context on the nested value, so member names in its results refer to the
                // nested object's properties.
                var context = new ValidationContext(value, null, null);

                Validator.TryValidateObject(value, context, results, /* Validate all properties */ true);

                if (results.Count != 0)
                {
                    // Only the first failure is reported and the rest are dropped.
                    return results.First();
                }
            }

            return ValidationResult.Success;
        }
    }
}

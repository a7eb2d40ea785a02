/*
 * Flattens the invalid entries of an MVC model state into one text.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace OBROVIK.Utility.Common.Validation
{
    public static class ModelStateValidationHelper
    {
        /// <summary>One line per invalid field: "field: error; error".</summary>
        public static string GenerateErrorMessage(ModelStateDictionary modelState)
        {
            // Valid fields are skipped; an error without a message shows its exception's message,
            // e.g. "Age: Required; Too big".
            return string.Join("\n", modelState.Where(x => x.Value.Errors.Count > 0)
                .Select(x => x.Key + ": " + string.Join("; ", x.Value.Errors.Select(e => string.IsNullOrEmpty(e.ErrorMessage) ? e.Exception?.Message : e.ErrorMessage))));
        }
    }
}

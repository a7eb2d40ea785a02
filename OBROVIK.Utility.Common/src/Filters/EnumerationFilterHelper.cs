/*
 * Turns a free-text search into the integer values of enumeration T whose localized label contains
 * it, so a query can filter on stored enum values. Only public static fields, which are the enum
 * members, that carry a LocalizationKey attribute are looked at. Each key is translated through
 * the injected language localizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OBROVIK.Utility.Common.Email.Abstract;
using OBROVIK.Utility.DomainModel.Attributes;

namespace OBROVIK.Utility.Common.Filters
{
    /// <summary>
    /// Finds the values of an enumeration whose localized text (its [LocalizationKey]) contains a search text.
    /// </summary>
    public class EnumerationFilterHelper<T> where T : struct, IConvertible
    {
        private readonly ILanguageLocalizer localizer;

        public EnumerationFilterHelper(ILanguageLocalizer localizer)
        {
            this.localizer = localizer;
        }

        public IEnumerable<int> GetSearchValues(string search)
        {
            // An empty search matches nothing rather than every value.
            if (string.IsNullOrEmpty(search))
                return Enumerable.Empty<int>();

            var values = new List<int>();
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var key = field.GetCustomAttribute<LocalizationKeyAttribute>()?.Key;
                if (key == null)
                    continue;

                var localized = localizer.Localize(key);
                // A localizer that gives the key back has no text for it, so raw keys never match;
                // the comparison ignores case.
                if (localized != null && localized != key
                    && localized.IndexOf(search, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    // Convert works for any underlying enum type; the Contains check drops members
                    // that share one value.
                    var value = Convert.ToInt32(field.GetValue(null));
                    if (!values.Contains(value))
                        values.Add(value);
                }
            }

            return values;
        }
    }
}

/*
 * Extension methods that choose the configuration rule for a device alert. The rule lookup keeps
 * rules that equal the alert on severity, group, training level and code, and whose group index,
 * location and toner pattern either match or are wildcards. It then ranks specific rules first and
 * chooses by color capability. The competitor lookup matches on the code alone.
 */
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using OBROVIK.Utility.DomainModel.Device.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace SyreVo.Worker.EvriZa.Services.Conf
{
    internal static class AlertStatusIdentifierFinder
    {
        internal static AlertStatusIdentifierModel Find(this IEnumerable<AlertStatusIdentifierModel> collection, CurrentDeviceAlert alert, bool? isColorModel,
            DeviceTonerPattern tonerPattern)
        {
            var searchResults = collection.Where(o => o.SeverityLevel == (int)alert.SeverityLevel &&
            o.Group == (int)alert.Group &&
                (o.AnyGroupIndex || o.GroupIndex == alert.GroupIndex) &&
                (o.AnyLocation || o.Location == alert.Location) &&
                o.TrainingLevel == (int)alert.TrainingLevel &&
                o.Code == (int)alert.Code &&
                (o.AnyInstalledPattern || o.InstalledPattern == (int)tonerPattern)).ToList();

            if (searchResults.Count == 0)
                return null;

            if (searchResults.Count == 1)
                return searchResults[0];

            //Prefer a rule setting group index \ location 
            searchResults.Sort((first, second) =>
            {
                // A rule with either wildcard ranks after a rule with neither, so a rule naming
                // group index 1 and location 3 beats a wildcard one.
                var firstHasPriority = first.AnyGroupIndex || first.AnyLocation;
                var secondHasPriority = second.AnyGroupIndex || second.AnyLocation;

                if (firstHasPriority == secondHasPriority)
                    return 0;

                if (firstHasPriority)
                    return 1;

                return -1;
            });

            // Unknown color capability takes the top-ranked rule whatever its color flag.
            if (!isColorModel.HasValue)
                return searchResults[0]; // both color and mono

            if (isColorModel.GetValueOrDefault())
            {
                return searchResults.Find(i => i.ColorModelAlert) ?? searchResults[0];
            }

            // Mono models get the first non-color rule, or null when every match is a color rule.
            return searchResults.Find(i => !i.ColorModelAlert);
        }

        internal static AlertStatusIdentifierCompetitorModel Find(this ConcurrentBag<AlertStatusIdentifierCompetitorModel> dic, CurrentDeviceAlert alert)
        {
            return dic.FirstOrDefault(o => o.Code == (int)alert.Code);
        }
    }
}

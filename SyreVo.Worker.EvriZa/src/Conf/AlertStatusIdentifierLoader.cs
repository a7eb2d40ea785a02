/*
 * Reads the embedded XML rule tables into concurrent bags of models, one model per alert element.
 * Load turns each element's tags into an AlertStatusIdentifierModel and maps wildcard markers to
 * Any flags. LoadCompetitor builds competitor models from six required tags. Both stop at the
 * first unreadable value: it is logged and thrown as an Exception, so one bad entry stops the
 * whole load rather than being skipped.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Ioc;
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Xml.Linq;

namespace SyreVo.Worker.EvriZa.Services.Conf
{
    internal class AlertStatusIdentifierLoader
    {
        /// <summary>
        /// Manifest resource names: the XML files must be embedded in this assembly under exactly
        /// these names for Load and LoadCompetitor to open them.
        /// </summary>
        private const string _xmlPath = "SyreVo.Worker.EvriZa.Services.Conf.AlertStatusIdentifier.xml";
        private const string _xmlPathCompetitor = "SyreVo.Worker.EvriZa.Services.Conf.AlertStatusIdentifierCompetitor.xml";
        /// <summary>
        /// The logger is resolved from the container on first use, not when the class is
        /// initialized.
        /// </summary>
        private static readonly Lazy<ILogger<AlertStatusIdentifierLoader>> _lazyLogger = IoC.Instance().GetLazy<ILogger<AlertStatusIdentifierLoader>>();
        private static ILogger<AlertStatusIdentifierLoader> _logger { get { return _lazyLogger.Value; } }

        internal static ConcurrentBag<AlertStatusIdentifierModel> Load()
        {
            var doc = XDocument.Load(typeof(AlertStatusIdentifierLoader).Assembly.GetManifestResourceStream(_xmlPath));

            var alertsIdent = new ConcurrentBag<AlertStatusIdentifierModel>();
            // Descendants finds alert elements at any depth, not only direct children of the root.
            foreach (XElement alertElem in doc.Descendants("alert"))
            {
                var identifierModel = new AlertStatusIdentifierModel();
                // Only the tag's presence marks a color rule; its text is ignored.
                identifierModel.ColorModelAlert = alertElem.Element("color_model_alert") != null;
                identifierModel.Category = GetIntValue(alertElem, "category");
                identifierModel.Code = GetIntValue(alertElem, "code");
                identifierModel.Group = GetIntValue(alertElem, "group");
                var strGroupIndex = GetValue(alertElem, "group_index");
                // Both "*" and "prtInputIndex" mean any group index, leaving GroupIndex null.
                if ((strGroupIndex == "*") || (strGroupIndex == "prtInputIndex"))
                {
                    identifierModel.AnyGroupIndex = true;
                }
                else
                {
                    int value;
                    // Parsed here only as a check; GetIntValue below reads and parses the same tag
                    // again to set the value.
                    if (!int.TryParse(strGroupIndex, out value))
                    {
                        var message = "Cannot convert value tagname=group_index, value=" + strGroupIndex;
                        _logger.LogError(message);
                        throw new Exception(message);
                    }
                    identifierModel.GroupIndex = GetIntValue(alertElem, "group_index");
                }
                var installedPattern = GetNullableValue(alertElem, "installed_pattern");
                // A missing tag (null), an empty tag or "*" all mean any toner pattern;
                // null?.Length gives null, which compares false.
                if (installedPattern?.Length > 0 && installedPattern != "*")
                {
                    int value;
                    if (!int.TryParse(installedPattern, out value))
                    {
                        var message = "Cannot convert value tagname=installed_pattern, value=" + installedPattern;
                        _logger.LogError(message);
                        throw new Exception(message);
                    }
                    identifierModel.InstalledPattern = value;
                }
                else
                    identifierModel.AnyInstalledPattern = true;
                var strLocation = GetValue(alertElem, "location");
                // Unlike group index, only "*" is a wildcard for location, and Location then stays
                // 0.
                if (strLocation == "*")
                {
                    identifierModel.AnyLocation = true;
                }
                else
                {
                    int value;
                    if (!int.TryParse(strLocation, out value))
                    {
                        var message = "Cannot convert value tagname=location, value=" + strLocation;
                        _logger.LogError(message);
                        throw new Exception(message);
                    }
                    identifierModel.Location = value;
                }
                identifierModel.SeverityLevel = GetIntValue(alertElem, "severity_level");
                identifierModel.StatusIdentifier = GetValue(alertElem, "statusIdentifier");
                identifierModel.TrainingLevel = GetIntValue(alertElem, "training_level");

                // Rows are added in document order, but the bag does not keep insertion order when
                // enumerated.
                alertsIdent.Add(identifierModel);
            }

            return alertsIdent;
        }

        /// <summary>
        /// Every tag is required; only code is parsed as a number, and the other five stay strings.
        /// </summary>
        internal static ConcurrentBag<AlertStatusIdentifierCompetitorModel> LoadCompetitor()
        {
            var doc = XDocument.Load(typeof(AlertStatusIdentifierLoader).Assembly.GetManifestResourceStream(_xmlPathCompetitor));

            var competitorAlertsList = new ConcurrentBag<AlertStatusIdentifierCompetitorModel>();
            foreach (XElement alertElement in doc.Descendants("alert"))
            {
                var competitorAlertItem = new AlertStatusIdentifierCompetitorModel(GetIntValue(alertElement,"code"),
                                                                                    GetValue(alertElement, "statusId"),
                                                                                    GetValue(alertElement, "detail"),
                                                                                    GetValue(alertElement, "category"),
                                                                                    GetValue(alertElement, "type"),
                                                                                    GetValue(alertElement, "subCode"));

                competitorAlertsList.Add(competitorAlertItem);
            }

            return competitorAlertsList;
        }

        /// <summary>
        /// Reads a required tag and parses it as an int: "12" gives 12, while "12a" is logged and
        /// thrown with the tag name and its text.
        /// </summary>
        private static int GetIntValue(XElement alertElem, string tagName)
        {
            var value = GetValue(alertElem, tagName);
            int intValue;
            if (!int.TryParse(value, out intValue))
            {
                var message = "Cannot convert value tagname=" + tagName + ", value=" + value;
                _logger.LogError(message);
                throw new Exception(message);
            }
            return intValue;
        }

        /// <summary>
        /// Logs and throws when the tag's text is empty, so a returned value is never empty.
        /// </summary>
        private static string GetValue(XElement alertElem, string tagName)
        {
            var element = alertElem.Element(tagName);
            if (string.IsNullOrEmpty(element.Value))
            {
                var message = "Cannot find tagname=" + tagName + " element";
                _logger.LogError(message);
                throw new Exception(message);
            }

            return element.Value;
        }

        /// <summary>
        /// Returns null for a missing tag and the raw text, even when empty, for a present one,
        /// leaving the caller to decide what each means.
        /// </summary>
        private static string GetNullableValue(XElement alertElem, string tagName)
        {
            // missing element handled differently
            var element = alertElem.Element(tagName);
            if (element == null)
                return null;
            return element.Value;
        }
    }
}

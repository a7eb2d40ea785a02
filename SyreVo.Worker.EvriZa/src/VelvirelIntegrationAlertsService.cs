/*
 * Builds one alert report for a single device from its stored status, current alerts, consumable
 * levels and life counters, and posts it through an HTTP client. Post gathers the data, clears
 * life counters for devices that are not Jalrovik devices, and hands everything to
 * CreateAlertRequest. CreateAlertRequest fills in toner levels, toner-end events, detected errors
 * and toner configuration. ConstructDetectedErrors turns device alerts into status identifiers
 * through one of two static lookup tables and then keeps only the entries matched by the caller's
 * notification triggers. All failures end up as an OperationStatusInfo value rather than an
 * exception.
 */
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Ioc;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using SyreVo.DataAccess.Data.Abstract;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum;
using NotificationSetting = SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.NotificationSetting;
using AlertTrigger = SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.AlertTrigger;
using SyreVo.Utility.Communication.Helpers;
using SyreVo.Worker.EvriZa.Services.Abstract;
using SyreVo.Worker.EvriZa.Services.Conf;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.DomainModel.Alerts;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Common.DistinguishableLogging;

namespace SyreVo.Worker.EvriZa.Services
{
    /// <summary>
    /// Both alert lookups read the static tables below, so every instance maps alert codes the same
    /// way.
    /// </summary>
    internal class VelvirelIntegrationAlertsService : BaseTmmsIntegrationService, ITmmsIntegrationAlertsService
    {
        /// <summary>
        /// The logger and the gateway data access are resolved lazily on first use. The three
        /// device data access fields are resolved eagerly from the IoC container when each instance
        /// is constructed.
        /// </summary>
        private readonly Lazy<ILogger<VelvirelIntegrationAlertsService>> _lazyLogger = IoC.Instance().GetLazy<ILogger<VelvirelIntegrationAlertsService>>();
        private IDeviceAlertDataAccess _obrovikDeviceAlertDataAccess = IoC.Instance().Get<IDeviceAlertDataAccess>();
        private SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess _gwDeviceDataAccess = IoC.Instance().Get<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess>();
        private OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess _obrovikDeviceDataAccess = IoC.Instance().Get<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();

        private ILogger<VelvirelIntegrationAlertsService> _logger
        {
            get
            {
                return _lazyLogger.Value;
            }
        }
        private readonly Lazy<IGatewayDataAccess> _lazyDataAccess = IoC.Instance().GetLazy<IGatewayDataAccess>();
        private IGatewayDataAccess _dataAccess
        {
            get
            {
                return _lazyDataAccess.Value;
            }
        }

        /// <summary>
        /// Loaded once when the type is initialised and shared by all instances; _alerts is
        /// searched for Jalrovik devices and _alertsCompetitor for all others.
        /// </summary>
        private static readonly ConcurrentBag<AlertStatusIdentifierModel> _alerts = AlertStatusIdentifierLoader.Load();
        private static readonly ConcurrentBag<AlertStatusIdentifierCompetitorModel> _alertsCompetitor = AlertStatusIdentifierLoader.LoadCompetitor();

        /// <summary>
        /// Fixed status identifiers for alerts that are synthesised here rather than taken from a
        /// device alert. They are passed to AddSpecificAlert for the offline case, for the case
        /// where every alert is skipped, and for the summary of unmatched competitor alerts.
        /// </summary>
        private const string _offlineStatusId = "9000000100000120";
        private const string _onlineStatusId = "0002000100000001";
        private const string _otherErrorCritical = "9003900000000020";

        /// <summary>
        /// Returns PostAlertsNotFoundInfo when the device has no status, no alert list or no
        /// request can be built, PostAlertsDeviceNotRegisteredInfo when consumables are missing,
        /// and PostAlertsOKInfo or PostAlertsError depending on the send result. A null
        /// notificationSetting disables trigger filtering, so every detected error is sent.
        /// </summary>
        public async Task<OperationStatusInfo> Post(string deviceId, NotificationSetting notificationSetting)
        {
            try
            {
                _logger.LogDebug($"PostAlerts({LogProtector.Hash(deviceId)})");

                // The status map is queried with just this one id, so a missing key means the
                // device has no known status and nothing further is read.
                var availableDevices = _obrovikDeviceDataAccess.GetDeviceStatuses(new List<string>() { deviceId });
                if (!availableDevices.ContainsKey(deviceId))
                {
                    _logger.LogDebug($"PostAlerts({LogProtector.Hash(deviceId)}) OperationStatusInfo.PostAlertsNotFoundInfo");
                    _logger.DistinguishableDordalixLogging($"PostAlerts({LogProtector.Hash(deviceId)}) Cannot find alert");
                    return OperationStatusInfo.PostAlertsNotFoundInfo;
                }

                // All four reads happen before any null check, so each one runs even when a later
                // check rejects the device.
                var device = _obrovikDeviceDataAccess.GetDeviceBaseInfo(deviceId);
                var alerts = _obrovikDeviceAlertDataAccess.GetCurrentDeviceAlertsWithCounters(deviceId);
                var consumables = _obrovikDeviceDataAccess.GetCurrentDeviceConsumables(deviceId);
                var lifeCounters = _obrovikDeviceDataAccess.GetDeviceLifeCounters(deviceId);

                // For devices that are not Jalrovik devices, the life and colour life totals are
                // removed from both the device counters and each alert. Only TotalTotal is left
                // for the request.
                if (!_obrovikDeviceDataAccess.IsJalrovikDevice(deviceId))
                {
                    lifeCounters.ColorLifeCountTotal = null;
                    lifeCounters.LifeCountTotal = null;

                    // Select is deferred, so the counters are cleared whenever alerts is
                    // enumerated, and each enumeration returns the same alert objects. The
                    // null-conditional leaves a null alert list null, so the check below still
                    // catches it.
                    alerts = alerts?.Select(a =>
                    {
                        a.LifeCountTotal = null;
                        a.ColorLifeCountTotal = null;
                        return a;
                    });
                }

                // A null list is treated as "not found", but an empty list passes and later yields
                // the online status alert.
                if (alerts == null)
                {
                    _logger.LogError("alerts is not found " + LogProtector.Hash(deviceId));
                    _logger.DistinguishableDordalixLogging("PostAlerts alerts is not found " + LogProtector.Hash(deviceId));
                    return OperationStatusInfo.PostAlertsNotFoundInfo;
                }

                // Consumables are needed for toner levels, toner events and competitor sub codes,
                // so the report cannot be built without them.
                if (consumables is null)
                {
                    _logger.LogError("toners are not found " + LogProtector.Hash(deviceId));
                    _logger.DistinguishableDordalixLogging("PostAlerts toners are not found " + LogProtector.Hash(deviceId));
                    return OperationStatusInfo.PostAlertsDeviceNotRegisteredInfo;
                }

                // availableDevices[deviceId] is safe here because the key was checked above.
                var request = CreateAlertRequest(alerts, consumables, lifeCounters, availableDevices[deviceId], device, notificationSetting);

                if (request == null)
                {
                    _logger.LogError("Cannot create request Request is null " + LogProtector.Hash(deviceId));
                    return OperationStatusInfo.PostAlertsNotFoundInfo;
                }

                _logger.LogDebug($"PostAlerts(): Device ID = '{LogProtector.Hash(deviceId)}'. Post device model: " + LogProtector.Protect(XMLHelper.Serilize(request)));

                // _clinet reports success as a bool, and the serialized request is logged above
                // only in protected form.
                var posted = await _clinet.PostAlerts(request, deviceId, _settings.AccessTokenRequest, _proxy);

                _logger.LogDebug($"PostAlerts({LogProtector.Hash(deviceId)}) result={posted}");

                return posted ? OperationStatusInfo.PostAlertsOKInfo : OperationStatusInfo.PostAlertsError;
            }
            catch (DeviceNotRegisteredException)
            {
                // Maps this exception to the general not-registered status, which differs from the
                // PostAlertsDeviceNotRegisteredInfo returned for missing consumables.
                return OperationStatusInfo.DeviceNotRegisteredInfo;
            }
            catch (Exception e)
            {
                // Any other exception is logged and reported as a failed post. This includes a
                // FormatException from int.Parse on a non-numeric Category in the competitor
                // mapping.
                _logger.SecureLogError(e, $"Exception occured during posting alerts");
                _logger.DistinguishableDordalixLogging("PostAlert Occurred exception " + LogProtector.Hash(deviceId));
                return OperationStatusInfo.PostAlertsError;
            }
        }

        /// <summary>
        /// Puts the parts of the request together in a fixed order. Toner level, events and errors
        /// come from the current data, and toner configuration comes from the device's stored toner
        /// slots.
        /// </summary>
        private PostAlertRequest CreateAlertRequest(IEnumerable<CurrentDeviceAlertWithCounters> alerts, DeviceConsumables consumables, DeviceLifeCounters lifeCounters, OBROVIK.Utility.DomainModel.Device.Enums.DeviceStatus deviceStatus, DeviceBaseInfo device, NotificationSetting notificationSetting)
        {
            _logger.LogDebug($"{nameof(CreateAlertRequest)}(deviceId={LogProtector.Hash(device.DeviceId)}, deviceStatus={deviceStatus}), alerts.count={alerts?.Count()}");

            var request = new PostAlertRequest();
            request.AlertDetails = new AlertDetails();
            request.AlertDetails.DeviceId = device.DeviceId;
            // AcquiredTime is the build time in Unix seconds, not the time any alert was received.
            request.AlertDetails.AcquiredTime = OBROVIK.Utility.DomainModel.TaskManager.Util.DateTimeUtil.ToUnixTimeInSeconds(DateTime.UtcNow);
            request.AlertDetails.CurrentTonerLevel = ConstructTonerLevel(consumables);
            request.AlertDetails.DetectedEvent = CreateDetectedEvents(alerts, consumables);
            // The device id is passed on because ConstructDetectedErrors queries the data access
            // again to choose the lookup table.
            request.AlertDetails.DetectedErrors = ConstructDetectedErrors(device.DeviceId, alerts, deviceStatus, lifeCounters, consumables, notificationSetting);

            // Adds one entry per toner slot whose value is set, always in the order Black, Cyan,
            // Magenta, Yellow. A monochrome device with only Black set gets a one-entry list, and
            // a device with no toners gets an empty list.
            var tonerConfig = new List<TonerConfiguration>();

            if (device.Toners.Black != null)
            {
                tonerConfig.Add(new TonerConfiguration()
                {
                    TonerType = TonerType.Black,
                    CurentTonerIndex = device.Toners.BlackTonerIndex,
                    MaxCapacity = device.Toners.MaxCapacityBlack,
                    Name = device.Toners.BlackTonerName
                });
            }

            if (device.Toners.Cyan != null)
            {
                tonerConfig.Add(new TonerConfiguration()
                {
                    TonerType = TonerType.Cyan,
                    CurentTonerIndex = device.Toners.CyanTonerIndex,
                    MaxCapacity = device.Toners.MaxCapacityCyan,
                    Name = device.Toners.CyanTonerName
                });
            }

            if (device.Toners.Magenta != null)
            {
                tonerConfig.Add(new TonerConfiguration()
                {
                    TonerType = TonerType.Magenta,
                    CurentTonerIndex = device.Toners.MagentaTonerIndex,
                    MaxCapacity = device.Toners.MaxCapacityMagenta,
                    Name = device.Toners.MagentaTonerName
                });
            }

            if (device.Toners.Yellow != null)
            {
                tonerConfig.Add(new TonerConfiguration()
                {
                    TonerType = TonerType.Yellow,
                    CurentTonerIndex = device.Toners.YellowTonerIndex,
                    MaxCapacity = device.Toners.MaxCapacityYellow,
                    Name = device.Toners.YellowTonerName
                });
            }

            request.AlertDetails.TonerConfiguration = tonerConfig;

            return request;
        }

        /// <summary>
        /// Only toner-end alerts produce events; the list is empty when none of the four colour
        /// toner-end codes is present.
        /// </summary>
        private List<EventType> CreateDetectedEvents(IEnumerable<CurrentDeviceAlertWithCounters> alerts, DeviceConsumables consumables)
        {
            var result = new List<EventType>();

            // Materialised once so that AddTonerEvents can run four Contains checks without
            // enumerating the deferred alert sequence again.
            var codes = alerts.Select(a => a.CodeDecoded).ToList();

            AddTonerEvents(result, codes, consumables);

            return result;
        }

        /// <summary>
        /// Adds at most one event per colour. The event depends on whether that colour's current
        /// toner index is the second container.
        /// </summary>
        private void AddTonerEvents(List<EventType> result, IEnumerable<OBROVIK.Utility.DomainModel.Device.Alerts.Enum.DecodedAlert> alerts, DeviceConsumables consumables)
        {
            // Only an index of exactly 2 counts; null, 1 or any other value falls through to the
            // plain toner-end event.
            bool isSecondTonerContainer(int? tonerIndex) => tonerIndex == 2;

            // Change to Black TonerEndAlert or Black Toner Container Repair Alert according to TonerIndex
            if (alerts.Contains(OBROVIK.Utility.DomainModel.Device.Alerts.Enum.DecodedAlert.BlackTonerEndAlert))
            {
                // For example, a BlackTonerEndAlert with BlackTonerIndex 2 yields
                // ParishableTonerEndRepairRequest. The same alert with index 1 or null yields
                // ParishableTonerEnd.
                if (isSecondTonerContainer(consumables.BlackTonerIndex))
                {
                    result.Add(EventType.ParishableTonerEndRepairRequest);
                }
                else
                {
                    result.Add(EventType.ParishableTonerEnd);
                }
            }

            // Change to Cyan TonerEndAlert or Cyan Toner Container Repair Alert according to TonerIndex
            if (alerts.Contains(OBROVIK.Utility.DomainModel.Device.Alerts.Enum.DecodedAlert.CyanTonerEndAlert))
            {
                if (isSecondTonerContainer(consumables.CyanTonerIndex))
                {
                    result.Add(EventType.PerishableTonerEndRepairRequest2);
                }
                else
                {
                    result.Add(EventType.PerishableTonerEnd2);
                }
            }

            // Change to Magenta TonerEndAlert or Magenta Toner Container Repair Alert according to TonerIndex
            if (alerts.Contains(OBROVIK.Utility.DomainModel.Device.Alerts.Enum.DecodedAlert.MagentaTonerEndAlert))
            {
                if (isSecondTonerContainer(consumables.MagentaTonerIndex))
                {
                    result.Add(EventType.PerishableTonerEndRepairRequest3);
                }
                else
                {
                    result.Add(EventType.PerishableTonerEnd3);
                }
            }

            // Change to Yellow TonerEndAlert or Yellow Toner Container Repair Alert according to TonerIndex
            if (alerts.Contains(OBROVIK.Utility.DomainModel.Device.Alerts.Enum.DecodedAlert.YellowTonerEndAlert))
            {
                if (isSecondTonerContainer(consumables.YellowTonerIndex))
                {
                    result.Add(EventType.PerishableTonerEndRepairRequest4);
                }
                else
                {
                    result.Add(EventType.PerishableTonerEnd4);
                }
            }
        }

        /// <summary>
        /// Black is always given a value. The other colours are given a value only when the reading
        /// exists.
        /// </summary>
        private TonerLevel ConstructTonerLevel(DeviceConsumables consumables)
        {
            var tonerEvent = new TonerLevel();
            
            // A missing black reading is sent as -1 rather than left out.
            if (consumables.Black != null)
            {
                tonerEvent.Black = consumables.Black.Value;
            }
            else
            {
                tonerEvent.Black = -1;
            }

            // For Cyan, Yellow and Magenta, a missing reading leaves the value at its default and
            // the matching Specified flag false, so the colour is marked as absent instead of
            // being sent as a real level.
            if (consumables.Cyan != null)
            {
                tonerEvent.Cyan = consumables.Cyan.Value;
                tonerEvent.CyanSpecified = true;
            }

            if (consumables.Yellow != null)
            {
                tonerEvent.Yellow = consumables.Yellow.Value;
                tonerEvent.YellowSpecified = true;
            }

            if (consumables.Magenta != null)
            {
                tonerEvent.Magenta = consumables.Magenta.Value;
                tonerEvent.MagentaSpecified = true;
            }

            return tonerEvent;
        }

        /// <summary>
        /// Builds the error list in two stages: first all errors are produced from device status
        /// and alerts, then they are filtered by the notification triggers if a setting was given.
        /// </summary>
        private List<AlertInformation> ConstructDetectedErrors(string deviceId, IEnumerable<CurrentDeviceAlertWithCounters> alerts, OBROVIK.Utility.DomainModel.Device.Enums.DeviceStatus deviceStatus, DeviceLifeCounters lifeCounters, DeviceConsumables consumables, NotificationSetting notificationSetting)
        {
            _logger.LogDebug($"{nameof(ConstructDetectedErrors)}(alert.count={alerts?.Count()}, deviceStatus={deviceStatus})");

            var result = new List<AlertInformation>();

            // An offline device reports only the single offline alert. Its current alerts are
            // ignored, and it still passes through the trigger filter below.
            if (deviceStatus == OBROVIK.Utility.DomainModel.Device.Enums.DeviceStatus.Offline)
            {
                AddSpecificAlert(result, lifeCounters, _offlineStatusId, AlertType.ErrorAlert);
            }
            else
            {
                // Alerts whose decoded code is in this gateway list are never sent as errors.
                ReadOnlyCollection<OBROVIK.Utility.DomainModel.Device.Alerts.Enum.DecodedAlert> skippedAlerts = OBROVIK.Utility.DomainModel.Alerts.TMMSAlertDefinition.GatewayConstants.GetAlerts();

                // All returns true for an empty list, so a device with no alerts, or with only
                // skipped alerts, reports the online status alert instead.
                if (alerts.All(a => skippedAlerts.Contains(a.CodeDecoded)))
                {
                    AddSpecificAlert(result, lifeCounters, _onlineStatusId, AlertType.ErrorAlert);
                }

                // Materialised so the chosen Add method enumerates a fixed, filtered list.
                alerts = alerts.Where(a => !skippedAlerts.Contains(a.CodeDecoded)).ToList();

                // Jalrovik devices are mapped with their colour capability and toner pattern. All
                // other devices are mapped through the competitor table using consumable levels.
                if (_obrovikDeviceDataAccess.IsJalrovikDevice(deviceId))
                {
                    var tonerStatus = _obrovikDeviceDataAccess.GetDeviceTonerStatus(deviceId);
                    AddAlerts(result, alerts, tonerStatus.IsColor, tonerStatus.TonerPattern);
                }
                else
                {
                    AddAlertsCompetitor(result, alerts, consumables);
                }
            }

            _logger.LogDebug($"{nameof(ConstructDetectedErrors)}(...) detectedErrors.count={result?.Count()}");

            // Each trigger gives either its bare StatusId or one code per sub code, formed as
            // StatusId + subcode. For example, StatusId "A" with sub codes "01" and "02" gives
            // "A01" and "A02".
            if(notificationSetting != null)
            {
                List<AlertTrigger> triggerList = notificationSetting.AlertTriggerList.AlertTrigger;

                List<string> alertCodes = new List<string>();

                // A trigger list with no entries leaves alertCodes empty, so Any is false for
                // every error and the filter removes them all.
                foreach (AlertTrigger alert in triggerList)
                {
                    if (alert.StatusSubCode.Count == 0)
                    {
                        alertCodes.Add(alert.StatusId);
                    }
                    else
                    {
                        foreach (string subcode in alert.StatusSubCode)
                        {
                            alertCodes.Add(alert.StatusId + subcode);
                        }
                    }
                }

                // Matching is a substring test on the full status identifier. An error is kept
                // when its identifier contains any trigger code anywhere, not only at the start.
                result = result.Where(e => alertCodes.Any(alert => e.AlertDetailInformation.StatusIndentifier.Contains(alert))).ToList();
            }

            return result;
        }

        /// <summary>
        /// Maps each remaining alert of a Jalrovik device to an AlertInformation using the colour
        /// flag and toner pattern in the lookup. Alerts with no match are logged and dropped.
        /// </summary>
        private void AddAlerts(List<AlertInformation> result, IEnumerable<CurrentDeviceAlertWithCounters> alerts, bool? isColorModel, OBROVIK.Utility.DomainModel.Device.Enums.DeviceTonerPattern tonerPattern)
        {
            _logger.LogDebug($"{nameof(AddAlertsCompetitor)}(): Adding alerts for Jalrovik device");

            foreach (var alert in alerts)
            {
                // Returns a configuration entry or null; null means this alert combination is not
                // configured.
                var status = AlertStatusIdentifierFinder.Find(_alerts, alert, isColorModel, tonerPattern);

                if (status == null)
                {
                    LogAlert(alert);
                    continue;
                }

                // Time is the alert's own receive time in Unix seconds. The counters are narrowed
                // from the alert's values to nullable ints.
                AlertInformation info = new AlertInformation()
                {
                    Time = OBROVIK.Utility.DomainModel.TaskManager.Util.DateTimeUtil.ToUnixTimeInSeconds(alert.ReceiveTime),
                    LifeCounter = (int?)alert.LifeCountTotal,
                    PrintTotalCounter = (int?)alert.TotalTotal,
                    ColorLifeCounter = (int?)alert.ColorLifeCountTotal
                };

                info.AlertDetailInformation = new AlertDetailInformation();
                info.AlertMIBInformation = new AlertMIBInformation();

                info.AlertMIBInformation.AlertCode = (int)alert.Code;
                info.AlertMIBInformation.AlertGroup = (int)alert.Group;
                info.AlertMIBInformation.AlertGroupIndex = alert.GroupIndex;
                info.AlertMIBInformation.AlertLocation = alert.Location;
                info.AlertMIBInformation.AlertSeverityLevel = (int)alert.SeverityLevel;
                info.AlertMIBInformation.AlertTrainingLevel = (int)alert.TrainingLevel;

                // For some alerts, StatusIdentifier from the table is a format string with two
                // placeholders. The first is filled with "0037" or "0038" and the second with a
                // code built from the description.
                if (!string.IsNullOrEmpty(alert.Description))
                {
                    if (alert.CodeDecoded == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.DecodedAlert.AdditionalBookAlert)
                    {
                        // The description is changed on the alert object itself, so the prefixed
                        // value is also what AlertDescription carries. For example, "123" becomes
                        // "C123" and is formatted with "0037" and "0C123"; a description already
                        // starting with "C" is not prefixed again.
                        if (!alert.Description.StartsWith("C")) { alert.Description = "C" + alert.Description; }
                        info.AlertDetailInformation.StatusIndentifier = string.Format(status.StatusIdentifier, "0037", "0" + alert.Description);
                    }
                    else if (alert.CodeDecoded == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.DecodedAlert.OriginalBookAlert
                        || alert.Description.Length == 3)
                    {
                        // Reached for OriginalBookAlert and also for any other alert whose
                        // description is exactly three characters long. For example, "123" becomes
                        // "F123" and is formatted with "0038" and "00F123".
                        if (!alert.Description.StartsWith("F")) { alert.Description = "F" + alert.Description; }
                        info.AlertDetailInformation.StatusIndentifier = string.Format(status.StatusIdentifier, "0038", "00" + alert.Description);
                    }
                    else
                    {
                        info.AlertDetailInformation.StatusIndentifier = status.StatusIdentifier;
                    }
                }
                else
                {
                    // Without a description, book alerts are formatted with the placeholder
                    // "999999". Other alerts use the table identifier unchanged.
                    if (alert.CodeDecoded == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.DecodedAlert.AdditionalBookAlert)
                    {
                        info.AlertDetailInformation.StatusIndentifier = string.Format(status.StatusIdentifier, "0037", "999999");
                    }
                    else if (alert.CodeDecoded == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.DecodedAlert.OriginalBookAlert)
                    {
                        info.AlertDetailInformation.StatusIndentifier = string.Format(status.StatusIdentifier, "0038", "999999");
                    }
                    else
                    {
                        info.AlertDetailInformation.StatusIndentifier = status.StatusIdentifier;
                    }
                }

                // The table's category value is cast directly to AlertType. Priority is fixed at
                // -1 for every detected error.
                info.AlertDetailInformation.AlertType = (AlertType)status.Category;
                info.AlertDetailInformation.AlertDescription = alert.Description;
                info.AlertDetailInformation.Priority = -1;

                result.Add(info);
            }
        }

        /// <summary>
        /// Maps alerts of devices that are not Jalrovik devices. Alerts with no table entry are not
        /// sent one by one; they are summarised into a single extra alert after the loop.
        /// </summary>
        private void AddAlertsCompetitor(List<AlertInformation> result, IEnumerable<CurrentDeviceAlertWithCounters> alerts, DeviceConsumables consumables)
        {
            _logger.LogDebug($"{nameof(AddAlertsCompetitor)}(): Adding alerts for competitor device");

            // Alert codes for othe erros
            bool othercrit = false;
            // othercrit and othernorm record whether any unmatched alert was critical or not
            // critical. They decide which summary alert is added at the end.
            bool othernorm = false;

            // Alert Codes: 1101 and 1104
            bool isSetBlack = false;
            // The four colour flags are shared by the 1101 and 1104 cases. A colour claimed by one
            // alert in either case cannot be claimed again, so each colour appears at most once
            // across both codes.
            bool isSetCyan = false;
            bool isSetMagenta = false;
            bool isSetYellow = false;
            // end

            foreach (var alert in alerts)
            {
                // The competitor lookup uses only the alert itself and does not take colour or
                // toner pattern.
                var status = AlertStatusIdentifierFinder.Find(_alertsCompetitor, alert);

                if (status == null)
                {
                    LogAlert(alert);

                    // Every severity other than Critical, including Error, counts as a normal
                    // unmatched alert.
                    if (alert.SeverityLevel == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.AlertSeverityLevel.Critical)
                    {
                        _logger.LogDebug($"{nameof(AddAlertsCompetitor)}(): Not supported critical error with code = {alert.Code}");
                        othercrit = true;
                    }
                    else
                    {
                        _logger.LogDebug($"{nameof(AddAlertsCompetitor)}(): Not supported normal error with code = {alert.Code}");
                        othernorm = true;
                    }

                    continue;
                }

                AlertDetailInformation detailedInfo = null;

                // Codes 1101 and 1104 get a colour sub code derived from consumable levels. All
                // other codes get a sub code and category from the table or from the alert
                // severity.
                switch (status.Code)
                {
                    // Picks the first unclaimed colour in the order Black, Cyan, Magenta, Yellow
                    // whose level is exactly 0. For example, with Black and Cyan both at 0, the
                    // first 1101 alert gets "0001", the second gets "0002" and a third is skipped.
                    case 1101:
                        // 1101	TonerEnd Depending toner availability
                        string color1101 = "*";

                        if (!isSetBlack && consumables.Black != null && consumables.Black == 0)
                        {
                            color1101 = "0001";
                            isSetBlack = true;
                        }
                        else if (!isSetCyan && consumables.Cyan != null && consumables.Cyan == 0)
                        {
                            color1101 = "0002";
                            isSetCyan = true;
                        }
                        else if (!isSetMagenta && consumables.Magenta != null && consumables.Magenta == 0)
                        {
                            color1101 = "0003";
                            isSetMagenta = true;
                        }
                        else if (!isSetYellow && consumables.Yellow != null && consumables.Yellow == 0)
                        {
                            color1101 = "0004";
                            isSetYellow = true;
                        }

                        // No unclaimed colour at level 0 means the alert has no sub code; it is
                        // dropped with a warning and does not count towards the summary alert.
                        if (color1101 == "*")
                        {
                            _logger.LogWarning($"{nameof(AddAlertsCompetitor)}(): Unable to get sub code for 1101 alert");
                            continue;
                        }

                        // The identifier joins StatusId, colour sub code, Detail, Category and
                        // Type in that order. Category must be a numeric string, or int.Parse
                        // throws.
                        detailedInfo = new AlertDetailInformation()
                        {
                            AlertType = (AlertType)int.Parse(status.Category),
                            AlertDescription = alert.Description,
                            Priority = -1,
                            StatusIndentifier = status.StatusId + color1101 + status.Detail + status.Category + status.Type
                        };
                        
                        break;
                    // Works the same way as 1101, but a colour qualifies at a level of 5 or less.
                    // A level of 0 also qualifies here, provided 1101 has not already claimed that
                    // colour.
                    case 1104:
                        // 1104	TonerWarning Depending toner availability
                        string color1104 = "*";

                        if (!isSetBlack && consumables.Black != null && consumables.Black <= 5)
                        {
                            color1104 = "0001";
                            isSetBlack = true;
                        }
                        else if (!isSetCyan && consumables.Cyan != null && consumables.Cyan <= 5)
                        {
                            color1104 = "0002";
                            isSetCyan = true;
                        }
                        else if (!isSetMagenta && consumables.Magenta != null && consumables.Magenta <= 5)
                        {
                            color1104 = "0003";
                            isSetMagenta = true;
                        }
                        else if (!isSetYellow && consumables.Yellow != null && consumables.Yellow <= 5)
                        {
                            color1104 = "0004";
                            isSetYellow = true;
                        }

                        if (color1104 == "*")
                        {
                            _logger.LogWarning($"{nameof(AddAlertsCompetitor)}(): Unable to get sub code for 1104 alert");
                            continue;
                        }

                        detailedInfo = new AlertDetailInformation()
                        {
                            AlertType = (AlertType)int.Parse(status.Category),
                            AlertDescription = alert.Description,
                            Priority = -1,
                            StatusIndentifier = status.StatusId + color1104 + status.Detail + status.Category + status.Type
                        };

                        break;

                    default:
                        // A table category of "*" is taken from severity: Error gives "0",
                        // Critical "2", Warning or Info "1". Any other severity stays "*".
                        string category = status.Category != "*" ?
                            status.Category :
                            alert.SeverityLevel == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.AlertSeverityLevel.Error ? "0" :
                            alert.SeverityLevel == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.AlertSeverityLevel.Critical ? "2" :
                            (alert.SeverityLevel == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.AlertSeverityLevel.Warning ||
                            alert.SeverityLevel == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.AlertSeverityLevel.Info)
                            ? "1" : "*";

                        // The sub code follows the same rule: Error gives "0000", Critical "0002",
                        // Warning or Info "0001". A table value other than "*" is used as is.
                        string subcode = status.SubCode != "*" ?
                            status.SubCode :
                            alert.SeverityLevel == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.AlertSeverityLevel.Error ? "0000" :
                            alert.SeverityLevel == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.AlertSeverityLevel.Critical ? "0002" :
                            (alert.SeverityLevel == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.AlertSeverityLevel.Warning ||
                            alert.SeverityLevel == OBROVIK.Utility.DomainModel.Device.Alerts.Enum.AlertSeverityLevel.Info)
                            ? "0001"
                            : "*";

                        // If either value is still "*", the alert is dropped with a warning and
                        // does not count towards the summary alert.
                        if (category == "*" || subcode == "*")
                        {
                            _logger.LogWarning($"{nameof(AddAlertsCompetitor)}(): Unable to get category or sub code: category = {category}, sub code = {subcode}");
                            continue;
                        }

                        // Note the order differs from the 1101 and 1104 cases: StatusId, subcode,
                        // Detail, derived category, Type. The category is parsed into AlertType.
                        detailedInfo = new AlertDetailInformation()
                        {
                            AlertType = (AlertType)int.Parse(category),
                            AlertDescription = alert.Description,
                            Priority = -1,
                            StatusIndentifier = status.StatusId + subcode + status.Detail + category + status.Type
                        };

                        break;
                }

                if (detailedInfo == null)
                {
                    _logger.LogWarning($"{nameof(AddAlertsCompetitor)}(): Detailed information is null");
                    continue;
                }

                // MIB fields copy the raw alert values, cast to int where they are enum-typed.
                AlertMIBInformation mibInfo = new AlertMIBInformation()
                {
                    AlertCode = (int)alert.Code,
                    AlertGroup = (int)alert.Group,
                    AlertGroupIndex = alert.GroupIndex,
                    AlertLocation = alert.Location,
                    AlertSeverityLevel = (int)alert.SeverityLevel,
                    AlertTrainingLevel = (int)alert.TrainingLevel
                };

                AlertInformation info = new AlertInformation()
                {
                    Time = OBROVIK.Utility.DomainModel.TaskManager.Util.DateTimeUtil.ToUnixTimeInSeconds(alert.ReceiveTime),
                    LifeCounter = (int?)alert.LifeCountTotal,
                    PrintTotalCounter = (int?)alert.TotalTotal,
                    ColorLifeCounter = (int?)alert.ColorLifeCountTotal,
                    AlertDetailInformation = detailedInfo,
                    AlertMIBInformation = mibInfo
                };

                result.Add(info);
            }

            // One summary alert stands for all unmatched alerts. A critical one wins and produces
            // the critical identifier with CriticalError; otherwise the online identifier is used
            // with ErrorAlert. No life counters are passed, so the counter fields stay unset.
            if(othercrit || othernorm)
            {
                AddSpecificAlert(result, null, othercrit ? _otherErrorCritical : _onlineStatusId, othercrit ? AlertType.CriticalError : AlertType.ErrorAlert);
            }
        }

        /// <summary>
        /// Creates a synthesised error with the current time and the given identifier and type. It
        /// carries no MIB information and no description.
        /// </summary>
        private void AddSpecificAlert(List<AlertInformation> result, DeviceLifeCounters lifeCounters, string statusIdent, AlertType alertType)
        {
            AlertInformation info = new AlertInformation()
            {
                Time = OBROVIK.Utility.DomainModel.TaskManager.Util.DateTimeUtil.ToUnixTimeInSeconds(DateTime.UtcNow),
            };

            info.AlertDetailInformation = new AlertDetailInformation()
            {
                AlertType = alertType,
                StatusIndentifier = statusIdent,
                Priority = -1
            };

            // Counters are copied only when given. In Post, the life and colour totals have
            // already been cleared for devices that are not Jalrovik devices, so only TotalTotal
            // remains for them.
            if (lifeCounters != null)
            {
                info.LifeCounter = (int?) lifeCounters.LifeCountTotal;
                info.ColorLifeCounter = (int?) lifeCounters.ColorLifeCountTotal;
                info.PrintTotalCounter = (int?)lifeCounters.TotalTotal;
            }

            result.Add(info);
        }

        /// <summary>
        /// Uses structured logging placeholders, so the five alert fields become named log values
        /// rather than text joined into one string.
        /// </summary>
        private void LogAlert(CurrentDeviceAlert alert)
        {
            _logger.LogInformation("Cannot find alert in the confifuration xml. alertXml " +
                "SeverityLevel={0}, TrainingLevel={1}, Group={2}, Location={3}, Code={4}",
                   alert.SeverityLevel, alert.TrainingLevel, alert.Group, alert.Location, alert.Code);
        }
    }
}

/*
 * Sends a device's latest toner readings to a remote consumables service and reports the outcome
 * as an OperationStatusInfo. Post loads the newest toner snapshot and rejects it if it is missing
 * or expired. When the zero-level USB setting is off, it also rejects USB devices that report an
 * empty toner. It then adds the general consumables, builds the request through
 * ConstructPostConsumablesModel and maps the client's boolean reply or any exception to a status.
 * Building the request turns each toner into a TonerInformation entry, uses placeholder entries
 * for absent black and color toners, and nests coverage statistics whose parts become null when
 * the device reported nothing for them.
 */
using OBROVIK.Utility.Common.DistinguishableLogging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Settings;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using SyreVo.Worker.EvriZa.Services.Abstract;
using OBROVIK.Utility.Ioc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.TaskManager.Util;
using TonerInformation = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.TonerInformation;
using SyreVo.Worker.EvriZa.Services.Helpers;
using TonerType = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.TonerType;

namespace SyreVo.Worker.EvriZa.Services
{
    /// <summary>
    /// Data access objects, the HTTP client, the settings and the proxy used by Post are inherited
    /// fields, because they are not declared here. Only the logger and the gateway settings are
    /// resolved in this class.
    /// </summary>
    public sealed class TmmsIntegrationConsumablesService : BaseTmmsIntegrationService, ITmmsIntegrationConsumablesService
    {
        /// <summary>
        /// Resolved lazily through the IoC container, so nothing is looked up until the first log
        /// call.
        /// </summary>
        private readonly Lazy<ILogger<TmmsIntegrationConsumablesService>> _lazyLogger = IoC.Instance().GetLazy<ILogger<TmmsIntegrationConsumablesService>>();
        private readonly Lazy<IOptions<GatewaySettings>> lazyGatewaySettings = IoC.Instance().GetLazy<IOptions<GatewaySettings>>();
        private ILogger<TmmsIntegrationConsumablesService> _logger => _lazyLogger.Value;
        /// <summary>
        /// Because of the null-conditional operator, a null IOptions yields null settings instead
        /// of throwing here. The first dereference in Post would then throw, and the general catch
        /// turns that into Failed.
        /// </summary>
        private GatewaySettings gatewaySettings => lazyGatewaySettings.Value?.Value;

        /// <summary>
        /// Returns a status instead of throwing. Every path, including exceptions, ends in a
        /// returned OperationStatusInfo.
        /// </summary>
        public async Task<OperationStatusInfo> Post(string deviceId)
        {
            try
            {
                _logger.SecureLogError($"Post consumables({deviceId:hash})");
                // Picks the newest stored toner snapshot for the device. Every later check and the
                // request itself are built from this one object.
                var consumables = _obrovikDeviceDataAccess.GetLatestTonersGateway(deviceId);

                // With no snapshot there is nothing to send, so the call ends as
                // Failed_NotFoundInformation before any remote call.
                if (consumables == null)
                {
                    _logger.LogError("Cannot create request Request is null " + LogProtector.Hash(deviceId));

                    _logger.DistinguishableDordalixLogging("PostConsumable Cannot find consumables for device " + LogProtector.Hash(deviceId), "");
                    return OperationStatusInfo.Failed_NotFoundInformation;
                }

                // Don't post expired consumables.
                if (consumables.IsExpired())
                {
                    // The update time is logged so that stale data can be traced. No request is
                    // sent for expired snapshots.
                    _logger.SecureLogError($"PostConsumable({deviceId:hash}): Consumables are expired, update datetime = {consumables.GetUpdateDateTime()}");
                    return OperationStatusInfo.Failed_Post_Transfer_Expired;
                }

                // NIT# 13404 Not to Post consumables if any value is 0 for USB devices
                if (gatewaySettings.ZeroTonerLevelUsb == OnOffType.Off)
                {
                    // The registration data is only fetched when the zero-level rule applies,
                    // because the connection type is needed only in that case.
                    var deviceRegistrationData = _deviceRegistrationDataAccess.GetDataToRegisterDevice(deviceId);
                    if (deviceRegistrationData.BaseInfo.GwConnectionType == OBROVIK.Utility.DomainModel.Device.Enums.ConnectionType.USB)
                    {
                        // The comparisons use nullable values. A null level compared with 0 is
                        // false, so unreported levels pass, and a null IsColor counts as
                        // monochrome. For example, a color USB device with Black 40 and Cyan 0 is
                        // rejected, while the same readings on a network device are posted.
                        if (consumables.Black == 0 ||
                            (consumables.IsColor == true && (consumables.Yellow == 0 || consumables.Magenta == 0 || consumables.Cyan == 0)))
                        {
                            _logger.LogError("Some consumables for USB device " + LogProtector.Hash(deviceId) + " is 0");
                            return OperationStatusInfo.Failed_NotFoundInformation;
                        }
                    }
                }

                // The general consumables are copied into the request unchanged. If this returns
                // null, ToList in the builder throws, and Post returns Failed.
                var generalConsumables = _deviceDataAccess.SelectGeneralConsumables(deviceId);
                var postConsumablesRequest = ConstructPostConsumablesModel(consumables, generalConsumables, deviceId);

                _logger.SecureLogError($"PostConsumables(): Device ID = '{deviceId:hash}'. Post consumables model: {postConsumablesRequest:json-hidden} which was added {consumables.Added}");
                // The client returns a boolean, and the ternary below maps true to Completed and
                // anything else to Failed.
                var result = await _clinet.PostConsumables(
                        postConsumablesRequest,
                        deviceId, _settings.AccessTokenRequest,
                        _proxy);

                _logger.SecureLogError($"The device post consumable status for deviceId: {deviceId:hash} is {result}");

                return result ? OperationStatusInfo.Completed : OperationStatusInfo.Failed;
            }
            catch (DeviceNotRegisteredException ex)
            {
                // This clause must stay before the general catch. It turns a not-registered error
                // from anywhere in the try block into a distinct status, so callers can tell it
                // apart from a plain failure.
                _logger.SecureLogError($"PostConsumable The device post consumable status for deviceId:{deviceId:hash} is Device_NotRegisteredInRemoteService");
                return OperationStatusInfo.Device_NotRegisteredInRemoteService;
            }
            catch (Exception ex)
            {
                // Any other exception, from data access, request building or the remote call, is
                // logged and collapsed into Failed.
                _logger.SecureLogError(ex, $"Exception occured during posting consumables");
                _logger.DistinguishableDordalixLogging("PostConsumable Occurred exception " + LogProtector.Hash(deviceId), "");
                return OperationStatusInfo.Failed;
            }
        }

        /// <summary>
        /// Entries are added in a fixed order: black, then waste if named, then cyan, magenta and
        /// yellow only when IsColor is true. A monochrome device with no waste name therefore sends
        /// a single black entry.
        /// </summary>
        private PostConsumablesRequest ConstructPostConsumablesModel(TonersGateway data, IEnumerable<GeneralConsumable> generalConsumables, string deviceId)
        {
            // Time is the snapshot's DateAdded converted to milliseconds. Coverage is built first
            // and is always present as an object, even when all of its parts are null.
            var consumableDetails = new ConsumableDetails
            {
                DeviceId = deviceId,
                Time = DateTimeUtil.DateTimeToMilliSec(data.DateAdded),
                TonerInformation = new List<TonerInformation>(),
                CoverageInformation = GetCoverageInformation(data)
            };

            // A null black name produces a placeholder entry, while an empty name takes this
            // branch. In that case an entry with an empty name and a bare TonerStatus is sent,
            // without level or existence flags.
            if (data.BlackTonerName != null)
            {
                var tonerInformation = new TonerInformation()
                {
                    TonerType = TonerType.K,
                    Name = data.BlackTonerName,
                    TonerStatus = new TonerStatus()
                };
                // Only a non-empty name gets a level. A null Black reading becomes 0 through
                // GetValueOrDefault.
                if (!string.IsNullOrEmpty(data.BlackTonerName))
                {
                    tonerInformation.TonerStatus.Level = data.Black.GetValueOrDefault();
                    tonerInformation.TonerStatus.LevelSpecified = true;
                    tonerInformation.TonerStatus.Exist = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.TonerExistType.Exist;
                    tonerInformation.TonerStatus.ExistSpecified = true;

                    tonerInformation.TonerStatus.CurentTonerIndex = data.BlackTonerIndex;
                }
                
                consumableDetails.TonerInformation.Add(tonerInformation);
            }
            else
            {
                // A placeholder keeps a black entry in every request, even when the device
                // reported no black toner.
                consumableDetails.TonerInformation.Add(GetDummyTonerInformation(TonerType.K));
            }

            // Unlike the black and color toners, a null waste name adds no entry at all, not even
            // a placeholder.
            if (data.WasteTonerName != null)
            {
                var tonerInformation = new TonerInformation()
                {
                    TonerType = TonerType.W,
                    Name = data.WasteTonerName,
                    TonerStatus = new TonerStatus()
                };
                // A waste reading maps to a status instead of a level. For example, 0 gives True,
                // -1 gives NearFull, and any other value such as 50 gives False. A missing reading
                // marks the container as NotExists.
                if (data.Waste.HasValue)
                {
                    switch (data.Waste.GetValueOrDefault())
                    {
                        case 0:
                            tonerInformation.TonerStatus.WasteTonerStatus = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.WasteTonerStatusType.True;
                            tonerInformation.TonerStatus.WasteTonerStatusSpecified = true;
                            break;
                        case -1:
                            tonerInformation.TonerStatus.WasteTonerStatus = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.WasteTonerStatusType.NearFull;
                            tonerInformation.TonerStatus.WasteTonerStatusSpecified = true;
                            break;
                        default:
                            tonerInformation.TonerStatus.WasteTonerStatus = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.WasteTonerStatusType.False;
                            tonerInformation.TonerStatus.WasteTonerStatusSpecified = true;
                            break;
                    }
                    // Exist is set only when a reading was present, and this is the only place the
                    // waste entry is marked as existing.
                    tonerInformation.TonerStatus.Exist = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.TonerExistType.Exist;
                    tonerInformation.TonerStatus.ExistSpecified = true;
                }
                else
                {
                    tonerInformation.TonerStatus.Exist = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.TonerExistType.NotExists;
                    tonerInformation.TonerStatus.ExistSpecified = true;
                }

                consumableDetails.TonerInformation.Add(tonerInformation);
            }

            // A null IsColor is treated as monochrome, so no cyan, magenta or yellow entries are
            // sent.
            if (data.IsColor.HasValue && data.IsColor.Value)
            {
                // Each color follows the same pattern as black, but without the empty-name check.
                // Any non-null name gets a level, with 0 standing in for a null reading, and is
                // marked Exist.
                if (data.CyanTonerName != null)
                {
                    var tonerInformation = new TonerInformation()
                    {
                        TonerType = TonerType.C,
                        Name = data.CyanTonerName,
                        TonerStatus = new TonerStatus()
                    };
                    tonerInformation.TonerStatus.Level = data.Cyan.GetValueOrDefault();
                    tonerInformation.TonerStatus.LevelSpecified = true;
                    tonerInformation.TonerStatus.Exist = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.TonerExistType.Exist;
                    tonerInformation.TonerStatus.ExistSpecified = true;

                    tonerInformation.TonerStatus.CurentTonerIndex = data.CyanTonerIndex;
                    consumableDetails.TonerInformation.Add(tonerInformation);
                }
                else
                {
                    // Placeholder entries keep all three color slots filled on color devices whose
                    // color names are missing.
                    consumableDetails.TonerInformation.Add(GetDummyTonerInformation(TonerType.C));
                }

                if (data.MagentaTonerName != null)
                {
                    var tonerInformation = new TonerInformation()
                    {
                        TonerType = TonerType.M,
                        Name = data.MagentaTonerName,
                        TonerStatus = new TonerStatus()
                    };
                    tonerInformation.TonerStatus.Level = data.Magenta.GetValueOrDefault();
                    tonerInformation.TonerStatus.LevelSpecified = true;
                    tonerInformation.TonerStatus.Exist = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.TonerExistType.Exist;
                    tonerInformation.TonerStatus.ExistSpecified = true;

                    tonerInformation.TonerStatus.CurentTonerIndex = data.MagentaTonerIndex;

                    consumableDetails.TonerInformation.Add(tonerInformation);
                }
                else
                {
                    consumableDetails.TonerInformation.Add(GetDummyTonerInformation(TonerType.M));
                }

                if (data.YellowTonerName != null)
                {
                    var tonerInformation = new TonerInformation()
                    {
                        TonerType = TonerType.Y,
                        Name = data.YellowTonerName,
                        TonerStatus = new TonerStatus()
                    };
                    tonerInformation.TonerStatus.Level = data.Yellow.GetValueOrDefault();
                    tonerInformation.TonerStatus.LevelSpecified = true;
                    tonerInformation.TonerStatus.Exist = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.TonerExistType.Exist;
                    tonerInformation.TonerStatus.ExistSpecified = true;

                    tonerInformation.TonerStatus.CurentTonerIndex = data.YellowTonerIndex;
                    consumableDetails.TonerInformation.Add(tonerInformation);
                }
                else
                {
                    consumableDetails.TonerInformation.Add(GetDummyTonerInformation(TonerType.Y));
                }
            }
            // ToList copies the sequence into the request and throws if the sequence is null.
            consumableDetails.GeneralConsumableInformation = generalConsumables.ToList();

            return new PostConsumablesRequest()
            {
                ConsumableDetails = consumableDetails
            };
        }

        /// <summary>
        /// Builds the placeholder used for absent toners: level -1, marked NotExists. Only K, C, M
        /// and Y receive a name. Any other type, such as the waste type, keeps a null Name.
        /// </summary>
        private TonerInformation GetDummyTonerInformation(TonerType tonerType)
        {
            var tonerInformation = new TonerInformation()
            {
                TonerType = tonerType,
                TonerStatus = new TonerStatus()
                {
                    Level = -1,
                    LevelSpecified = true,
                    Exist = SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum.TonerExistType.NotExists,
                    ExistSpecified = true
                }
            };
            switch (tonerType)
            {
                case TonerType.K:
                    tonerInformation.Name = "Black Container";
                    break;
                case TonerType.C:
                    tonerInformation.Name = "Cyan Container";
                    break;
                case TonerType.M:
                    tonerInformation.Name = "Magenta Container";
                    break;
                case TonerType.Y:
                    tonerInformation.Name = "Yellow Container";
                    break;
            }
            return tonerInformation;
        }

        /// <summary>
        /// The period and each of the four usage categories are computed independently, and each
        /// may come back null.
        /// </summary>
        private CoverageInformation GetCoverageInformation(TonersGateway toners)
        {
            return new CoverageInformation()
            {
                Period = GetCoveragePeriod(toners),
                Value = new CoverageType()
                {
                    Copy = GetCopyCoverageColor(toners),
                    Fax = GetFaxCoverageColor(toners),
                    Printer = GetPrinterCoverageColor(toners),
                    Total = GetTotalCoverageColor(toners)
                }
            };
        }

        private CoveragePeriod GetCoveragePeriod(TonersGateway toners)
        {
            // A null period is returned only when both dates are missing. If only the start date
            // is set, EndDate becomes the default value of its type instead of null.
            if (!toners.PeriodEndDate.HasValue && !toners.PeriodStartDate.HasValue)
            {
                return null;
            }

            return new CoveragePeriod()
            {
                EndDate = toners.PeriodEndDate.GetValueOrDefault(),
                StartDate = toners.PeriodStartDate.GetValueOrDefault()
            };
        }

        /// <summary>
        /// Copy, fax, printer and total coverage each read their own six average/usage pairs from
        /// the snapshot. All four pass them through the same GetCoverageData and GetCoverageColor
        /// steps.
        /// </summary>
        private CoverageColor GetCopyCoverageColor(TonersGateway toners)
        {
            var blackColor = GetCoverageData(toners.CopyBlackColorAvg, toners.CopyBlackColorUsage);
            var blackMonochrome = GetCoverageData(toners.CopyBlackMonochromeAvg, toners.CopyBlackMonochromeUsage);
            var blackTotal = GetCoverageData(toners.CopyBlackTotalAvg, toners.CopyBlackTotalUsage);
            var cyan = GetCoverageData(toners.CopyCyanAvg, toners.CopyCyanUsage);
            var magenta = GetCoverageData(toners.CopyMagentaAvg, toners.CopyMagentaUsage);
            var yellow = GetCoverageData(toners.CopyYellowAvg, toners.CopyYellowUsage);

            return GetCoverageColor(blackColor, blackMonochrome, blackTotal, cyan, magenta, yellow);
        }

        private CoverageColor GetFaxCoverageColor(TonersGateway toners)
        {
            var blackColor = GetCoverageData(toners.FaxBlackColorAvg, toners.FaxBlackColorUsage);
            var blackMonochrome = GetCoverageData(toners.FaxBlackMonochromeAvg, toners.FaxBlackMonochromeUsage);
            var blackTotal = GetCoverageData(toners.FaxBlackTotalAvg, toners.FaxBlackTotalUsage);
            var cyan = GetCoverageData(toners.FaxCyanAvg, toners.FaxCyanUsage);
            var magenta = GetCoverageData(toners.FaxMagentaAvg, toners.FaxMagentaUsage);
            var yellow = GetCoverageData(toners.FaxYellowAvg, toners.FaxYellowUsage);

            return GetCoverageColor(blackColor, blackMonochrome, blackTotal, cyan, magenta, yellow);
        }

        private CoverageColor GetPrinterCoverageColor(TonersGateway toners)
        {
            var blackColor = GetCoverageData(toners.PrinterBlackColorAvg, toners.PrinterBlackColorUsage);
            var blackMonochrome = GetCoverageData(toners.PrinterBlackMonochromeAvg, toners.PrinterBlackMonochromeUsage);
            var blackTotal = GetCoverageData(toners.PrinterBlackTotalAvg, toners.PrinterBlackTotalUsage);
            var cyan = GetCoverageData(toners.PrinterCyanAvg, toners.PrinterCyanUsage);
            var magenta = GetCoverageData(toners.PrinterMagentaAvg, toners.PrinterMagentaUsage);
            var yellow = GetCoverageData(toners.PrinterYellowAvg, toners.PrinterYellowUsage);

            return GetCoverageColor(blackColor, blackMonochrome, blackTotal, cyan, magenta, yellow);
        }

        private CoverageColor GetTotalCoverageColor(TonersGateway toners)
        {
            var blackColor = GetCoverageData(toners.TotalBlackColorAvg, toners.TotalBlackColorUsage);
            var blackMonochrome = GetCoverageData(toners.TotalBlackMonochromeAvg, toners.TotalBlackMonochromeUsage);
            var blackTotal = GetCoverageData(toners.TotalBlackTotalAvg, toners.TotalBlackTotalUsage);
            var cyan = GetCoverageData(toners.TotalCyanAvg, toners.TotalCyanUsage);
            var magenta = GetCoverageData(toners.TotalMagentaAvg, toners.TotalMagentaUsage);
            var yellow = GetCoverageData(toners.TotalYellowAvg, toners.TotalYellowUsage);

            return GetCoverageColor(blackColor, blackMonochrome, blackTotal, cyan, magenta, yellow);
        }

        /// <summary>
        /// A single reported channel is enough to produce an object. In that case the other five
        /// properties stay null inside it.
        /// </summary>
        private CoverageColor GetCoverageColor(CoverageData blackColor, CoverageData blackMonochrome, CoverageData blackTotal,
            CoverageData cyan, CoverageData magenta, CoverageData yellow)
        {
            // if a coverage color is not reported by the device always return null
            if (blackColor == null && blackMonochrome == null && blackTotal == null &&
                cyan == null && magenta == null && yellow == null)
            {
                return null;
            }

            return new CoverageColor()
            {
                BlackColor = blackColor,
                BlackMonochrome = blackMonochrome,
                BlackTotal = blackTotal,
                Cyan = cyan,
                Magenta = magenta,
                Yellow = yellow
            };
        }

        /// <summary>
        /// Returns null only when both values are missing. If only one is present, for example
        /// average 120 and usage null, the object still carries both, each passed through
        /// LongToUInt32.
        /// </summary>
        private CoverageData GetCoverageData(long? average, long? usage)
        {
            if (!average.HasValue && !usage.HasValue)
            {
                return null;
            }

            return new CoverageData()
            {
                Avergae = LongToUInt32(average),
                UsagePage = LongToUInt32(usage)

            };
        }
    }
}

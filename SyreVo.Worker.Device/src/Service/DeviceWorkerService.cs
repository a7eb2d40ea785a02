/*
 * Runs device-level worker operations: pushing communication settings, turning toner readings into
 * alerts, storing proxy settings, and refreshing a device's status and registration type.
 * Communication settings for unregistered devices are only saved to the database. Registered
 * devices are sent a configuration update through the Dordalix client, and their settings are
 * saved only where the per-device result reports success and "updated". Toner events build virtual
 * alerts, merge them with the stored current alerts and schedule an immediate post task when
 * anything changed. A refresh asks the device controller for status and identity, then derives a
 * registration type from a chain of property reads. The logger, alert data access and task client
 * are resolved lazily from the IoC container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using KDM.Service.Device.Filters.ExtenstionService;
using KDM.Worker.Device.Helpers;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel;
using OBROVIK.Utility.DomainModel.Alerts;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using OBROVIK.Utility.DomainModel.Device.Alerts.Enum;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.Helpers;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.Communication.Proxy;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using OBROVIK.Worker.Base.Models;
using SyreVo.Worker.Device.Service.Abstract;
using ConnectionType = OBROVIK.Utility.DomainModel.Device.Enums.ConnectionType;
using DeviceConnectionParams = OBROVIK.Utility.DomainModel.Device.DeviceConnectionParams;

namespace SyreVo.Worker.Device.Service
{
   using System.Threading;

   /// <summary>
   /// The two device data-access interfaces share a name and are told apart by namespace.
   /// _dataAccess supplies device records, toners, statuses and connection parameters.
   /// _gwDataAccess supplies notification settings and stores proxy, single-point and registration
   /// info.
   /// </summary>
   public class DeviceWorkerService : WorkerServiceExtension, IDeviceWorkerService
    {
        #region Variables

        /// <summary>
        /// Compared case-insensitively by IsJalrovikBrandName; brand decides both probing in
        /// refresh and the Encrypted fallback.
        /// </summary>
        private const string JALROVIK_BRANDNAME = "JALROVIK";
        private readonly OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess _dataAccess;
        private readonly SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess _gwDataAccess;
        private readonly IGatewayService _service;
        private readonly IDordalixClientAdapter _dordalixClientAdapter;
        private readonly IDeviceRegistrationDataAccess _registrationDataAccess;
        /// <summary>
        /// Lazy, so the container is asked for the logger only on the first log call, not at
        /// construction.
        /// </summary>
        private readonly Lazy<ILogger<DeviceWorkerService>> _lazyLog = IoC.Instance().GetLazy<ILogger<DeviceWorkerService>>();

        private ILogger<DeviceWorkerService> _logger => _lazyLog.Value;

        /// <summary>
        /// Resolved on first use by CreateAndMergeAlerts.
        /// </summary>
        private Lazy<IDeviceAlertDataAccess> _alertDataAccess = new Lazy<IDeviceAlertDataAccess>(() => IoC.Instance().Get<IDeviceAlertDataAccess>());

        private readonly Lazy<ITaskManagerClient> _lazyTaskService = IoC.Instance().GetLazy<ITaskManagerClient>();

        private ITaskManagerClient _taskService => _lazyTaskService.Value;

        #endregion

        #region Constructor

        public DeviceWorkerService(IGatewayService service, OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess dataAccess, IDeviceRegistrationDataAccess registrationDataAccess, IDordalixClientAdapter adapter, SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess gwDataAccess)
        {
            _service = service;
            _dataAccess = dataAccess;
            _registrationDataAccess = registrationDataAccess;
            _dordalixClientAdapter = adapter;
            _gwDataAccess = gwDataAccess;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read from AppSettings on every access rather than cached. When true,
        /// PostAndSaveCommunicationSettingsAsync strips communication and network data from the
        /// outgoing request.
        /// </summary>
        public bool IsSecureMode => IoC.Instance().Get<IOptions<AppSettings>>().Value.IsSecureMode;

        #endregion

        /// <summary>
        /// Splits the target devices by stored registration status, then saves settings for
        /// unregistered devices and posts them for registered ones. Both result lists are folded
        /// into one OperationExecutionResult by GetResult. Device ids with no returned status entry
        /// fall into neither list and get no sub-result. Any exception yields CompletedWithError
        /// with OperationNotCompleted and no per-device results.
        /// </summary>
        public async Task<OperationExecutionResult> UpdateCommunicationSettingsAsync(UpdateCommunnicationSettingsModel updateModel, Func<int, Task> updateOperationProgress)
        {
            var settings = updateModel.Settings;
            // Blank passwords are filled from stored parameters only when exactly one device is
            // targeted. With several devices there is no single stored password to reuse, so the
            // settings pass through as given.
            if (updateModel.DeviceIds.Count() == 1)
            {
                var deviceId = updateModel.DeviceIds.First();
                this.AssignPreviousPasswords(deviceId, settings);
            }

            try
            {
                var allDeviceRegistrationStatuses = _registrationDataAccess.GetRegistrationStatuses(updateModel.DeviceIds);
                var results = new List<SubOperationDetailedJSONResult>();
                var nonRegisteredDeviceIds = allDeviceRegistrationStatuses.Where(x => !x.IsRegistered).Select(x => x.DeviceId).ToList();
                results.AddRange(this.SaveCommunicationSettings(nonRegisteredDeviceIds, settings));
                var registeredDeviceIds = allDeviceRegistrationStatuses.Where(x => x.IsRegistered).Select(x => x.DeviceId).ToList();
                // Posting happens after the local save for unregistered devices, so a failure here
                // still leaves those saves in place, even though the catch reports no results.
                results.AddRange(await this.PostAndSaveCommunicationSettingsAsync(registeredDeviceIds, settings));
                return GetResult(results);
            }
            catch (Exception e)
            {
                _logger.LogError(e.Message);
                _logger.LogError(e.StackTrace);
                return new OperationExecutionResult
                {
                    Status = OperationExecutionStatus.CompletedWithError,
                    StatusInfo = OperationStatusInfo.OperationNotCompleted,
                };
            }
        }

        /// <summary>
        /// Completes successfully on every path that does not throw. Missing toner data or an
        /// offline device ends the call without touching stored alerts.
        /// </summary>
        public async Task<OperationExecutionResult> HandleTonerLevelChangedEventAsync(string deviceId, Func<int, Task> updateOperationProgress)
        {
            var deviceSettings = _gwDataAccess.GetNotificationSettings(deviceId);
            _logger.LogDebug("HandleTonerLevelChangedEvent(" + LogProtector.Hash(deviceId) + "): Settings {settings}", deviceSettings);
            var toner = _dataAccess.GetLatestTonersGateway(deviceId);
            if (toner == null)
            {
                _logger.LogDebug("HandleTonerLevelChangedEvent(" + LogProtector.Hash(deviceId) + "): No toner data");
                return new OperationExecutionResult
                {
                    Status = OperationExecutionStatus.CompletedSuccessfully,
                    StatusInfo = OperationStatusInfo.Ok,
                };
            }

            var currentDeviceStatus = GetDeviceStatus(deviceId);
            var detectedAlertCodes = new List<DecodedAlert>();
            if (currentDeviceStatus != DeviceStatus.Offline)
            {
                // Only non-Jalrovik devices get competitor virtual alerts from a controller built
                // from their adaptor parameters.
                if (!_dataAccess.IsJalrovikDevice(deviceId))
                {
                    var controller = DeviceController.GetController(_dataAccess.GetDeviceAdaptorParams(deviceId));
                    detectedAlertCodes.AddRange(controller.GetCompetitorVirtualDecodedAlerts(toner));
                }

                // A cartridge counts as unknown when its explicit flag is true, or when the flag
                // is null and the level is -1 or -2. For example, Black -2 with a null flag raises
                // the alert, while Black -2 with the flag false does not. Black is always checked,
                // but cyan, magenta and yellow are checked only for color devices with a level
                // present.
                if ((toner.IsTonerUnknownBlack == null && (toner.Black == -1 || toner.Black == -2)) || toner.IsTonerUnknownBlack == true)
                {
                    detectedAlertCodes.Add(TMMSAlertDefinition.GatewayConstants.UnknownBlackTonerCartridgeInstalledAlert);
                }

                if (toner.IsColor != null && toner.IsColor.Value)
                {
                    if (toner.Cyan.HasValue && ((toner.IsTonerUnknownCyan == null && (toner.Cyan == -1 || toner.Cyan == -2)) || toner.IsTonerUnknownCyan == true))
                    {
                        detectedAlertCodes.Add(TMMSAlertDefinition.GatewayConstants.UnknownCyanTonerCartridgeInstalledAlert);
                    }

                    if (toner.Magenta.HasValue && ((toner.IsTonerUnknownMagenta == null && (toner.Magenta == -1 || toner.Magenta == -2)) || toner.IsTonerUnknownMagenta == true))
                    {
                        detectedAlertCodes.Add(TMMSAlertDefinition.GatewayConstants.UnknownMagentaTonerCartridgeInstalledAlert);
                    }

                    if (toner.Yellow.HasValue && ((toner.IsTonerUnknownYellow == null && (toner.Yellow == -1 || toner.Yellow == -2)) || toner.IsTonerUnknownYellow == true))
                    {
                        detectedAlertCodes.Add(TMMSAlertDefinition.GatewayConstants.UnknownYellowTonerCartridgeInstalledAlert);
                    }
                }

                // At most one critical alert is added, however many colors are critical. Missing
                // notification settings pass null thresholds, which never count as critical.
                if (isLevelCritical(toner.Black, deviceSettings?.BlackLevelCritical)
                    || isLevelCritical(toner.Cyan, deviceSettings?.CyanLevelCritical)
                    || isLevelCritical(toner.Magenta, deviceSettings?.MagentaLevelCritical)
                    || isLevelCritical(toner.Yellow, deviceSettings?.YellowLevelCritical))
                {
                    detectedAlertCodes.Add(TMMSAlertDefinition.GatewayConstants.TonerLevelReachedCriticalValueAlert);
                }

                // Runs even when nothing was detected, so the merge also sees the empty case.
                CreateAndMergeAlerts(deviceId, detectedAlertCodes);
            }

            return new OperationExecutionResult
            {
                Status = OperationExecutionStatus.CompletedSuccessfully,
                StatusInfo = OperationStatusInfo.Ok,
            };
        }

        /// <summary>
        /// Stores the proxy settings, then records whether they point at this gateway itself
        /// (single point) and the proxy's error flag. A null proxy stores false for both.
        /// </summary>
        public void UpdateProxySettings(string deviceid, ProxySettings proxySettings)
        {
            _gwDataAccess.InsertOrUpdateDeviceProxySettings(deviceid, proxySettings);
            var spt = this.IsSinglePointConnected(proxySettings);
            bool hasError = proxySettings?.HasError ?? false;
            _gwDataAccess.UpdateSinglePointUsage(deviceid, spt, hasError);
        }

        private bool IsSinglePointConnected(ProxySettings proxy)
        {
            if (proxy == null)
            {
                return false;
            }

            // Falls back to 8081 when the settings object is null. The proxy counts as single
            // point only when its port equals this value and its host shares an address with the
            // local machine name.
            var serverPort = IoC.Instance().Get<IOptions<AppSettings>>().Value?.DORDALIXConnectionPort ?? 8081;
            if (proxy?.Port == serverPort)
            {
                return this.CompareHosts(proxy?.HostName, Dns.GetHostName());
            }

            return false;
        }

        private bool CompareHosts(string host1, string host2)
        {
            try
            {
                if (string.IsNullOrEmpty(host1) || string.IsNullOrEmpty(host2))
                {
                    return false;
                }

                var proxyHostIps = this.EnsureIPAddress(host1);
                var gwHostIps = this.EnsureIPAddress(host2);

                return proxyHostIps.Any(ip => gwHostIps.Any(ip.Equals));
            }
            catch (Exception ex)
            {
                _logger.SecureLogError(ex, $"Fail to compare hosts {host1:secure}, {host2:secure}");
                return false;
            }
        }

        /// <summary>
        /// A literal IP is used as is without DNS. Otherwise the name is resolved by blocking on
        /// the async DNS lookup, which can return several addresses.
        /// </summary>
        private IEnumerable<IPAddress> EnsureIPAddress(string address)
        {
            IPAddress ip = null;
            if (!IPAddress.TryParse(address, out ip))
            {
                return Dns.GetHostAddressesAsync(address).Result;
            }

            return new List<IPAddress>() { ip };
        }

        private bool isLevelCritical(int? currentTonerLevel, int? criticalTonerLevel)
        {
            // Negative levels, such as the -1 and -2 markers above, are never critical, and the
            // bound is inclusive. For example, level 5 with threshold 10 gives true, level 10 with
            // threshold 10 gives true, and level -1 gives false.
            return currentTonerLevel != null && criticalTonerLevel != null && currentTonerLevel >= 0 && currentTonerLevel <= criticalTonerLevel;
        }

        /// <summary>
        /// Merges the detected virtual alerts into the stored current ones and persists the merge
        /// result. When current alerts cannot be read (null), nothing is merged or posted.
        /// </summary>
        private void CreateAndMergeAlerts(string deviceId, List<DecodedAlert> detectedAlertCodes)
        {
            _logger.LogDebug("CreateAndMergeAlerts(" + LogProtector.Hash(deviceId) + "): Detected alert codes:  " + string.Join(",", detectedAlertCodes));
            var currentAlerts = _alertDataAccess.Value.GetFullCurrentDeviceAlerts(deviceId);
            if (currentAlerts == null)
            {
                return;
            }

            var alertMergeResult = detectedAlertCodes.GetMergedVirtualAlerts(currentAlerts);
            _alertDataAccess.Value.MergeAlerts(deviceId, alertMergeResult);
            // A post task is scheduled only when some alert moved from current to completed or a
            // new current alert appeared.
            if (alertMergeResult.FromCurrentToCompletedAlerts.Count() > 0 || alertMergeResult.NewCurrentAlerts.Count() > 0)
            {
                _logger.LogDebug("CreateAndMergeAlerts(" + LogProtector.Hash(deviceId) + "): Alerts has changed. Creating immediate post alerts task");
                var origin = new PostRequestOrigin
                {
                    IsNotification = true,
                };
                // A non-persistent task that runs immediately with a single post operation against
                // this one device, with the notification origin passed as its serialized
                // parameters.
                var postTask = new ScheduleTaskRequest
                {
                    TaskName = "Post alerts",
                    Persistent = false,
                    Schedule = TaskTrigger.Immediately,
                    TaskType = TaskType.SingleDevicePostByNotification,
                    Operations = new List<Operation>
                                {
                                    new Operation
                                    {
                                        Type = OperationType.PostSingleDevice,
                                        Parameters = JsonHelpers.Serialize(origin),
                                    },
                                },
                    Targets = new List<OperationTarget>
                                {
                                    new OperationTarget
                                    {
                                        TargetType = TargetType.Device,
                                        Target = deviceId,
                                    },
                                },
                };

                // Blocks on the async scheduler call and logs only the returned id.
                var createdTask = _taskService.ScheduleTask(postTask).Result;
                _logger.LogDebug($"CreateAndMergeAlerts({LogProtector.Hash(deviceId)}): Post task has been created with id = {createdTask}");
            }
        }

        private DeviceStatus GetDeviceStatus(string deviceId)
        {
            // Asks for the status of a one-element list and takes the first entry's value.
            return _dataAccess.GetDeviceStatuses(new List<string>() { deviceId }).FirstOrDefault().Value;
        }

        /// <summary>
        /// Writes the settings to the database for the given devices and reports each one as Ok. An
        /// empty list returns no results without a database call.
        /// </summary>
        private IEnumerable<SubOperationDetailedJSONResult> SaveCommunicationSettings(IReadOnlyCollection<string> deviceIds, CommunicationSettings settings)
        {
            if (!deviceIds.Any())
            {
                return new List<SubOperationDetailedJSONResult>();
            }

            var newSettings = settings.ToObrovikModel();
            // Incoming passwords arrive encrypted and are stored decrypted. An empty or null login
            // password is kept as it is, while the SNMPv3 password is always passed to Decrypt.
            newSettings.LoginPassword = string.IsNullOrEmpty(newSettings.LoginPassword) ? newSettings.LoginPassword : EncryptWithRijndaelAlgorithm.Instance.Decrypt(newSettings.LoginPassword);
            newSettings.SnmpV3Password = EncryptWithRijndaelAlgorithm.Instance.Decrypt(newSettings.SnmpV3Password);
            _dataAccess.UpdateDeviceConnectionParameters(deviceIds, newSettings);
            return this.GetResults(deviceIds, OperationStatusInfo.Ok);
        }

        /// <summary>
        /// A null response fails every device with OperationNotCompleted and saves nothing.
        /// Otherwise each device result decides separately: successes are saved and reported Ok
        /// through SaveCommunicationSettings, and the rest are reported failed. Devices absent from
        /// the response's DeviceResult list get no result and are not saved.
        /// </summary>
        private async Task<IEnumerable<SubOperationDetailedJSONResult>> PostAndSaveCommunicationSettingsAsync(IReadOnlyCollection<string> deviceIds, CommunicationSettings settings)
        {
            if (deviceIds.Count == 0)
            {
                return new List<SubOperationDetailedJSONResult>();
            }

            var request = this.GetDeviceConfigurationUpdateRequest(deviceIds, settings);
            if (this.IsSecureMode)
            {
                // In secure mode every entry loses its communication setting, network information,
                // host name and location. CommunicationSetting is also removed from the update
                // item list, so no communication settings leave the gateway.
                request.UpdateList.DeviceListEntry.ForEach(d =>
                                {
                                    d.DeviceConfiguration.CommunicationSetting = null;
                                    d.DeviceProperties.NetworkInformation = null;
                                    d.DeviceProperties.UniqueInformation.HostName = string.Empty;
                                    d.DeviceProperties.UniqueInformation.Location = string.Empty;
                                });
                request.UpdateList.UpdateList.Update.Remove(UpdateItemType.CommunicationSetting);
            }

            var requestSettings = _service.GetClientRequestSettings();
            GWProxy proxy = _service.GetProxy();
            var response = await _dordalixClientAdapter.GetClient().PostDeviceConfigUpdate(request, requestSettings.AccessTokenRequest, proxy);
            if (response == null)
            {
                _logger.LogError("Communication settings were not updated: deviceIds: <" + string.Join(",", deviceIds.Select(x => LogProtector.Hash(x))) + @">, 
                                            response is null");
                return this.GetResults(deviceIds, OperationStatusInfo.OperationNotCompleted);
            }
            else
            {
                var successfulyUpdatedDeviceIds = new List<string>();

                var results = new List<SubOperationDetailedJSONResult>();
                foreach (var update in response.DeviceResult)
                {
                    // Both conditions are required; ResultCodeType.Success is an alias of success,
                    // and the status text is compared ignoring case.
                    if ((update.Result.Code == ResultCodeType.Success) && string.Equals(update.Result.Status, "updated", StringComparison.OrdinalIgnoreCase))
                    {
                        successfulyUpdatedDeviceIds.Add(update.DeviceId);
                    }
                    else
                    {
                        _logger.LogError($@"Communication settings were not updated: deviceId = <{LogProtector.Hash(update.DeviceId)}>, 
                                            code = <{update.Result.Code}>, result = {update.Result.Status}");
                        results.Add(this.GetResult(update.DeviceId, OperationStatusInfo.OperationNotCompleted));
                    }
                }

                results.AddRange(this.SaveCommunicationSettings(successfulyUpdatedDeviceIds, settings));
                return results;
            }
        }

        /// <summary>
        /// One CommunicationSetting object, with passwords decrypted once, is shared by every
        /// device entry, and CommunicationSetting is the only update item listed.
        /// </summary>
        private DeviceConfigUpdateRequest GetDeviceConfigurationUpdateRequest(IEnumerable<string> deviceIds, CommunicationSettings settings)
        {
            var deviceConfiguration = settings.ToTmmsModel();
            this.DecryptPasswords(deviceConfiguration);
            return new DeviceConfigUpdateRequest
            {
                UpdateList = new DeviceConfigUpdate
                {
                    UpdateList = new UpdateListEntry
                    {
                        Update = new List<UpdateItemType>
                        {
                            UpdateItemType.CommunicationSetting,
                        },
                    },
                    DeviceListEntry = deviceIds.Select(x => new DeviceListEntry
                    {
                        DeviceId = x,

                        // Currently we are updating only communication settings.
                        DeviceConfiguration = new DeviceConfiguration
                        {
                            CommunicationSetting = deviceConfiguration,
                        },
                    }).ToList(),
                },
            };
        }

        #region Settings

        /// <summary>
        /// Stored parameters are loaded at most once and only when a password is missing. The
        /// stored plain password is encrypted here so the later Decrypt calls yield it unchanged.
        /// The SNMPv3 password is filled only when the SNMP type is SNMPv3.
        /// </summary>
        private void AssignPreviousPasswords(string deviceId, CommunicationSettings settings)
        {
            // the app requires the password to be always sent
            // we need to assign the old ones if they are not set
            DeviceConnectionParams original = null;
            if (settings.Password == null)
            {
                original = _dataAccess.GetDeviceConnectionParams(deviceId);
                settings.Password = EncryptWithRijndaelAlgorithm.Instance.Encrypt(original.LoginPassword);
            }

            if ((settings.SnmpV3Password == null) && (settings.SnmpType == SnmpType.SNMPv3))
            {
                if (original == null)
                {
                    original = _dataAccess.GetDeviceConnectionParams(deviceId);
                }

                settings.SnmpV3Password = EncryptWithRijndaelAlgorithm.Instance.Encrypt(original.SnmpV3Password);
            }
        }

        private void DecryptPasswords(SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.CommunicationSetting settings)
        {
            var encryption = EncryptWithRijndaelAlgorithm.Instance;
            // Decrypts in place on the TMMS model that goes into the request.
            settings.WSPassword = encryption.Decrypt(settings.WSPassword);
            settings.SNMPPassword = encryption.Decrypt(settings.SNMPPassword);
        }
        #endregion

        #region Results

        private OperationExecutionResult GetResult(IReadOnlyCollection<SubOperationDetailedJSONResult> subOperations)
        {
            var bulkError = subOperations.Any(x => x.Result == OperationStatus.Failed);
            // Overall status is an error when any sub-operation failed, and StatusInfo is the
            // reason of the first failed one. For example, [Ok, OperationNotCompleted] gives
            // CompletedWithError with OperationNotCompleted. An empty list gives
            // CompletedSuccessfully with Ok.
            var results = new OperationExecutionResult
            {
                OperationOutputResult = new OperationDetailedJSONResult
                {
                    SubOperation = subOperations,
                },
                Status = bulkError ? OperationExecutionStatus.CompletedWithError : OperationExecutionStatus.CompletedSuccessfully,
                StatusInfo = subOperations.FirstOrDefault(x => x.Result == OperationStatus.Failed)?.Reason ?? OperationStatusInfo.Ok,
            };
            return results;
        }

        private IEnumerable<SubOperationDetailedJSONResult> GetResults(IEnumerable<string> deviceIds, OperationStatusInfo status)
        {
            // Deferred Select: the per-device results are built when the caller enumerates them.
            return deviceIds.Select(deviceId => this.GetResult(deviceId, status));
        }

        /// <summary>
        /// Only Ok maps to Successfull; any other status maps to Failed with that status as the
        /// reason. The device id is used as the name.
        /// </summary>
        private SubOperationDetailedJSONResult GetResult(string deviceId, OperationStatusInfo status)
        {
            var update = new SubOperationDetailedJSONResult
            {
                Type = SubOperationType.RetriveAndWriteDeviceListData,
                Name = deviceId,
                Reason = status,
                Result = status == OperationStatusInfo.Ok ? OperationStatus.Successfull : OperationStatus.Failed,
            };
            return update;
        }
        #endregion
        #region RefreshDeviceListData
        /// <summary>
        /// Missing adaptor parameters end the call with an error that ignores retry settings and
        /// lets the target chain continue. Otherwise the device status is read, and an online
        /// device whose identity does not match the stored one is treated as offline with
        /// AgentDeviceMismatch. Offline devices only get their registration type corrected from
        /// stored data and return DeviceUnreachable. Online devices either have their registration
        /// probed or corrected from stored data.
        /// </summary>
        public async Task<OperationExecutionResult> RefreshDeviceListDataAsync(string deviceId, Func<int, Task> updateOperationProgress)
        {
            DeviceAdaptorParams adaptorParams = await this.GetAddaptorsParamsAsync(deviceId);
            if (adaptorParams == null)
            {
                return new OperationExecutionResult
                {
                    Status = OperationExecutionStatus.CompletedWithError,
                    IgnoreRetrySettings = true,
                    ContinueTargetExecutionChain = true,
                    StatusInfo = OperationStatusInfo.DeviceParamsNotFound,
                    OperationOutputResult = new OperationDetailedJSONResult
                    {
                        SubOperation =
                        new[]
                        {
                        new SubOperationDetailedJSONResult
                        {
                            Type = SubOperationType.RetriveAndWriteDeviceListData,
                            Result = OperationStatus.Failed,
                        },
                        },
                    },
                };
            }

            IDeviceController controller = DeviceController.GetController(adaptorParams);
            DeviceStatus newStatus = await controller.GetDeviceStatusAsync();
            OfflineReason offlineReason = OfflineReason.OfflineReasonNotAvailable;
            if (newStatus == DeviceStatus.Offline)
            {
                offlineReason = OfflineReason.Unreachable;
            }
            else
            {
                bool isDeviceCorrect = await DeviceIdentifier.IsSameDeviceAsync(adaptorParams, controller);
                if (!isDeviceCorrect)
                {
                    newStatus = DeviceStatus.Offline;
                    offlineReason = OfflineReason.AgentDeviceMismatch;
                }
            }

            this.UpdateDeviceStatus(deviceId, newStatus, out var gwNewStatus, out var gwOldStatus, offlineReason);

            var registrationStatus = _registrationDataAccess.GetDeviceRegistrationStatus(deviceId);
            var registrationInfo = _registrationDataAccess.GetDeviceRegistrationInfo(deviceId);
            if (newStatus == DeviceStatus.Offline)
            {
                if (registrationStatus != null && registrationInfo != null)
                {
                    this.EnsureThatDeviceHaveCorrectRegistrationType(deviceId, registrationStatus, registrationInfo);
                }

                return new OperationExecutionResult
                {
                    Status = OperationExecutionStatus.CompletedWithError,
                    StatusInfo = OperationStatusInfo.DeviceUnreachable,
                    OperationOutputResult = new OperationDetailedJSONResult
                    {
                        SubOperation =
                        new[]
                        {
                            new SubOperationDetailedJSONResult
                            {
                                Type = SubOperationType.RetriveAndWriteDeviceListData,
                                Result = OperationStatus.Failed,
                            },
                        },
                    },
                };
            }

            // Only Jalrovik devices that are not served by a local device agent are probed.
            if (!adaptorParams.IsLocalDeviceAgent && this.IsJalrovikBrandName(adaptorParams.BrandName))
            {
                bool isTdrsAgentSupported = await this.IsTdrsAgentSupportedAsync(controller);
                DeviceAgentVersionSupport deviceAgentVersion = await this.GetDeviceDAVersionAsync(adaptorParams.BaseModelName, isTdrsAgentSupported, controller);
                bool isRegistered = await this.IsDeviceRegisteredAsync(controller, deviceAgentVersion);
                ConnectionModeEnum? deviceAgentConnectionMode = null;
                // The connection type is taken from the system description first (IPP or EMAIL),
                // then from stored registration info, and finally the enum default.
                var connectionType = await this.GetSpecialConnectionTypeAsync(controller, adaptorParams) ?? registrationInfo?.ConnectionType ?? default(ConnectionType);
                // Connection mode is read only for registered devices whose agent answers over
                // SNMP; otherwise it stays null.
                if (isRegistered && deviceAgentVersion == DeviceAgentVersionSupport.SNMPSupported)
                {
                    deviceAgentConnectionMode = await this.GetDeviceAgentConnectionModeAsync(controller);
                }

                var currentRegType = registrationStatus?.RegistrationType;
                var upcomingRegType = this.GetRegistrationType(isRegistered, adaptorParams.BrandName, deviceAgentVersion, deviceAgentConnectionMode, connectionType);
                var needUpdate = this.NeedUpdateRegType(currentRegType, upcomingRegType);
                // The new type is written even when needUpdate is false, and needUpdate itself is
                // passed on with the registration and SNMP flags.
                this._gwDataAccess.UpdateDeviceInfo(deviceId, upcomingRegType, connectionType, isRegistered, deviceAgentVersion == DeviceAgentVersionSupport.SNMPSupported, needUpdate);
            }
            else
            {
                if (registrationStatus != null && registrationInfo != null)
                {
                    this.EnsureThatDeviceHaveCorrectRegistrationType(deviceId, registrationStatus, registrationInfo);
                }
            }

            return new OperationExecutionResult
            {
                Status = OperationExecutionStatus.CompletedSuccessfully,
                StatusInfo = OperationStatusInfo.Ok,
                OperationOutputResult = new OperationDetailedJSONResult
                {
                    SubOperation =
                        new[]
                        {
                            new SubOperationDetailedJSONResult
                            {
                                Type = SubOperationType.RetriveAndWriteDeviceListData,
                                Result = OperationStatus.Successfull,
                            },
                        },
                    AdditionalParams = new Dictionary<string, string>(),
                },
                ContinueTargetExecutionChain = true,
            };
        }

        /// <summary>
        /// Unregistered devices are set to Unregistered unless already so. Registered IPP devices
        /// are set to Encrypted unless already so. A registered IPP device that is already
        /// Encrypted falls through to the brand check. Any registered non-Jalrovik device is
        /// written as Encrypted on every call, while a registered Jalrovik non-IPP device is left
        /// unchanged.
        /// </summary>
        private void EnsureThatDeviceHaveCorrectRegistrationType(string deviceId, DeviceRegistrationStatus deviceRegistrationStatus, DeviceRegistrationInfo deviceRegistrationInfo)
        {
            var currentRegistrationType = deviceRegistrationStatus.RegistrationType;
            var connectionType = deviceRegistrationInfo.ConnectionType;
            if (!deviceRegistrationStatus.IsRegistered)
            {
                if (currentRegistrationType != RegistrationType.Unregistered)
                {
                    this._gwDataAccess.UpdateDeviceInfo(deviceId, RegistrationType.Unregistered, connectionType);
                    return;
                }

                return;
            }

            if (connectionType == ConnectionType.IPP)
            {
                if (currentRegistrationType != RegistrationType.Encrypted)
                {
                    this._gwDataAccess.UpdateDeviceInfo(deviceId, RegistrationType.Encrypted, connectionType);
                    return;
                }
            }

            if (!this.IsJalrovikBrandName(deviceRegistrationInfo.BrandName))
            {
                this._gwDataAccess.UpdateDeviceInfo(deviceId, RegistrationType.Encrypted, connectionType);
            }
        }

        private bool IsJalrovikBrandName(string brandName)
        {
            return string.Equals(brandName, JALROVIK_BRANDNAME, StringComparison.OrdinalIgnoreCase);
        }

        private async Task<bool> IsTdrsAgentSupportedAsync(IDeviceController controller)
        {
            try
            {
                // Only an integer value of 1 counts as supported. Any other value, a result of
                // another type, or an exception gives false.
                return (await controller.GetPropertyAsync(DeviceControllerProperties.DEV_DEVICE_AGENT_SUPPORTED, new Hashtable()) as RequestResult)?.IntegerValue == 1;
            }
            catch (Exception ex)
            {
                _logger.SecureLogError(ex, $"IsTdrsAgentSupported(): Exception occurred during reading TDRS Agent supported.");
                return false;
            }
        }

        /// <summary>
        /// With TDRS support, any readable connection-mode result means SNMPSupported, while a null
        /// result, an error result or an exception means ExternalAgentSupported. Without TDRS
        /// support, the model list decides between MPADeviceAgentMaybeSupported and
        /// MPADeviceAgentDefinitelyNotSupported.
        /// </summary>
        private async Task<DeviceAgentVersionSupport> GetDeviceDAVersionAsync(string modelName, bool isTdrsAgentSupported, IDeviceController controller)
        {
            // Second phase of 4.1.0 flow (Determine Local Level of Registration)
            if (isTdrsAgentSupported)
            {
                try
                {
                    var result = await controller.GetPropertyAsync(DeviceControllerProperties.DEV_TDRSENABLEDCONNECTIONMODE, new Hashtable()) as RequestResult;
                    if (result == null || result.isError())
                    {
                        _logger.SecureLogError($"GetDeviceDAVersion: {controller.IpAddress:secure}|{modelName}: An error occurred during reading tdrsConnectionMode: {result?.getError()}");
                        return DeviceAgentVersionSupport.ExternalAgentSupported;
                    }

                    return DeviceAgentVersionSupport.SNMPSupported;
                }
                catch (Exception ex)
                {
                    _logger.SecureLogError(ex, $"GetDeviceDAVersion: {controller.IpAddress:secure}|{modelName}: Exception occurred during reading SNMP TDRS ConnectionMODE");
                    return DeviceAgentVersionSupport.ExternalAgentSupported;
                }
            }
            else
            {
                // First phase of 4.1.0 flow (List of Models supporting Device Agent)
                return DAModelHandler.GetInstance().IsModelSupportsDA(modelName)
                          ? DeviceAgentVersionSupport.MPADeviceAgentMaybeSupported
                          : DeviceAgentVersionSupport.MPADeviceAgentDefinitelyNotSupported;
            }
        }

        private async Task<bool> IsDeviceRegisteredAsync(IDeviceController controller, DeviceAgentVersionSupport deviceAgentVersion)
        {
            // The MPA version values never reach the property read and count as unregistered.
            if (deviceAgentVersion == DeviceAgentVersionSupport.SNMPSupported || deviceAgentVersion == DeviceAgentVersionSupport.ExternalAgentSupported)
            {
                // Third phase of 4.1.0 flow - currently it can be awared about Device Agent and Mobilr Agent
                try
                {
                    var result = await controller.GetPropertyAsync(DeviceControllerProperties.WS_SOAP_EXTAGENTTYPE, new Hashtable());

                    if (result is RequestResult rResult)
                    {
                        // Exact, case-sensitive match. Any other value, a non-RequestResult, or an
                        // exception falls through to false.
                        if (rResult.StringValue == "DeviceAgent" || rResult.StringValue == "MobileAgent")
                        {
                            return true;
                        }

                        return false;
                    }
                }
                catch (Exception ex)
                {
                    _logger.SecureLogError(ex, $"IsDeviceRegistered(): Exception occurred during reading registration type.");
                }
            }

            return false;
        }

        private async Task<ConnectionModeEnum?> GetDeviceAgentConnectionModeAsync(IDeviceController controller)
        {
            ConnectionModeEnum? deviceAgentConnectionMode = null;
            try
            {
                var result = await controller.GetPropertyAsync(DeviceControllerProperties.DEV_TDRSENABLEDCONNECTIONMODE, new Hashtable());
                // "Manage" maps to NetworkManagement and "Monitor" to NetworkMonitoring. Any other
                // text, a failure or an exception leaves null.
                if (result is RequestResult reqResult && reqResult.IsSuccess() && reqResult.StringValue != null)
                {
                    if (reqResult.StringValue.Equals("Manage"))
                        deviceAgentConnectionMode = ConnectionModeEnum.NetworkManagement;
                    else if (reqResult.StringValue.Equals("Monitor"))
                        deviceAgentConnectionMode = ConnectionModeEnum.NetworkMonitoring;
                }
            }
            catch (Exception ex)
            {
                _logger.SecureLogError(ex, $"GetDeviceAgentConnectionMode(): Exception occurred during reading SNMP TDRS ConnectionMODE.");
            }

            return deviceAgentConnectionMode;
        }

        /// <summary>
        /// A missing current type always needs an update, and equal types never do. Differing types
        /// need one when the current type is Unknown, when either side is a device-agent type, or
        /// when either side is Encrypted. For example, current Unregistered against upcoming
        /// Encrypted gives true.
        /// </summary>
        private bool NeedUpdateRegType(RegistrationType? current, RegistrationType? upcoming)
        {
            if (current == null)
                return true;

            if (current != upcoming)
            {
                if (current == RegistrationType.Unknown)
                    return true;

                if (current.IsDeviceAgent() || upcoming.IsDeviceAgent())
                    return true;

                if (current == RegistrationType.Encrypted || upcoming == RegistrationType.Encrypted)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks run in order: registration, then connection type and brand, then agent version.
        /// For a registered Jalrovik device, SNMPSupported with NetworkManagement gives
        /// DeviceAgentPush, while NetworkMonitoring or a null mode gives EncryptedPoll.
        /// </summary>
        private RegistrationType GetRegistrationType(bool isRegistered, string brandName, DeviceAgentVersionSupport deviceAgentVersion, ConnectionModeEnum? deviceAgentConnectionMode, ConnectionType connectionType)
        {
            // if device is unregistered
            if (!isRegistered)
            {
                return RegistrationType.Unregistered;
            }

            // if device is registered but IP or it has non Jalrovik brandname
            if (connectionType == ConnectionType.IPP || connectionType == ConnectionType.EMAIL || !this.IsJalrovikBrandName(brandName))
            {
                return RegistrationType.Encrypted;
            }

            // device is registered, Jalrovik brandname and SNMP connection type
            switch (deviceAgentVersion)
            {
                // Both MPA outcomes give Unknown, because the model list alone cannot settle the
                // type.
                case DeviceAgentVersionSupport.MPADeviceAgentMaybeSupported:
                    return RegistrationType.Unknown;

                case DeviceAgentVersionSupport.MPADeviceAgentDefinitelyNotSupported:
                    return RegistrationType.Unknown;

                case DeviceAgentVersionSupport.ExternalAgentSupported:
                    return RegistrationType.DeviceAgentPush;

                case DeviceAgentVersionSupport.SNMPSupported:
                    // it means that Device Agent / Embedded Agent is supported
                    if (deviceAgentConnectionMode == ConnectionModeEnum.NetworkManagement)
                        return RegistrationType.DeviceAgentPush;
                    else
                        return RegistrationType.EncryptedPoll;
                default:
                    return RegistrationType.Unknown;
            }
        }

        /// <summary>
        /// Reads the system description with raised SNMP limits. A "Fiery" match gives IPP,
        /// otherwise an "IB" match gives EMAIL, and any other result gives null. Both substring
        /// checks are case-sensitive. Exceptions from the property read are not caught here and
        /// reach RefreshDeviceListDataAsync.
        /// </summary>
        private async Task<ConnectionType?> GetSpecialConnectionTypeAsync(IDeviceController controller, DeviceAdaptorParams connectionParams)
        {
            Hashtable systemTable = new Hashtable();
            // SnmpTimeout is in seconds and is converted to milliseconds, then both settings are
            // raised to a floor. For example, 5 s becomes 5000 ms and is raised to 15000, and 1
            // retry is raised to 3.
            var timeout = (int)TimeSpan.FromSeconds(connectionParams.SnmpTimeout).TotalMilliseconds;
            systemTable["snmp-retry"] = Math.Max(3, connectionParams.SnmpRetries);
            systemTable["snmp-timeout"] = Math.Max(15000, timeout);
            ConnectionType? connectionType = null;
            string systemDescription = (await controller.GetPropertyAsync(DeviceControllerProperties.DEV_SYSTEM_DESCRIPTION, systemTable) as RequestResult)?.StringValue;
            this._logger.SecureLogError($"GetDeviceConnectionType: {connectionParams.IpAddress:secure}: System Descryption: {systemDescription:secure}");
            if (!string.IsNullOrEmpty(systemDescription))
            {
                if (systemDescription.Contains("Fiery"))
                {
                    connectionType = ConnectionType.IPP;
                }
                else if (systemDescription.Contains("IB"))
                {
                    connectionType = ConnectionType.EMAIL;
                }

                this._logger.SecureLogDebug($"GetDeviceConnectionType: {connectionParams.IpAddress:secure}. Type: {connectionType}");
            }

            return connectionType;
        }
        #endregion
    }
}

/*
 * Declares the device service operations that the controllers call: communication settings,
 * gateway polling events, data-refresh tasks and a password CSV import.
 */
using Microsoft.AspNetCore.Http;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.DomainModel.ImportFiles.CSV;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVo.Service.Device.Services.Abstract
{
    public interface IDeviceService
    {
        Task<int?> UpdateCommunicationSettings(UpdateCommunnicationSettingsModel model, string createdBy);
        /// <summary>
        /// DeviceEventDependentController calls this with the deserialized GWPollingCompleted
        /// arguments.
        /// </summary>
        Task HandleGWPollingCompletedEvent(GWPollingCompletedEventModel eventModel);
        Task<int?> CreateRefreshDeviceDataTask(IEnumerable<string> deviceIds, string createdBy);
        Task<bool> IsSupportedDeviceSettingAsync(string deviceId);
        /// <summary>
        /// Returns the parsed file, keyed by DeviceAdminAuthCsvColumnType, without applying the
        /// passwords.
        /// </summary>
        Task<UploadFileResponse<DeviceAdminAuthCsvColumnType>> ParseDevicePasswordsCsv(IFormFile file);
        Task<DeviceAuthSettingsUpdated> SetPasswordsFromCsv(ImportRequest<int> request);
    }
}

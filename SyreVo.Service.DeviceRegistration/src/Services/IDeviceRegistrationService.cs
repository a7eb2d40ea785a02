/*
 * Contract the controller calls. It creates a registration task (a null id means none was
 * created), reads a task's status, and gets presets synchronously for a device id or null.
 */
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.DeviceRegistration.RequestModels;
using System.Threading.Tasks;

namespace SyreVo.Service.DeviceRegistration.Services
{
	public interface IDeviceRegistrationService
	{
		Task<int?> CreateTask(DeviceRegistrationRequest registrationRequest, string createdByUserLogin);
		Task<DeviceRegistrationTaskStatus> GetDeviceRegistrationTaskStatus(int taskId);
		DeviceRegistrationPresets GetDeviceRegistrationPresets(string deviceId=null);
	}

}

/*
 * Each public method first asks the registry for the TaskManager service's endpoint.
 * TaskRoutes.TaskRouteHelper then joins that endpoint with a route and an optional parameter, and
 * the request goes out through PostHelper. Nothing here keeps the endpoint between calls.
 */
using System.Threading.Tasks;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;

namespace OBROVIK.Utility.Communication.Clients
{
    public class TaskManagerClient : ITaskManagerClient
    {
        private readonly IRegistryClient _registryClient;

        public TaskManagerClient(IRegistryClient registryClient)
        {
            _registryClient = registryClient;
        }

        public async Task<int> ScheduleTask(ScheduleTaskRequest request)
        {
            // Posts the request as JSON and reads the body as an int; a non-success status throws
            // before the body is read.
            return await PostHelper.PostRequestWithResponse<ScheduleTaskRequest, int>(await Url("tasks", null), request);
        }

        public async Task<string> GenerateTaskName(string pattern)
        {
            return await PostHelper.PostRequestWithResponse<string, string>(await Url("tasks/name", null), pattern);
        }

        public async Task<TaskStatusResult> CheckTaskProgress(int taskId)
        {
            return await PostHelper.GetRequest<TaskStatusResult>(await Url("tasks/{taskId}/progress", taskId.ToString()));
        }

        public async Task<TaskDetailsResult> GetTaskDetailsWithResult(int taskId)
        {
            return await PostHelper.GetRequest<TaskDetailsResult>(await Url("tasks/{taskId}/details", taskId.ToString()));
        }

        /// <summary>
        /// Cancel sends an empty JSON body and discards the response after its status check, so a
        /// non-success code throws HttpRequestException.
        /// </summary>
        public async Task CancelTask(int taskId)
        {
            (await PostHelper.PostRequest(await Url("tasks/{taskId}/cancel", taskId.ToString()))).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Route templates such as "tasks/{taskId}/progress" come with the id as the parameter;
        /// routes without one pass null.
        /// </summary>
        private async Task<string> Url(string route, string parameter)
        {
            var service = await _registryClient.GetService(ServiceName.TaskManager);
            return TaskRoutes.TaskRouteHelper(service.ServiceEndpoint.ToString(), route, parameter);
        }
    }
}

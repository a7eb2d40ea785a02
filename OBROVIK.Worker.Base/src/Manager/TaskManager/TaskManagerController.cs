/*
 * Exposes TaskManagerService over HTTP under the route TaskManagerServiceDescriptor provides:
 * scheduling, naming, progress, details and cancellation of tasks. AllowAnonymous lets every
 * action run without an authenticated user. ScheduleTask rejects a null body with 400, and the two
 * queries answer 404 when the service finds no task.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
using OBROVIK.Utility.DomainModel.TaskManager;

namespace OBROVIK.Worker.Manager.TaskManager
{
    /// <summary>
    /// The task manager's routes, which ITaskManagerClient calls.
    /// </summary>
    [ApplicationRoute(typeof(TaskManagerServiceDescriptor))]
    [AllowAnonymous]
    public class TaskManagerController : Controller
    {
        private readonly TaskManagerService service;

        public TaskManagerController(TaskManagerService service)
        {
            this.service = service;
        }

        [HttpPost("tasks")]
        public IActionResult ScheduleTask([FromBody] ScheduleTaskRequest request)
        {
            // Returns the new task id as JSON while the task runs in the background.
            return request == null ? (IActionResult)BadRequest() : Json(service.ScheduleTask(request));
        }

        [HttpPost("tasks/name")]
        public IActionResult GenerateTaskName([FromBody] string pattern)
        {
            // The body is a JSON string; a null pattern becomes "{0}" in the service.
            return Json(service.GenerateTaskName(pattern));
        }

        [HttpGet("tasks/{taskId}/progress")]
        public IActionResult CheckTaskProgress(int taskId)
        {
            TaskStatusResult progress = service.CheckTaskProgress(taskId);
            return progress == null ? (IActionResult)NotFound() : Json(progress);
        }

        [HttpGet("tasks/{taskId}/details")]
        public IActionResult GetTaskDetailsWithResult(int taskId)
        {
            TaskDetailsResult details = service.GetTaskDetails(taskId);
            return details == null ? (IActionResult)NotFound() : Json(details);
        }

        [HttpPost("tasks/cancel")]
        public IActionResult CancelTasks([FromBody] TaskIdsRequest request)
        {
            // A missing body or TaskIds list cancels nothing and still answers 200.
            foreach (int taskId in request?.TaskIds ?? new int[0])
                service.CancelTask(taskId);
            return Ok();
        }

        [HttpPost("tasks/{taskId}/cancel")]
        public IActionResult CancelTask(int taskId)
        {
            // Answers 200 for any id, known or not; cancelling only marks the id.
            service.CancelTask(taskId);
            return Ok();
        }
    }
}

/*
 * Stores an immediate post task through TaskManagerDataAccess and marks its one operation
 * completed. It then checks both that the task details report the result and that
 * TmmsIntegrationDataAccess finds it as the device's last post.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.DataAccess.Data.Tasks;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.TmmsIntegration;
using SyreVo.Tests.MasterModules;
using Xunit;

namespace SyreVo.Tests.Tasks
{
    /// <summary>
    /// The task manager's store on gwdb: an immediate (not persistent) post task is kept where SyreVo.DataAccess.Data looks for the last post
    /// of a device, from which SyreVo.Service.Device decides what to post again after a poll.
    /// </summary>
    [Collection("Database")]
    public class TaskManagerDataAccessTests
    {
        [Fact]
        public void ResultOfAnImmediatePostTaskIsTheLastPostThatTheTmmsIntegrationFinds()
        {
            var services = new ServiceCollection();
            GwDb.Prepare(services);
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            var target = new OperationTarget { TargetType = TargetType.Device, Target = "task-store-test" };
            // Persistent false makes this an immediate task, with one PostAlertsV3 operation on
            // one device target.
            var request = new ScheduleTaskRequest { TaskName = "PostAlertsV3", Persistent = false, Operations = new List<Operation> { new Operation { Type = OperationType.PostAlertsV3 } }, Targets = new List<OperationTarget> { target } };

            var dataAccess = new TaskManagerDataAccess();
            // The returned id is the handle for recording the result and for reading the details
            // back.
            int taskId = dataAccess.AddTask(request, "{}");
            dataAccess.SetOperationResult(taskId, target, OperationType.PostAlertsV3, OperationStatus.Completed, OperationStatusInfo.Ok, null);

            // The two Single calls assert exactly one device and one operation in the details; the
            // out value is not needed.
            Assert.Equal(OperationStatus.Completed, dataAccess.GetTaskDetails(taskId, out _).DeviceOperations.Single().OperationDetails.Single().Status);
            var lastPost = new TmmsIntegrationDataAccess().GetPostTaskResult(new[] { "task-store-test" }).Single();
            // The task ran PostAlertsV3, yet the last-post lookup is expected to report it as
            // PostAlerts.
            Assert.Equal((OperationType.PostAlerts, OperationStatus.Completed), (lastPost.OperationType, lastPost.OperationStatus));
        }
    }
}

/*
 * Identifies the task manager service as ServiceName.TaskManager with URI name "task-manager";
 * TaskManagerController's ApplicationRoute names this type.
 */
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.ServiceRegistry;

namespace OBROVIK.Worker.Manager.TaskManager
{
    public class TaskManagerServiceDescriptor : ApplicationServiceDescriptor
    {
        public override ServiceName Name => ServiceName.TaskManager;

        public override string UriName => "task-manager";
    }
}

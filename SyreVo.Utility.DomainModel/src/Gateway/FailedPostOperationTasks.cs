/*
 * Records a task id together with its JSON definition text for a failed post-operation task.
 */
namespace SyreVo.Utility.DomainModel.Gateway
{
    public class FailedPostOperationTasks
    {
        public int taskId { get; set; }
        public string jsonDefinition { get; set; }
    }
}

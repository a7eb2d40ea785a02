using OBROVIK.Utility.DomainModel.Service;

namespace OBROVIK.Worker.Base.Models
{
    /// <summary>
    /// One operation of a task on one target, as the task manager hands it to the worker.
    /// </summary>
    public class OperationDetails
    {
        public OperationType OperationType { get; set; }

        public string Target { get; set; }

        public OperationTargetType TargetType { get; set; }

        /// <summary>JSON of the operation's parameters.</summary>
        public string Parameters { get; set; }
    }
}

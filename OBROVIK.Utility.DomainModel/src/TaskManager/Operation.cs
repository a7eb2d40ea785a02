/*
 * One operation of a task: its type plus its parameters serialized as JSON.
 */
using OBROVIK.Utility.DomainModel.Service;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    public class Operation
    {
        public OperationType Type { get; set; }

        /// <summary>JSON of the operation's parameters.</summary>
        public string Parameters { get; set; }
    }
}

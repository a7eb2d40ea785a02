/*
 * Request body for building a notification, carrying the operation's result and its parameters as
 * a string under camel-case contract names.
 */
using OBROVIK.Utility.DomainModel.TaskManager;
using System.Runtime.Serialization;

namespace OBROVIK.Utility.Notifications.Models
{
    [DataContract(Name = "buildMessageRequest")]
    public class BuildMessageRequest
    {
        public BuildMessageRequest(OperationResult operationResult, string operationParameters)
        {
            OperationResult = operationResult;
            OperationParameters = operationParameters;
        }

        /// <summary>
        /// Its Status selects the TASK_STATUS text when a message is built.
        /// </summary>
        [DataMember(Name = "operationResult")]
        public OperationResult OperationResult { get; set; }

        [DataMember(Name = "operationParameters")]
        public string OperationParameters { get; set; }
    }
}

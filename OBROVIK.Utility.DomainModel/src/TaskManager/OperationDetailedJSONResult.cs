using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    /// <summary>Detailed result of one operation on one target: its sub-operations and additional values.</summary>
    [DataContract(Name = "operationResult")]
    public class OperationDetailedJSONResult
    {
        [DataMember(Name = "subOperation")]
        public IEnumerable<SubOperationDetailedJSONResult> SubOperation { get; set; }

        [DataMember(Name = "additionalParams")]
        public Dictionary<string, string> AdditionalParams { get; set; }
    }
}

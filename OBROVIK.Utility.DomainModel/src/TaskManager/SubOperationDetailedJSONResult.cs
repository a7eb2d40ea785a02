/*
 * Serializes one sub-operation result, listed in OperationDetailedJSONResult.SubOperation, under
 * the data contract names shown: what kind of step it was, its status, the reason for that status,
 * and an optional name/value pair it produced.
 */
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    [DataContract(Name = "subOperationResult")]
    public class SubOperationDetailedJSONResult
    {
        [DataMember(Name = "type")]
        public SubOperationType Type { get; set; }

        [DataMember(Name = "result")]
        public OperationStatus Result { get; set; }

        [DataMember(Name = "reason")]
        public OperationStatusInfo Reason { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "value")]
        public string Value { get; set; }
    }
}

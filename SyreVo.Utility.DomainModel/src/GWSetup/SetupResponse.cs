/*
 * Wraps the outcome of a setup operation: a result code, optionally with a reason or a step model.
 */
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Utility.DomainModel.GWSetup
{
    
    public class SetupResponse
    {
        /// <summary>
        /// Each constructor sets the code and at most one extra value; the unset one keeps its
        /// default, so Reason is the enum's zero value whenever a model is passed.
        /// </summary>
        public SetupResponse(ResultCode code)
        {
            Code = code;
        }

        public SetupResponse(ResultCode code, Reasons reason)
        {
            Code = code;
            Reason = reason;
        }

        public SetupResponse(ResultCode code, StepModel model)
        {
            Code = code;
            Model = model;
        }

        [DataMember(Name="resultCode")]
        public ResultCode Code { get; set; }

        [DataMember(Name = "reason")]
        public Reasons Reason { get; set; }

        [DataMember(Name = "model")]
        public StepModel Model { get; set; }
    }
}

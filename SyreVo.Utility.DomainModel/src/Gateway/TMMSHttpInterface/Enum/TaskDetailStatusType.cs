namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum TaskDetailStatusType
    {
        /// <summary>
        /// NO_RESPONSE
        /// </summary>
        NO_RESPONSE,
        /// <summary>
        /// DEVICE_STATUS_ERROR
        /// </summary>
        DEVICE_STATUS_ERROR,
        /// <summary>
        /// WAITING_JOB_COMPLETION
        /// </summary>
        WAITING_JOB_COMPLETION,
        /// <summary>
        /// WAITING_ERROR_RECOVER
        /// </summary>
        WAITING_ERROR_RECOVER
    }
}

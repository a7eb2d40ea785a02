namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum TaskStatusType
    {
        /// <summary>
        /// HOLD
        /// </summary>
        HOLD,
        /// <summary>
        /// WAITING
        /// </summary>
        WAITING,
        /// <summary>
        /// PROCESSING
        /// </summary>
        PROCESSING,
        /// <summary>
        /// FAILED
        /// </summary>
        FAILED,
        /// <summary>
        /// COMPLETED
        /// </summary>
        COMPLETED,
        Open = WAITING,
        Completed = COMPLETED,
        Closed = FAILED
    }
}

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum TaskTriggerType
    {
        /// <summary>
        /// IMMEDIATELY
        /// </summary>
        IMMEDIATELY,
        /// <summary>
        /// SCHEDULED
        /// </summary>
        SCHEDULED
    }
}

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{

    public enum OnOffType
    {
        /// <summary>
        /// OFF
        /// </summary>
        OFF,
        /// <summary>
        /// ON
        /// </summary>
        ON,
        Off = OFF,
        On = ON,
    }
}

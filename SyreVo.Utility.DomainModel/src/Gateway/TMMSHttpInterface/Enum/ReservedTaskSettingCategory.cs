/*
 * Five setting categories, valued from 0 (SYSTEM) to 4 (PANEL).
 */
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum ReservedTaskSettingCategory
    {
        SYSTEM,
        NETWORK,
        JOB,
        PRINT,
        PANEL
    }
}

/*
 * Holds a daily restart time as a string, unparsed here.
 */
namespace SyreVo.Utility.DomainModel.Gateway
{
    public class QuartzDailyRestart
    {
        public string RestartTime { get; set; }
    }
}

/*
 * Holds a single integer frequency setting.
 */
namespace SyreVo.Utility.DomainModel.Gateway
{
    public class GWHealth
    {
        public int Frequency { get; set; }
    }
}

/*
 * Plain config holder whose nullable ports let an unset port differ from a given one.
 */
namespace SyreVo.Utility.DomainModel.Stone
{
    public class StoneConfig
    {
        public string ProxyHost { get; set; }
        public int? ProxyPort { get; set; }
        public int? Port { get; set; }
        public bool Restart { get; set; }
    }    
}

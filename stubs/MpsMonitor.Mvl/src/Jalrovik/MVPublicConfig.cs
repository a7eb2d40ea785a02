// Stand-in for MpsMonitor.Mvl (not served on NuGet), written for SyreVo: library settings (SNMP on port 161).
namespace MpsMonitor.Mvl.Jalrovik
{
    public class MVPublicConfig
    {
        public int SnmpPort { get; set; } = 161;
    }
}

// Stand-in for MpsMonitor.Mvl (not served on NuGet), written for SyreVo: outcome of a scan.
namespace MpsMonitor.Mvl.Common.Dtos
{
    public enum MVResultError
    {
        Success = 0,
        Timeout = 1,
        Failure = 2
    }

    public class MVResult
    {
        public MVResultError Error { get; set; }

        public string Message { get; set; }
    }
}

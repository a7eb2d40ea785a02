/*
 * Independent flags for where a request comes from; nothing here stops several of them from being
 * true together.
 */
namespace SyreVo.Utility.DomainModel.TmmsIntegration
{
    public class PostRequestOrigin
    {
        public bool IsRegistration { get; set; }
        public bool IsRestart { get; set; }
        public bool IsRetry { get; set; }
        public bool IsNotification { get; set; }
    }
}

/*
 * Reports a proxy connection setup outcome as a result code and a reason.
 */
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class ProxyConnectionSetup
    {
        public ResultCode ResultCode { get; set; }
        public Reasons Reasons { get; set; }
    }
}

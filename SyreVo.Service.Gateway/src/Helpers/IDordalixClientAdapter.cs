/*
 * Single-method contract that supplies an IKFSGWClient to its callers.
 */
using SyreVo.Utility.Communication.Abstract;

namespace SyreVo.Service.Gateway.Helpers
{
    public interface IDordalixClientAdapter
    {
        IKFSGWClient GetClient();
    }
}

/*
 * Generic contract for syncing with a remote service, with or without a model.
 */
namespace SyreVo.Service.Gateway.DORDALIXSync.Abstract
{
    public interface IRemoteServiceSync<TModel>
    {
        void Sync(TModel data);

        void Sync();
    }
}

/*
 * Declares switching anonymous data sending off and on, and asking whether it is enabled.
 */
namespace OBROVIK.Analytics.DataSender.Service.Abstract
{
    public interface IDataSenderService
    {
        void DisableAnonymousDataSend();
        void EnableAnonymousDataSend();
        bool IsAnonymousDataSendEnabled();
    }
}

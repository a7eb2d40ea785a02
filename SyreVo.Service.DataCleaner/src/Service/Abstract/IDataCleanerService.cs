/*
 * Contract for setting up the recurring cleanup job and running one cleanup pass.
 */
namespace SyreVo.Service.DataCleaner.Service.Abstract
{
    public interface IDataCleanerService
    {
        void ScheduleJob();

        void CleanData();
    }
}

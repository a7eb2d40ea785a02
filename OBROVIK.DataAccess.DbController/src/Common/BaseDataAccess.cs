using Microsoft.Extensions.Options;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.DataAccess.DbController.Common
{
    /// <summary>
    /// Base of the data-access classes: the database settings and connection string of the running application.
    /// </summary>
    public abstract class BaseDataAccess
    {
        private AppSettings AppSettings => IoC.Instance().Get<IOptions<AppSettings>>().Value;

        protected DatabaseSettings Settings => AppSettings.DatabaseSettings;

        protected string ConnectionString => AppSettings.ConnectionString;
    }
}

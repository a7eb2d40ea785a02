using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    public interface IGatewayProxyService
    {
        /// <summary>
        /// Validating proxy model - if setup page an error is returned - otherwise true is returned.
        /// </summary>
        /// <param name="connection">Current model with pagination.</param>
        /// <returns>Error if it's not correct.</returns>
        Reasons ValidateProxyModel(ConnectionModel connection);
    }
}

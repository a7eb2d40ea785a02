using System.Data;

namespace OBROVIK.DataAccess.DbController.Models
{
    /// <summary>
    /// A query whose list placeholder is expanded, with the parameters of the list.
    /// </summary>
    public interface IDbDataParameterForList
    {
        string Query { get; }

        IDbDataParameter[] ParametersArray { get; }
    }
}

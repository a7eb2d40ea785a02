namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Users data access (registered by its module's activator).
    /// </summary>
    public interface IUsersDataAccess
    {
    }
}

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// DocumentBox data access (registered by its module's activator).
    /// </summary>
    public interface IDocumentBoxDataAccess
    {
    }
}

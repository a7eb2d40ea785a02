using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController.Common;

namespace OBROVIK.DataAccess.Data.DocumentBox
{
    public class DocumentBoxDataAccess : BaseDataAccess, IDocumentBoxDataAccess
    {
    }
}

/*
 * Registers as the singleton implementation of IDocumentBoxDataAccess; it declares no members, so
 * everything it does comes from BaseDataAccess.
 */
using OBROVIK.Utility.Ioc;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController.Common;

namespace OBROVIK.DataAccess.Data.DocumentBox
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IDocumentBoxDataAccess))]
    public class DocumentBoxDataAccess : BaseDataAccess, IDocumentBoxDataAccess
    {
    }
}

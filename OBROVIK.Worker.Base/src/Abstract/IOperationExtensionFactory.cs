/*
 * Supplies the OperationExtension instances to run for an operation type.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Service;

namespace OBROVIK.Worker.Base.Abstract
{
    public interface IOperationExtensionFactory
    {
        IEnumerable<OperationExtension> GetOperationExtensions(OperationType operationType);
    }
}

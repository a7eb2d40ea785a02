namespace SyreVo.Worker.Main
{
	using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Extensions.Logging;
    using OBROVIK.Utility.Ioc;
    using OBROVIK.Utility.DomainModel.Service;
    using OBROVIK.Worker.Base.Abstract;

    /// <summary>Factory class to locate operation extensions to the Worker</summary>
    public partial class OperationExtensionFactory : IOperationExtensionFactory
    {
        private readonly Lazy<ILogger<OperationExtensionFactory>> lazyLog = IoC.Instance().GetLazy<ILogger<OperationExtensionFactory>>();
        private ILogger<OperationExtensionFactory> logger => this.lazyLog.Value;

        /// <summary>Locates any operation extension for the operation type</summary>
        /// <param name="operationType">Type of operation to find extension for</param>
        public IEnumerable<OperationExtension> GetOperationExtensions(OperationType operationType)
        {
            foreach (var extension in Extensions)
            {
                if (extension.ExtendedOperations.Contains(operationType))
                {
						      this.logger.LogDebug($"{nameof(this.GetOperationExtensions)}(): Found extension {extension.GetType()} for {operationType}.");
                    yield return extension;
                }
            }
        }
    }
}

/*
 * Creates the two polling extensions this factory holds, device info polling and refresh polling,
 * once when the class is initialized.
 */
namespace SyreVo.Worker.Main
{
    using System.Collections.Generic;
    using OBROVIK.Worker.Base.Abstract;
    using OBROVIK.Service.Polling.OperationExtensions;
    using SyreVo.Worker.Discovery.OperationExtensions;

    /// <summary>The operation extensions of the Worker</summary>
    public partial class OperationExtensionFactory
    {
        private static readonly IEnumerable<OperationExtension> Extensions = new OperationExtension[] { new DeviceInfoPollingExtension(), new RefreshPollingExtension() };
    }
}

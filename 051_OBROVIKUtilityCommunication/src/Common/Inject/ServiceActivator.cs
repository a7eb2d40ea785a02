using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Utility.Common.Inject
{
    /// <summary>
    /// Module contract: each module registers its services, then activates (service registry entry, jobs).
    /// The Bootstrapper drives it through Initialize, Activate and Shutdown.
    /// </summary>
    public abstract class ServiceActivator
    {
        public abstract Feature ServiceFeature { get; }

        protected IDependencyInjection DependencyContainer { get; private set; }

        public void Initialize(IServiceCollection services)
        {
            InitializeInternal(services);
        }

        public void Activate(IDependencyInjection dependencyContainer)
        {
            DependencyContainer = dependencyContainer;
            ActivateInternal(dependencyContainer);
        }

        public void Shutdown()
        {
            ShutdownInternal();
        }

        protected abstract void InitializeInternal(IServiceCollection services);

        protected virtual void ActivateInternal(IDependencyInjection dependencyContainer)
        {
        }

        protected abstract void ShutdownInternal();

        protected void RegisterService(string uriName, ServiceName serviceName, params OperationType[] operations)
        {
            RegisterService(uriName, serviceName, operations, new ApplicationEventType[0]);
        }

        protected void RegisterService(string uriName, ServiceName serviceName, ApplicationEventType[] events)
        {
            RegisterService(uriName, serviceName, new OperationType[0], events);
        }

        protected void RegisterService(string uriName, ServiceName serviceName, OperationType[] operations, ApplicationEventType[] events)
        {
            var registry = (DependencyContainer ?? IoC.Instance()).Get<IRegistryClient>();
            registry.RegisterService(uriName, serviceName, operations, events).Wait();
        }
    }
}

/*
 * Defines the base class for modules: the public Initialize, Activate and Shutdown methods each
 * forward to a protected hook that a subclass supplies. The static RegisterDescriptors and the
 * protected RegisterService helpers both get the IRegistryClient from the IoC singleton and block
 * on each registration, so they run one after another on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.ServiceRegistry;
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
        /// <summary>
        /// Each subclass must supply this; nothing in this class reads it.
        /// </summary>
        public abstract Feature ServiceFeature { get; }

        public void Initialize(IServiceCollection services)
        {
            InitializeInternal(services);
        }

        /// <summary>
        /// ActivateInternal has an empty default body, so a module with no activation work need not
        /// override it.
        /// </summary>
        public void Activate(IDependencyInjection dependencyContainer)
        {
            ActivateInternal(dependencyContainer);
        }

        public void Shutdown()
        {
            ShutdownInternal();
        }

        /// <summary>
        /// Registers in the service registry every service that a module describes by an ApplicationServiceDescriptor
        /// (its controllers are routed under the descriptor's UriName).
        /// </summary>
        public static void RegisterDescriptors(IEnumerable<Assembly> assemblies)
        {
            var registry = IoC.Instance().Get<IRegistryClient>();
            // Only concrete types that derive from or equal ApplicationServiceDescriptor are
            // taken; a type that fails to load makes GetTypes throw before any registration
            // happens.
            foreach (var type in assemblies.SelectMany(x => x.GetTypes()).Where(x => !x.IsAbstract && typeof(ApplicationServiceDescriptor).IsAssignableFrom(x)))
            {
                // Passing true allows a non-public parameterless constructor; a descriptor with no
                // parameterless constructor throws here.
                var descriptor = (ApplicationServiceDescriptor)Activator.CreateInstance(type, true);
                // Descriptors register operations only, never events; Wait makes a failed
                // registration throw and skip every descriptor after it.
                registry.RegisterService(descriptor.UriName, descriptor.Name, descriptor.Operations, new ApplicationEventType[0]).Wait();
            }
        }

        protected abstract void InitializeInternal(IServiceCollection services);

        protected virtual void ActivateInternal(IDependencyInjection dependencyContainer)
        {
        }

        protected abstract void ShutdownInternal();

        /// <summary>
        /// Each shorter overload passes an empty array for the part it omits, so the registry never
        /// receives a null array.
        /// </summary>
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
            var registry = IoC.Instance().Get<IRegistryClient>();
            // Blocks until the registry call finishes, so the service is registered when the
            // caller continues.
            registry.RegisterService(uriName, serviceName, operations, events).Wait();
        }
    }
}

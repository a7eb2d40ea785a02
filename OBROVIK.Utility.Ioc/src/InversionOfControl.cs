/*
 * Adapts a Microsoft.Extensions.DependencyInjection service provider to IDependencyInjection;
 * Instance wraps a given provider.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace OBROVIK.Utility.Ioc
{
    public sealed class InversionOfControl : IDependencyInjection
    {
        private readonly IServiceProvider serviceProvider;

        private InversionOfControl(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public static IDependencyInjection Instance(IServiceProvider serviceProvider)
        {
            return new InversionOfControl(serviceProvider);
        }

        public T Get<T>()
        {
            // GetService returns default, null for reference types, when the service is not
            // registered.
            return serviceProvider.GetService<T>();
        }

        public Lazy<T> GetLazy<T>()
        {
            // Resolution waits until Value is first read, and the Lazy keeps that first result.
            return new Lazy<T>(() => serviceProvider.GetService<T>());
        }

        public T GetRequiredService<T>()
        {
            // Throws InvalidOperationException when the service is not registered.
            return serviceProvider.GetRequiredService<T>();
        }
    }
}

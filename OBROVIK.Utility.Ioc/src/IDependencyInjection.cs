/*
 * Resolves services: optionally, lazily, or requiring their registration.
 */
using System;

namespace OBROVIK.Utility.Ioc
{
    public interface IDependencyInjection
    {
        T Get<T>();

        Lazy<T> GetLazy<T>();

        T GetRequiredService<T>();
    }
}

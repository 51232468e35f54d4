using System;
using System.Collections.Generic;

namespace Zenvania.Solar.ParticleEffectEditor
{
    /// <summary>
    /// Simple service provider can be used by XNA and other services
    /// </summary>
    public class ServiceContainer : IServiceProvider
    {

        public void AddService<T>(T service)
        {
            // Keyed by the compile-time T, not the runtime type; registering the same T twice
            // throws.
            services.Add(typeof(T), service);
        }

        public object GetService(Type serviceType)
        {
            object service;
            // An unregistered type yields null rather than an exception.
            services.TryGetValue(serviceType, out service);
            return service;
        }

        Dictionary<Type, object> services =
            new Dictionary<Type, object>();
    }
}

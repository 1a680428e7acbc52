/*
 * Maps each type to one registered object so callers can look services up by type.
 */
using System.Collections.Generic;
using System;

namespace Editor
{
    public class ServiceContainer : IServiceProvider
    {
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService<T>(T service)
        {
            // Keyed by the compile-time T; registering a second service for the same T throws.
            services.Add(typeof(T), service);
        }

        public object GetService(Type serviceType)
        {
            object service;
            // An unregistered type leaves service null, and null is returned.
            services.TryGetValue(serviceType, out service);

            return service;
        }
    }
}

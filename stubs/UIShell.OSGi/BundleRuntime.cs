// Stand-in for the UIShell OSGi runtime, written for this project: only what its code calls.
// Every bundle context adds to one service registry; StartBundle is how a host program loads a
// plug-in bundle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UIShell.OSGi
{
    public interface IBundle
    {
        string Name { get; }
    }

    public interface IBundleContext
    {
        IBundle Bundle { get; }
        void AddService<T>(T serviceInstance);
    }

    public interface IBundleActivator
    {
        void Start(IBundleContext context);
        void Stop(IBundleContext context);
    }

    public class BundleRuntime
    {
        public static BundleRuntime Instance { get; } = new BundleRuntime();

        private readonly List<Service> services = new List<Service>();

        public T GetFirstOrDefaultService<T>()
        {
            lock (services)
                return services.Where(s => s.Type == typeof(T)).Select(s => (T)s.Instance).FirstOrDefault();
        }

        /// <summary>
        /// Loads the assembly named name, gives it a context whose Bundle.Name is name and runs
        /// the Start of its IBundleActivator, if it has one. An exception from Start reaches the
        /// caller, and the services the bundle added are taken back.
        /// </summary>
        public IBundleContext StartBundle(string name)
        {
            Assembly assembly = Assembly.Load(name);
            var context = new BundleContext(this, name);
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            Type activator = types.FirstOrDefault(IsActivator);
            try
            {
                if (activator != null)
                    ((IBundleActivator)Activator.CreateInstance(activator)).Start(context);
            }
            catch
            {
                lock (services)
                    services.RemoveAll(s => s.Owner == context);
                throw;
            }
            return context;
        }

        // A type that cannot load here (one naming WPF types under Mono) is not the activator.
        private static bool IsActivator(Type type)
        {
            try
            {
                return type != null && type.IsClass && !type.IsAbstract && typeof(IBundleActivator).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        private void Add(Type type, object instance, BundleContext owner)
        {
            lock (services)
                services.Add(new Service { Type = type, Instance = instance, Owner = owner });
        }

        private class Service
        {
            public Type Type;
            public object Instance;
            public BundleContext Owner;
        }

        private class BundleContext : IBundleContext, IBundle
        {
            private readonly BundleRuntime runtime;

            public BundleContext(BundleRuntime runtime, string name)
            {
                this.runtime = runtime;
                Name = name;
            }

            public string Name { get; }

            public IBundle Bundle => this;

            public void AddService<T>(T serviceInstance) => runtime.Add(typeof(T), serviceInstance, this);
        }
    }
}

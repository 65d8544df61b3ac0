// Stand-in for MvvmCross 5's IoC container (MvvmCross.Platform.IoC) and its static front door `Mvx`:
// singletons, lazy singletons, per-resolve types, constructor injection with optional parameters, and
// registration by convention (CreatableTypes().EndingWith(...).AsInterfaces().RegisterAsLazySingleton()).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Platform.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve(Type type);
        bool TryResolve(Type type, out object resolved);
        object Resolve(Type type);
        object IoCConstruct(Type type);
        void RegisterSingleton(Type type, object theObject);
        void RegisterSingleton(Type type, Func<object> theConstructor);
        void RegisterType(Type type, Func<object> constructor);
    }

    /// <summary>A container keeping, for each registered type, how to get its instance.</summary>
    public class MvxSimpleIoCContainer : IMvxIoCProvider
    {
        private static IMvxIoCProvider _instance;
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        /// <summary>The container <see cref="Mvx"/> uses; made on first use.</summary>
        public static IMvxIoCProvider Instance
        {
            get { return _instance ?? Initialize(); }
        }

        /// <summary>Starts a new, empty container (as a setup does first).</summary>
        public static IMvxIoCProvider Initialize()
        {
            _instance = new MvxSimpleIoCContainer();
            return _instance;
        }

        public bool CanResolve(Type type)
        {
            lock (_lock) return _resolvers.ContainsKey(type);
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (_lock) _resolvers.TryGetValue(type, out resolver);
            resolved = resolver?.Invoke();
            return resolver != null;
        }

        public object Resolve(Type type)
        {
            object resolved;
            if (!TryResolve(type, out resolved))
                throw new InvalidOperationException($"Failed to resolve type {type.FullName}: nothing is registered for it");
            return resolved;
        }

        /// <summary>Builds <paramref name="type"/> through the public constructor with the most parameters that
        /// the container can fill: each parameter is resolved, an optional one that can't be takes its default.</summary>
        public object IoCConstruct(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance).OrderByDescending(c => c.GetParameters().Length).ToList();
            if (constructors.Count == 0)
                throw new InvalidOperationException($"Failed to construct {type.FullName}: it has no public constructor");
            var constructor = constructors.FirstOrDefault(c => c.GetParameters().All(p => p.IsOptional || CanResolve(p.ParameterType))) ?? constructors[0];
            var arguments = constructor.GetParameters().Select(parameter =>
            {
                object argument;
                if (TryResolve(parameter.ParameterType, out argument))
                    return argument;
                if (parameter.IsOptional)
                    return parameter.DefaultValue is DBNull ? null : parameter.DefaultValue;
                throw new InvalidOperationException($"Failed to construct {type.FullName}: parameter {parameter.Name} of type {parameter.ParameterType.Name} is not registered");
            }).ToArray();
            return constructor.Invoke(arguments);
        }

        public void RegisterSingleton(Type type, object theObject)
        {
            Register(type, () => theObject);
        }

        public void RegisterSingleton(Type type, Func<object> theConstructor)
        {
            Register(type, Once(theConstructor));
        }

        public void RegisterType(Type type, Func<object> constructor)
        {
            Register(type, constructor);
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (_lock) _resolvers[type] = resolver;
        }

        /// <summary>Builds on the first call, then gives that instance; a constructor that throws is tried again next time.</summary>
        internal static Func<object> Once(Func<object> construct)
        {
            object instance = null;
            var gate = new object();
            return () => { lock (gate) return instance ?? (instance = construct()); };
        }
    }
}

namespace MvvmCross.Platform.IoC
{
    /// <summary>The types an app registers by convention, with the interfaces they serve.</summary>
    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }
        public Type ImplementationType { get; }
    }

    public static class MvxTypeExtensions
    {
        /// <summary>The classes of <paramref name="assembly"/> that can be built: not abstract, not open generic, with a public constructor.</summary>
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructors().Any());
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
        {
            return types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));
        }

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));
        }

        /// <summary>One instance per type, built on the first resolve of any of its interfaces.</summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                var get = MvxSimpleIoCContainer.Once(() => Mvx.IocConstruct(pair.ImplementationType));
                foreach (var serviceType in pair.ServiceTypes)
                    MvxSimpleIoCContainer.Instance.RegisterType(serviceType, get);
            }
        }
    }
}

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        private static IMvxIoCProvider Container { get { return MvxSimpleIoCContainer.Instance; } }

        public static bool CanResolve<T>() where T : class { return Container.CanResolve(typeof(T)); }

        public static T Resolve<T>() where T : class { return (T)Container.Resolve(typeof(T)); }

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            object found;
            var ok = Container.TryResolve(typeof(T), out found);
            resolved = (T)found;
            return ok;
        }

        public static void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
        {
            Container.RegisterSingleton(typeof(TInterface), theObject);
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            Container.RegisterSingleton(typeof(TInterface), () => Container.IoCConstruct(typeof(TType)));
        }

        public static void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
        {
            Container.RegisterSingleton(typeof(TInterface), () => theConstructor());
        }

        public static T IocConstruct<T>() where T : class { return (T)Container.IoCConstruct(typeof(T)); }

        public static object IocConstruct(Type type) { return Container.IoCConstruct(type); }
    }
}

// Stand-in for MvvmCross's IoC container (MvvmCross is not served): constructor injection, singletons,
// lazy singletons, factories and the CreatableTypes() registration helpers, written from the project's callers.
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider { get; internal set; }
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        object IoCConstruct(Type type);
        void RegisterType(Type serviceType, Type implementationType);
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType<T>(Func<T> constructor) where T : class;
        void RegisterSingleton(Type serviceType, object instance);
        void RegisterSingleton(Type serviceType, Func<object> constructor);
        void RegisterSingleton<T>(T instance) where T : class;
        void RegisterSingleton<T>(Func<T> constructor) where T : class;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton<T>(Func<T> constructor) where T : class;
    }

    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }

    /// <summary>The container. Disposed, it disposes the singletons it constructed (the app's process ends: their work stops).</summary>
    public class MvxIoCProvider : IMvxIoCProvider, IDisposable
    {
        private readonly Dictionary<Type, Func<object>> _resolvers = new();
        private readonly List<Lazy<object>> _singletons = new();
        private readonly object _lock = new();

        /// <summary>Creates a new, empty container and makes it Mvx.IoCProvider.</summary>
        public static IMvxIoCProvider Initialize() => Mvx.IoCProvider = new MvxIoCProvider();

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_lock)
            {
                _resolvers.TryGetValue(type, out resolver);
            }

            if (resolver == null)
            {
                throw new MvxIoCResolveException($"Failed to resolve type {type.FullName}");
            }

            return resolver();
        }

        private bool CanResolve(Type type)
        {
            lock (_lock)
            {
                return _resolvers.ContainsKey(type);
            }
        }

        public object IoCConstruct(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length).ToList();
            var constructor = constructors.FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                              ?? constructors.FirstOrDefault()
                              ?? throw new MvxIoCResolveException($"{type.FullName} has no public constructor");

            var arguments = constructor.GetParameters()
                .Select(p => !CanResolve(p.ParameterType) && p.HasDefaultValue ? p.DefaultValue : Resolve(p.ParameterType))
                .ToArray();

            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw new MvxIoCResolveException($"Failed to construct {type.FullName}: {e.InnerException.Message}");
            }
        }

        private void Register(Type serviceType, Func<object> resolver)
        {
            lock (_lock)
            {
                _resolvers[serviceType] = resolver;
            }
        }

        private Func<object> Lazy(Func<object> constructor)
        {
            var lazy = new Lazy<object>(constructor, LazyThreadSafetyMode.ExecutionAndPublication);
            lock (_lock)
            {
                _singletons.Add(lazy);
            }

            return () => lazy.Value;
        }

        public void Dispose()
        {
            lock (_lock)
            {
                foreach (var singleton in _singletons.Where(s => s.IsValueCreated))
                {
                    (singleton.Value as IDisposable)?.Dispose();
                }
            }
        }

        public void RegisterType(Type serviceType, Type implementationType) => Register(serviceType, () => IoCConstruct(implementationType));

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom => RegisterType(typeof(TFrom), typeof(TTo));

        public void RegisterType<T>(Func<T> constructor) where T : class => Register(typeof(T), constructor);

        public void RegisterSingleton(Type serviceType, object instance) => Register(serviceType, () => instance);

        public void RegisterSingleton(Type serviceType, Func<object> constructor) => Register(serviceType, Lazy(constructor));

        public void RegisterSingleton<T>(T instance) where T : class => RegisterSingleton(typeof(T), instance);

        public void RegisterSingleton<T>(Func<T> constructor) where T : class => Register(typeof(T), Lazy(constructor));

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => Register(typeof(TInterface), Lazy(() => IoCConstruct(typeof(TType))));

        public void LazyConstructAndRegisterSingleton<T>(Func<T> constructor) where T : class => Register(typeof(T), Lazy(constructor));
    }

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
        /// <summary>
        /// Assembly.GetTypes throws ReflectionTypeLoadException when any type of the assembly fails
        /// to load, so here one such type stops the whole scan, unlike MvvmCross, whose
        /// CreatableTypes reads the types through a helper that skips the ones that fail to load.
        /// </summary>
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
            => assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                                              && t.GetConstructors(BindingFlags.Public | BindingFlags.Instance).Any());

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
            => types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));

        public static IEnumerable<Type> Inherits<TBase>(this IEnumerable<Type> types)
            => types.Where(t => typeof(TBase).IsAssignableFrom(t));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsTypes(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(new List<Type> { t }, t));

        public static void RegisterAsDynamic(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                foreach (var serviceType in pair.ServiceTypes)
                {
                    Mvx.IoCProvider.RegisterType(serviceType, pair.ImplementationType);
                }
            }
        }

        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                var instance = new Lazy<object>(() => Mvx.IoCProvider.IoCConstruct(pair.ImplementationType));
                foreach (var serviceType in pair.ServiceTypes)
                {
                    Mvx.IoCProvider.RegisterSingleton(serviceType, () => instance.Value);
                }
            }
        }

        public static void RegisterAsSingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                // A pair with no service types, as AsInterfaces gives for a class that implements
                // no interface, is still constructed here, unlike MvvmCross, which skips such a
                // pair before constructing anything.
                var instance = Mvx.IoCProvider.IoCConstruct(pair.ImplementationType);
                foreach (var serviceType in pair.ServiceTypes)
                {
                    Mvx.IoCProvider.RegisterSingleton(serviceType, instance);
                }
            }
        }
    }
}

// A small stand-in for the DryIoc container, since NuGet here does not serve DryIoc:
// the Resolve and Register forms callers use, over IResolver and IRegistrator.
using System;

namespace DryIoc
{
    public static class Resolver
    {
        public static object Resolve(this IResolver resolver, Type serviceType, IfUnresolved ifUnresolved = IfUnresolved.Throw) =>
            resolver.Resolve(serviceType, null, ifUnresolved, null);

        public static object Resolve(this IResolver resolver, Type serviceType, object serviceKey, IfUnresolved ifUnresolved = IfUnresolved.Throw) =>
            resolver.Resolve(serviceType, serviceKey, ifUnresolved, null);

        /// <summary>The args are injected, by type, wherever the resolved service or its
        /// dependencies (decorators included) take them.</summary>
        public static object Resolve(this IResolver resolver, Type serviceType, object[] args, IfUnresolved ifUnresolved = IfUnresolved.Throw, object serviceKey = null) =>
            resolver.Resolve(serviceType, serviceKey, ifUnresolved, args);

        public static TService Resolve<TService>(this IResolver resolver, IfUnresolved ifUnresolved = IfUnresolved.Throw) =>
            Cast<TService>(resolver.Resolve(typeof(TService), null, ifUnresolved, null));

        public static TService Resolve<TService>(this IResolver resolver, object serviceKey, IfUnresolved ifUnresolved = IfUnresolved.Throw) =>
            Cast<TService>(resolver.Resolve(typeof(TService), serviceKey, ifUnresolved, null));

        public static TService Resolve<TService>(this IResolver resolver, object[] args, IfUnresolved ifUnresolved = IfUnresolved.Throw, object serviceKey = null) =>
            Cast<TService>(resolver.Resolve(typeof(TService), serviceKey, ifUnresolved, args));

        /// <summary>
        /// A null from the resolver, as IfUnresolved.ReturnDefault can give, comes back here as
        /// default(TService), so a value type gets its zero value. DryIoc casts the result
        /// directly, and unboxing null to a value type throws NullReferenceException.
        /// </summary>
        private static TService Cast<TService>(object service) => service == null ? default : (TService)service;
    }

    public static class Registrator
    {
        public static void Register<TService, TImplementation>(this IRegistrator registrator, IReuse reuse = null, Made made = null, Setup setup = null,
            IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) where TImplementation : TService =>
            registrator.Register(typeof(TService), typeof(TImplementation), reuse, made, setup, ifAlreadyRegistered, serviceKey);

        /// <summary>Without made, the service type is its own implementation.</summary>
        public static void Register<TService>(this IRegistrator registrator, IReuse reuse = null, Made made = null, Setup setup = null,
            IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.Register(typeof(TService), made?.FactoryExpression.Body.Type ?? typeof(TService), reuse, made, setup, ifAlreadyRegistered, serviceKey);

        public static void Register(this IRegistrator registrator, Type serviceType, Type implementationType, IReuse reuse = null, Made made = null, Setup setup = null,
            IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.Register(new ReflectionFactory(implementationType, made, reuse, setup), serviceType, serviceKey, ifAlreadyRegistered);

        public static void RegisterDelegate<TService>(this IRegistrator registrator, Func<IResolver, TService> factoryDelegate, IReuse reuse = null,
            IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.Register(new DelegateFactory(r => factoryDelegate(r), reuse), typeof(TService), serviceKey, ifAlreadyRegistered);

        public static void RegisterDelegate(this IRegistrator registrator, Type serviceType, Func<IResolver, object> factoryDelegate, IReuse reuse = null,
            IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.Register(new DelegateFactory(factoryDelegate, reuse), serviceType, serviceKey, ifAlreadyRegistered);

        /// <summary>The instance is given out as it is and left to its owner to dispose.</summary>
        public static void RegisterInstance<TService>(this IRegistrator registrator, TService instance, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.Register(new InstanceFactory(instance), typeof(TService), serviceKey, ifAlreadyRegistered);

        public static void RegisterInstance(this IRegistrator registrator, Type serviceType, object instance, IfAlreadyRegistered? ifAlreadyRegistered = null, object serviceKey = null) =>
            registrator.Register(new InstanceFactory(instance), serviceType, serviceKey, ifAlreadyRegistered);

        /// <summary>Registers the instance in place of any earlier one.</summary>
        public static void UseInstance<TService>(this IRegistrator registrator, TService instance, object serviceKey = null) =>
            registrator.Register(new InstanceFactory(instance), typeof(TService), serviceKey, IfAlreadyRegistered.Replace);

        public static bool IsRegistered<TService>(this IRegistrator registrator, object serviceKey = null) =>
            registrator.IsRegistered(typeof(TService), serviceKey);
    }
}

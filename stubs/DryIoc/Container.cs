// A small stand-in for the DryIoc container, since NuGet here does not serve DryIoc:
// registrations by service type and key, constructor injection by the widest constructor
// whose parameters resolve, singletons, decorators, Func and IEnumerable wrappers,
// unknown-service resolvers, and disposal of what the container made.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Expr = System.Linq.Expressions.Expression;
using MethodCall = System.Linq.Expressions.MethodCallExpression;
using NewCall = System.Linq.Expressions.NewExpression;

namespace DryIoc
{
    public interface IResolver : IServiceProvider
    {
        object Resolve(Type serviceType, object serviceKey, IfUnresolved ifUnresolved, object[] args);
    }

    public interface IRegistrator
    {
        void Register(Factory factory, Type serviceType, object serviceKey, IfAlreadyRegistered? ifAlreadyRegistered);

        bool IsRegistered(Type serviceType, object serviceKey = null);
    }

    public interface IContainer : IResolver, IRegistrator, IDisposable
    {
        Rules Rules { get; }
    }

    public sealed class Container : IContainer
    {
        private sealed class Registration
        {
            public Factory Factory;
            public object Key;
        }

        // One resolve call: the args given to it and the factories being made, to stop cycles.
        private sealed class Scope
        {
            public Scope(object[] args, HashSet<Factory> building)
            {
                Args = args ?? new object[0];
                Building = building;
            }

            public readonly object[] Args;
            public readonly HashSet<Factory> Building;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<Type, List<Registration>> _services = new Dictionary<Type, List<Registration>>();
        private readonly Dictionary<Type, List<Factory>> _decorators = new Dictionary<Type, List<Factory>>();
        private readonly Dictionary<Type, Factory> _concreteTypes = new Dictionary<Type, Factory>();
        private readonly List<object> _disposables = new List<object>();
        private bool _disposed;

        public Container() : this(Rules.Default)
        {
        }

        public Container(Rules rules)
        {
            Rules = rules ?? Rules.Default;
        }

        public Rules Rules { get; }

        #region Registration

        public void Register(Factory factory, Type serviceType, object serviceKey, IfAlreadyRegistered? ifAlreadyRegistered)
        {
            lock (_lock)
            {
                if (factory.Setup.IsDecorator)
                {
                    ListOf(_decorators, serviceType).Add(factory);
                    return;
                }

                var registrations = ListOf(_services, serviceType);
                var same = registrations.Where(r => Equals(r.Key, serviceKey)).ToList();
                switch (ifAlreadyRegistered ?? IfAlreadyRegistered.AppendNotKeyed)
                {
                    case IfAlreadyRegistered.AppendNotKeyed:
                        if (serviceKey != null && same.Count > 0)
                            throw new ContainerException($"{serviceType} is already registered with the key {serviceKey}.");
                        break;
                    case IfAlreadyRegistered.Throw:
                        if (same.Count > 0)
                            throw new ContainerException($"{serviceType} is already registered.");
                        break;
                    case IfAlreadyRegistered.Keep:
                        if (same.Count > 0)
                            return;
                        break;
                    case IfAlreadyRegistered.Replace:
                        registrations.RemoveAll(r => Equals(r.Key, serviceKey));
                        break;
                    case IfAlreadyRegistered.AppendNewImplementation:
                        if (same.Any(r => r.Factory.ImplementationType == factory.ImplementationType))
                            return;
                        break;
                }

                registrations.Add(new Registration { Factory = factory, Key = serviceKey });
            }
        }

        public bool IsRegistered(Type serviceType, object serviceKey = null) => FindFactory(serviceType, serviceKey) != null;

        #endregion

        #region Resolution

        public object GetService(Type serviceType) => Resolve(serviceType, null, IfUnresolved.ReturnDefault, null);

        /// <summary>
        /// A disposed container still resolves, and Register still adds registrations, in this
        /// stub; DryIoc's disposed container throws a ContainerException for either call.
        /// </summary>
        public object Resolve(Type serviceType, object serviceKey, IfUnresolved ifUnresolved, object[] args)
        {
            var scope = new Scope(args, new HashSet<Factory>());
            if (TryResolve(serviceType, serviceKey, scope, true, out var service))
                return service;
            if (ifUnresolved == IfUnresolved.Throw)
                throw new ContainerException($"Unable to resolve {serviceType}" + (serviceKey == null ? "." : $" with the key {serviceKey}."));
            return null;
        }

        /// <summary>
        /// Looks in order at the resolve args, the registrations, the container itself, the
        /// Func and IEnumerable wrappers; then, with fallbacks, at concrete types (if the rules
        /// say so) and the unknown-service resolvers, whose service may well be null.
        /// </summary>
        private bool TryResolve(Type serviceType, object serviceKey, Scope scope, bool fallbacks, out object service)
        {
            service = null;
            if (serviceKey == null)
            {
                service = scope.Args.FirstOrDefault(a => a != null && serviceType.IsInstanceOfType(a));
                if (service != null)
                    return true;
            }

            var factory = FindFactory(serviceType, serviceKey);
            if (factory != null)
            {
                service = Decorate(serviceType, Create(factory, serviceType, serviceKey, scope), scope);
                return true;
            }

            if (serviceKey == null)
            {
                if (serviceType == typeof(IContainer) || serviceType == typeof(IResolver) || serviceType == typeof(IRegistrator)
                    || serviceType == typeof(IServiceProvider) || serviceType == typeof(Container))
                {
                    service = this;
                    return true;
                }

                if (TryWrap(serviceType, scope, out service))
                    return true;

                if (fallbacks && IsAutoConcrete(serviceType))
                {
                    service = Decorate(serviceType, Create(ConcreteFactory(serviceType), serviceType, null, scope), scope);
                    return true;
                }
            }

            if (fallbacks)
            {
                foreach (var resolver in Rules.UnknownServiceResolvers)
                {
                    var unknownFactory = resolver(new Request(serviceType, serviceKey));
                    if (unknownFactory != null)
                    {
                        service = Create(unknownFactory, serviceType, serviceKey, scope);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>Whether TryResolve would find the service, without making anything.</summary>
        private bool CanResolve(Type serviceType, Scope scope)
        {
            return scope.Args.Any(a => a != null && serviceType.IsInstanceOfType(a))
                || FindFactory(serviceType, null) != null
                || serviceType.IsInstanceOfType(this) && serviceType != typeof(object) && serviceType != typeof(IDisposable)
                || IsEnumerable(serviceType) != null
                || IsFunc(serviceType)
                || IsAutoConcrete(serviceType)
                || Rules.UnknownServiceResolvers.Any(r => r(new Request(serviceType, null)) != null);
        }

        private Factory FindFactory(Type serviceType, object serviceKey)
        {
            lock (_lock)
            {
                return _services.TryGetValue(serviceType, out var registrations)
                    ? registrations.LastOrDefault(r => Equals(r.Key, serviceKey))?.Factory
                    : null;
            }
        }

        private object Create(Factory factory, Type serviceType, object serviceKey, Scope scope)
        {
            if (factory is InstanceFactory instanceFactory)
                return instanceFactory.Instance;

            if (factory.Reuse == Reuse.Singleton)
            {
                lock (factory)
                {
                    if (!factory.HasValue)
                    {
                        // A singleton outlives the resolve call, so it does not take its args.
                        factory.Value = Build(factory, serviceType, serviceKey, new Scope(null, scope.Building));
                        factory.HasValue = true;
                        Track(factory.Value);
                    }
                    return factory.Value;
                }
            }

            var service = Build(factory, serviceType, serviceKey, scope);
            if (Rules.TrackingDisposableTransients)
                Track(service);
            return service;
        }

        private object Build(Factory factory, Type serviceType, object serviceKey, Scope scope)
        {
            if (!scope.Building.Add(factory))
                throw new ContainerException($"Recursive dependency while resolving {serviceType}.");
            try
            {
                switch (factory)
                {
                    case ExpressionFactory expressionFactory:
                        var expression = expressionFactory.GetServiceExpression(new Request(serviceType, serviceKey));
                        // Only a constant expression can make a service in this stub, and any
                        // other expression throws; DryIoc compiles whatever expression the factory
                        // returns.
                        if (expression is FastExpressionCompiler.LightExpression.ConstantExpression constant)
                            return constant.Value;
                        throw new ContainerException($"Only constant expressions can make {serviceType}.");
                    case DelegateFactory delegateFactory:
                        return delegateFactory.FactoryDelegate(this);
                    case ReflectionFactory reflectionFactory when reflectionFactory.Made != null:
                        return CallMade(reflectionFactory.Made, scope, true, null, null, out var made)
                            ? made
                            : throw new ContainerException($"Unable to resolve the arguments that make {serviceType}.");
                    default:
                        bool concrete;
                        lock (_lock)
                            concrete = _concreteTypes.ContainsValue(factory);
                        return Construct(factory.ImplementationType, scope, concrete);
                }
            }
            finally
            {
                scope.Building.Remove(factory);
            }
        }

        /// <summary>
        /// A concrete type that is not registered is made through its internal constructors too.
        /// </summary>
        private object Construct(Type implementationType, Scope scope, bool concrete = false)
        {
            // This stub takes the widest constructor whose parameters all resolve. DryIoc by
            // default throws when an implementation has more than one public constructor, unless
            // the registration or the rules choose one.
            var constructor = Constructors(implementationType, concrete)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => p.HasDefaultValue || CanResolve(p.ParameterType, scope)));
            if (constructor == null)
                throw new ContainerException($"No public constructor of {implementationType} has parameters that all resolve.");

            var arguments = constructor.GetParameters()
                .Select(p => TryResolve(p.ParameterType, null, scope, true, out var argument) ? argument
                    : p.HasDefaultValue ? p.DefaultValue
                    : throw new ContainerException($"Unable to resolve {p.ParameterType} for {implementationType}."))
                .ToArray();
            return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>
        /// Calls the method or constructor of a Made.Of expression. Each Arg.Of&lt;T&gt;() is
        /// resolved, except that the decorated service type takes the decorated instance; other
        /// arguments are evaluated as written. False when an Arg.Of cannot be resolved.
        /// </summary>
        private bool CallMade(Made made, Scope scope, bool fallbacks, Type decoratedType, object decorated, out object service)
        {
            service = null;
            var body = made.FactoryExpression.Body;
            var argumentExpressions = body is MethodCall call ? call.Arguments
                : body is NewCall newCall ? newCall.Arguments
                : throw new ContainerException("Made.Of takes a method call or a constructor call.");

            var arguments = new object[argumentExpressions.Count];
            for (var i = 0; i < arguments.Length; i++)
            {
                var expression = argumentExpressions[i];
                if (expression is MethodCall argCall && argCall.Method.DeclaringType == typeof(Arg))
                {
                    var argumentType = argCall.Method.GetGenericArguments()[0];
                    if (argumentType == decoratedType)
                        arguments[i] = decorated;
                    else if (!TryResolve(argumentType, null, scope, fallbacks, out arguments[i]) || arguments[i] == null && !fallbacks)
                        return false;
                }
                else
                {
                    arguments[i] = Evaluate(expression);
                }
            }

            if (body is MethodCall method)
                service = method.Method.Invoke(method.Object == null ? null : Evaluate(method.Object), BindingFlags.DoNotWrapExceptions, null, arguments, null);
            else
                service = ((NewCall)body).Constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, arguments, null);
            return true;
        }

        private static object Evaluate(System.Linq.Expressions.Expression expression) =>
            Expr.Lambda(expression).Compile().DynamicInvoke();

        /// <summary>
        /// Passes the service through its type's decorators in the order they were registered.
        /// A decorator's other arguments come from the resolve args or the registrations; one
        /// whose arguments are not at hand is left out.
        /// </summary>
        private object Decorate(Type serviceType, object service, Scope scope)
        {
            Factory[] decorators;
            lock (_lock)
            {
                if (!_decorators.TryGetValue(serviceType, out var list))
                    return service;
                decorators = list.ToArray();
            }

            foreach (var decorator in decorators.OfType<ReflectionFactory>())
            {
                if (decorator.Made != null)
                {
                    if (CallMade(decorator.Made, scope, false, serviceType, service, out var decorated))
                        service = decorated;
                    continue;
                }

                var constructor = decorator.ImplementationType.GetConstructors()
                    .OrderByDescending(c => c.GetParameters().Length).First();
                var arguments = new List<object>();
                foreach (var parameter in constructor.GetParameters())
                {
                    if (parameter.ParameterType == serviceType)
                        arguments.Add(service);
                    else if (TryResolve(parameter.ParameterType, null, scope, false, out var argument) && argument != null)
                        arguments.Add(argument);
                    else
                        break;
                }
                if (arguments.Count == constructor.GetParameters().Length)
                    service = constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, arguments.ToArray(), null);
            }
            return service;
        }

        #endregion

        #region Wrappers and concrete types

        private static Type IsEnumerable(Type type) =>
            type.IsArray ? type.GetElementType()
            : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? type.GetGenericArguments()[0]
            : null;

        private static bool IsFunc(Type type) =>
            type.IsGenericType && type.GetGenericTypeDefinition().FullName.StartsWith("System.Func`");

        /// <summary>
        /// Only arrays, IEnumerable and Func are wrapped in this stub. DryIoc also treats Lazy and
        /// KeyValuePair as wrappers, but this stub does not wrap them.
        /// </summary>
        private bool TryWrap(Type serviceType, Scope scope, out object service)
        {
            service = null;
            var itemType = IsEnumerable(serviceType);
            if (itemType != null)
            {
                List<Registration> registrations;
                lock (_lock)
                {
                    registrations = _services.TryGetValue(itemType, out var list) ? list.ToList() : new List<Registration>();
                }
                var items = Array.CreateInstance(itemType, registrations.Count);
                for (var i = 0; i < items.Length; i++)
                    items.SetValue(Decorate(itemType, Create(registrations[i].Factory, itemType, registrations[i].Key, scope), scope), i);
                service = items;
                return true;
            }

            if (IsFunc(serviceType))
            {
                // Func<A1, ..., T>: each call resolves T, its arguments joining the resolve args.
                var types = serviceType.GetGenericArguments();
                var resultType = types[types.Length - 1];
                var parameters = types.Take(types.Length - 1).Select(Expr.Parameter).ToArray();
                Func<object[], object> make = arguments =>
                    Resolve(resultType, null, IfUnresolved.Throw, arguments.Concat(scope.Args).ToArray());
                var body = Expr.Convert(
                    Expr.Invoke(Expr.Constant(make), Expr.NewArrayInit(typeof(object), parameters.Select(p => Expr.Convert(p, typeof(object))))),
                    resultType);
                service = Expr.Lambda(serviceType, body, parameters).Compile();
                return true;
            }

            return false;
        }

        private bool IsAutoConcrete(Type type) =>
            Rules.AutoConcreteTypeResolution && type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters
            && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type) && Constructors(type, true).Length > 0;

        private static ConstructorInfo[] Constructors(Type type, bool nonPublic) =>
            type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | (nonPublic ? BindingFlags.NonPublic : 0))
                .Where(c => c.IsPublic || c.IsAssembly || c.IsFamilyOrAssembly).ToArray();

        private Factory ConcreteFactory(Type type)
        {
            lock (_lock)
            {
                if (!_concreteTypes.TryGetValue(type, out var factory))
                    _concreteTypes[type] = factory = new ReflectionFactory(type, null, null, null);
                return factory;
            }
        }

        #endregion

        #region Disposal

        private void Track(object service)
        {
            if (service is IDisposable && !ReferenceEquals(service, this))
            {
                lock (_lock)
                {
                    _disposables.Add(service);
                }
            }
        }

        /// <summary>Disposes the singletons and tracked transients it made, last made first.</summary>
        public void Dispose()
        {
            object[] disposables;
            lock (_lock)
            {
                if (_disposed)
                    return;
                _disposed = true;
                disposables = _disposables.ToArray();
                _disposables.Clear();
            }
            for (var i = disposables.Length - 1; i >= 0; i--)
                ((IDisposable)disposables[i]).Dispose();
        }

        #endregion

        private static List<T> ListOf<T>(Dictionary<Type, List<T>> lists, Type serviceType)
        {
            if (!lists.TryGetValue(serviceType, out var list))
                lists[serviceType] = list = new List<T>();
            return list;
        }
    }
}

// A small stand-in for the DryIoc container, since NuGet here does not serve DryIoc:
// the pieces of a registration (reuse, setup, factory method, what to do on a second
// registration or an unresolved service) and the factories the container builds from.
using System;
using FastExpressionCompiler.LightExpression;

namespace DryIoc
{
    public enum IfAlreadyRegistered
    {
        /// <summary>Adds a service without key beside the others; a key used twice throws.</summary>
        AppendNotKeyed,
        Throw,
        Keep,
        Replace,
        /// <summary>Adds the registration unless its implementation type is registered already.</summary>
        AppendNewImplementation
    }

    public enum IfUnresolved
    {
        Throw,
        ReturnDefault
    }

    public interface IReuse
    {
    }

    public static class Reuse
    {
        private sealed class Kind : IReuse
        {
            private readonly string _name;
            public Kind(string name) => _name = name;
            public override string ToString() => _name;
        }

        /// <summary>A new instance on each resolve.</summary>
        public static readonly IReuse Transient = new Kind("Transient");

        /// <summary>One instance for the container, disposed with it.</summary>
        public static readonly IReuse Singleton = new Kind("Singleton");
    }

    public sealed class Setup
    {
        private Setup(bool isDecorator) => IsDecorator = isDecorator;

        internal bool IsDecorator { get; }

        public static readonly Setup Default = new Setup(false);

        /// <summary>The registration wraps each resolved instance of its service type.</summary>
        public static readonly Setup Decorator = new Setup(true);
    }

    /// <summary>How a service is made: a factory method or constructor call whose arguments
    /// are written as Arg.Of&lt;T&gt;() where the container resolves them.</summary>
    public sealed class Made
    {
        private Made(System.Linq.Expressions.LambdaExpression factoryExpression) => FactoryExpression = factoryExpression;

        internal System.Linq.Expressions.LambdaExpression FactoryExpression { get; }

        public static Made Of<TService>(System.Linq.Expressions.Expression<Func<TService>> serviceReturningExpr) => new Made(serviceReturningExpr);
    }

    public static class Arg
    {
        /// <summary>Marks an argument of a Made.Of expression that the container resolves.</summary>
        public static T Of<T>() => default;
    }

    /// <summary>The service being resolved, as the unknown-service resolvers see it.</summary>
    public sealed class Request
    {
        internal Request(Type serviceType, object serviceKey)
        {
            ServiceType = serviceType;
            ServiceKey = serviceKey;
        }

        public Type ServiceType { get; }

        public object ServiceKey { get; }
    }

    public abstract class Factory
    {
        protected Factory(IReuse reuse, Setup setup)
        {
            Reuse = reuse ?? DryIoc.Reuse.Transient;
            Setup = setup ?? Setup.Default;
        }

        public IReuse Reuse { get; }

        public Setup Setup { get; }

        internal virtual Type ImplementationType => null;

        // The singleton made from this factory, once made.
        internal bool HasValue;
        internal object Value;
    }

    /// <summary>A factory whose service is given by an expression built for the request.</summary>
    public sealed class ExpressionFactory : Factory
    {
        public ExpressionFactory(Func<Request, Expression> getServiceExpression, IReuse reuse = null, Setup setup = null)
            : base(reuse, setup)
        {
            GetServiceExpression = getServiceExpression;
        }

        internal Func<Request, Expression> GetServiceExpression { get; }
    }

    internal sealed class ReflectionFactory : Factory
    {
        public ReflectionFactory(Type implementationType, Made made, IReuse reuse, Setup setup) : base(reuse, setup)
        {
            ImplementationType = implementationType;
            Made = made;
        }

        internal override Type ImplementationType { get; }

        public Made Made { get; }
    }

    internal sealed class DelegateFactory : Factory
    {
        public DelegateFactory(Func<IResolver, object> factoryDelegate, IReuse reuse) : base(reuse, null)
        {
            FactoryDelegate = factoryDelegate;
        }

        public Func<IResolver, object> FactoryDelegate { get; }
    }

    internal sealed class InstanceFactory : Factory
    {
        public InstanceFactory(object instance) : base(null, null)
        {
            Instance = instance;
        }

        internal override Type ImplementationType => Instance?.GetType();

        public object Instance { get; }
    }

    public class ContainerException : InvalidOperationException
    {
        public ContainerException(string message) : base(message)
        {
        }
    }
}

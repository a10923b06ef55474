// A stand-in for Prism.DryIoc on this machine: the framework's container over a DryIoc container.
using System;
using DryIoc;
using Prism.Ioc;

namespace Prism.DryIoc
{
    /// <summary>
    /// A registration takes the place of an earlier one of the same service and name.
    /// </summary>
    public class DryIocContainerExtension : IContainerExtension<IContainer>
    {
        public DryIocContainerExtension(IContainer container)
        {
            Instance = container;
        }

        /// <summary>
        /// Concrete classes resolve without being registered.
        /// </summary>
        public static Rules DefaultRules => Rules.Default.WithAutoConcreteTypeResolution();

        public IContainer Instance { get; }

        public void FinalizeExtension()
        {
        }

        public void RegisterInstance(Type type, object instance)
            => Instance.RegisterInstance(type, instance, IfAlreadyRegistered.Replace);

        public void RegisterSingleton(Type from, Type to)
            => Instance.Register(from, to, Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

        public void Register(Type from, Type to)
            => Instance.Register(from, to, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

        public void Register(Type from, Type to, string name)
            => Instance.Register(from, to, ifAlreadyRegistered: IfAlreadyRegistered.Replace, serviceKey: name);

        public bool IsRegistered(Type type) => Instance.IsRegistered(type);

        public object Resolve(Type type) => Instance.Resolve(type);

        public object Resolve(Type type, string name) => Instance.Resolve(type, serviceKey: name);
    }

    public static class PrismIocExtensions
    {
        public static IContainer GetContainer(this IContainerProvider containerProvider)
            => ((IContainerExtension<IContainer>)containerProvider).Instance;

        public static IContainer GetContainer(this IContainerRegistry containerRegistry)
            => ((IContainerExtension<IContainer>)containerRegistry).Instance;
    }
}

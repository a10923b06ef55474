/*
 * Generic shortcuts over the registry's type-based Register, RegisterSingleton and
 * RegisterInstance calls and over Resolve. The registration helpers return the same registry so
 * calls can be chained. The where TTo : TFrom constraint makes the compiler reject a mapping whose
 * implementation type does not fit the service type.
 */
namespace Lantedor.Mobile.Core.Container
{
    /// <summary>
    /// Typed registrations and resolutions on the app's container.
    /// </summary>
    public static class ContainerExtensions
    {
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry containerRegistry)
            where TTo : TFrom
        {
            containerRegistry.Register(typeof(TFrom), typeof(TTo));
            return containerRegistry;
        }

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry)
            where TTo : TFrom
        {
            containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));
            return containerRegistry;
        }

        public static IContainerRegistry RegisterInstance<TInterface>(this IContainerRegistry containerRegistry, TInterface instance)
        {
            // The instance is registered under TInterface, the static type at the call site, not
            // under its runtime type.
            containerRegistry.RegisterInstance(typeof(TInterface), instance);
            return containerRegistry;
        }

        public static T Resolve<T>(this IContainerProvider containerProvider)
        {
            // The cast throws InvalidCastException if the container returns an object that is not
            // a T.
            return (T)containerProvider.Resolve(typeof(T));
        }
    }
}

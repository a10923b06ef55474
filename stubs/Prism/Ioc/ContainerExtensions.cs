// A stand-in for Prism.Core and Prism.Forms on this machine: typed registration and resolution, and pages registered by name.
using System;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));

        public static T Resolve<T>(this IContainerProvider provider, string name) => (T)provider.Resolve(typeof(T), name);
    }

    public static class IContainerRegistryExtensions
    {
        public static void RegisterInstance<TInterface>(this IContainerRegistry containerRegistry, TInterface instance)
            => containerRegistry.RegisterInstance(typeof(TInterface), instance);

        public static void RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
            => containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static void Register<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
            => containerRegistry.Register(typeof(TFrom), typeof(TTo));

        public static void Register<TFrom, TTo>(this IContainerRegistry containerRegistry, string name) where TTo : TFrom
            => containerRegistry.Register(typeof(TFrom), typeof(TTo), name);

        /// <summary>
        /// Makes the page reachable by navigation under the name, its type name by default.
        /// </summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
            => RegisterForNavigation(containerRegistry, typeof(TView), name);

        /// <summary>
        /// Same, with the view model the page takes instead of the one found by convention.
        /// </summary>
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            ViewModelLocationProvider.Register(typeof(TView).ToString(), typeof(TViewModel));
            RegisterForNavigation(containerRegistry, typeof(TView), name);
        }

        public static void RegisterForNavigation(this IContainerRegistry containerRegistry, Type viewType, string name)
        {
            name = string.IsNullOrWhiteSpace(name) ? viewType.Name : name;
            PageNavigationRegistry.Register(name, viewType);
            containerRegistry.Register(typeof(object), viewType, name);
        }
    }
}

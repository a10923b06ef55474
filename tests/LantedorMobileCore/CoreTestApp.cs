/*
 * Builds a small ApplicationBase app for the core tests. It registers NavigationPage and two pages
 * that share RecordingPageViewModel, and adds one module to the catalog. It exposes the protected
 * NavigationService, Container and ModuleCatalog so tests can assert on them. The module writes
 * its registry and its initialization into static properties, which the tests can read without
 * holding the module instance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Modules;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Prism.Ioc;
using Xamarin.Forms;
using CoreContainerProvider = Lantedor.Mobile.Core.Container.IContainerProvider;
using CoreContainerRegistry = Lantedor.Mobile.Core.Container.IContainerRegistry;

namespace Lantedor.Tests.MobileCore
{
    /// <summary>
    /// An app on ApplicationBase with two pages and one module.
    /// </summary>
    internal sealed class CoreTestApp : ApplicationBase
    {
        /// <summary>
        /// Xamarin.Forms has to be initialized before any Application is constructed, so Init runs
        /// first.
        /// </summary>
        public static CoreTestApp Start()
        {
            FormsPlatform.Init();
            return new CoreTestApp();
        }

        public INavigationService AppNavigation => NavigationService;

        public CoreContainerProvider Services => Container;

        public IModuleCatalog Catalog => ModuleCatalog;

        protected override void RegisterTypes(CoreContainerRegistry containerRegistry)
        {
            // The base registrations are kept, and these page registrations are added on top of
            // them.
            base.RegisterTypes(containerRegistry);
            containerRegistry.RegisterForNavigation<NavigationPage>();
            // Both pages use one view model type, so callbacks recorded on either page can be
            // compared.
            containerRegistry.RegisterForNavigation<FirstPage, RecordingPageViewModel>();
            containerRegistry.RegisterForNavigation<SecondPage, RecordingPageViewModel>();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);
            moduleCatalog.AddModule<CoreTestModule>();
        }
    }

    /// <summary>
    /// Its static properties are never reset, so within one process a later test sees the values
    /// left by an earlier app.
    /// </summary>
    internal sealed class CoreTestModule : ModuleBase
    {
        public static CoreContainerRegistry Registry { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Captures the registry the module was handed when its types are registered.
        /// </summary>
        protected override void RegisterTypes() => Registry = ContainerRegistry;

        protected override void OnInitialized() => IsInitialized = true;
    }

    public sealed class FirstPage : ContentPage
    {
    }

    public sealed class SecondPage : ContentPage
    {
    }

    /// <summary>
    /// Keeps the navigation callbacks it gets, in order.
    /// </summary>
    public sealed class RecordingPageViewModel : PageViewModelBase
    {
        public RecordingPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// Entries are "to", "to (back)" when IsNavigatingBack is set, or "from", in the order the
        /// callbacks arrive.
        /// </summary>
        public List<string> Calls { get; } = new List<string>();

        /// <summary>
        /// Exposes the protected NavigationService so a test can inspect the instance the container
        /// injected.
        /// </summary>
        public INavigationService Navigator => NavigationService;

        public override Task OnNavigatedTo(NavigationParameters parameters)
        {
            Calls.Add(parameters.IsNavigatingBack ? "to (back)" : "to");
            return base.OnNavigatedTo(parameters);
        }

        public override Task OnNavigatedFrom(NavigationParameters parameters)
        {
            Calls.Add("from");
            return base.OnNavigatedFrom(parameters);
        }
    }
}

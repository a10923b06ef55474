// A stand-in for Prism.Forms on this machine: the application that builds the container, registers the
// framework's and the application's types, loads the modules and navigates.
using System.Linq;
using Prism.AppModel;
using Prism.Behaviors;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Logging;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        /// <summary>
        /// The key the page navigation service is registered under.
        /// </summary>
        public const string NavigationServiceName = "PageNavigationService";

        private IContainerExtension _containerExtension;
        private IModuleCatalog _moduleCatalog;

        protected PrismApplicationBase()
            : this(null)
        {
        }

        /// <summary>
        /// Start-up, in order: the view model locator, the container, the framework's types, the
        /// platform's types, the application's types, the module catalog, the root navigation
        /// service, the modules, then OnInitialized.
        /// </summary>
        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            PlatformInitializer = platformInitializer;
            ModalPopped += OnModalPopped;

            ConfigureViewModelLocator();
            Initialize();
            OnInitialized();
        }

        public new static PrismApplicationBase Current => (PrismApplicationBase)Application.Current;

        public IContainerProvider Container => _containerExtension;

        protected INavigationService NavigationService { get; set; }

        protected IPlatformInitializer PlatformInitializer { get; }

        protected virtual void Initialize()
        {
            _containerExtension = CreateContainerExtension();
            RegisterRequiredTypes(_containerExtension);
            PlatformInitializer?.RegisterTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            _containerExtension.FinalizeExtension();

            _moduleCatalog = _containerExtension.Resolve<IModuleCatalog>();
            ConfigureModuleCatalog(_moduleCatalog);

            NavigationService = _containerExtension.CreateNavigationService(null);
            InitializeModules();
        }

        protected abstract IContainerExtension CreateContainerExtension();

        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(_containerExtension);
            containerRegistry.RegisterInstance<IContainerProvider>(_containerExtension);
            containerRegistry.RegisterSingleton<ILoggerFacade, EmptyLogger>();
            containerRegistry.RegisterSingleton<IApplicationProvider, ApplicationProvider>();
            containerRegistry.RegisterSingleton<IApplicationStore, ApplicationStore>();
            containerRegistry.Register<INavigationService, PageNavigationService>(NavigationServiceName);
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterSingleton<IDependencyService, Services.DependencyService>();
            containerRegistry.RegisterSingleton<IPageDialogService, PageDialogService>();
            containerRegistry.RegisterSingleton<IDeviceService, DeviceService>();
            containerRegistry.RegisterSingleton<IPageBehaviorFactory, PageBehaviorFactory>();
            containerRegistry.RegisterSingleton<IModuleCatalog, ModuleCatalog>();
            containerRegistry.RegisterSingleton<IModuleInitializer, ModuleInitializer>();
            containerRegistry.RegisterSingleton<IModuleManager, ModuleManager>();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        protected virtual void ConfigureViewModelLocator()
        {
            // In this stub, view models are resolved from the container with no overrides. Prism
            // gives the view model of a page a navigation service created for that page.
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) => Container.Resolve(type));
        }

        protected virtual void InitializeModules()
        {
            if (_moduleCatalog.Modules.Any())
                Container.Resolve<IModuleManager>().Run();
        }

        protected abstract void OnInitialized();

        /// <summary>
        /// A modal page closed by the device's back button is navigated from and destroyed, and the
        /// page under it navigated to.
        /// </summary>
        private void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            if (PageNavigationService.NavigationSource != PageNavigationSource.Device)
                return;

            var parameters = NavigationParameters.ForMode(null, NavigationMode.Back);
            var modalStack = MainPage?.Navigation.ModalStack;
            var previousPage = modalStack?.Count > 0 ? modalStack.Last() : MainPage;
            PageUtilities.OnNavigatedFrom(PageUtilities.GetDisplayedPage(e.Modal), parameters);
            PageUtilities.OnNavigatedTo(PageUtilities.GetDisplayedPage(previousPage), parameters);
            PageUtilities.DestroyPage(e.Modal);
        }
    }
}

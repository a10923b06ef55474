/*
 * Sets up the application: it builds a DryIoc container, registers the core services, wraps
 * navigation services, starts modules and reports when the app sleeps or resumes. Prism drives the
 * order. CreateContainerExtension comes first, then RegisterTypes, then ConfigureModuleCatalog,
 * which stores the catalog that InitializeModules reads. OnInitialized runs last and sets
 * NavigationService, which RootNavigation depends on. Many services are registered twice: once
 * under the core interface and once, as a replacement, under the matching Prism interface. OnSleep
 * and OnResume publish an AppLifeCycleEvent and then notify the top page, or that page's view
 * model, if it implements ISuspendAware.
 */
using System;
using System.Linq;
using DryIoc;
using FastExpressionCompiler.LightExpression;
using Prism.AppModel;
using Prism.Common;
using Prism.Logging;
using Prism.Mvvm;
using Prism;
using Lantedor.Mobile.Core.Container;
using Xamarin.Forms;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Permissions;
using Lantedor.Mobile.Core.Notifications;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Modules;
using Lantedor.Mobile.Core.Logging;
using Prism.DryIoc;
using Lantedor.Mobile.Core.Cache;
using Microsoft.Extensions.Caching.Memory;
using Prism.Plugin.Popups;
using Microsoft.Extensions.Options;
using Lantedor.Mobile.Core.ApplicationCenter;

namespace Lantedor.Mobile.Core
{
    public abstract partial class ApplicationBase : PrismApplication
    {
        #region Constructors

        /// <summary>
        /// The cast uses `as`, so an initializer that is not the core IPlatformInitializer, or the
        /// default null, reaches the other constructor as null.
        /// </summary>
        protected ApplicationBase(Prism.IPlatformInitializer platformInitializer = null) : this(platformInitializer as IPlatformInitializer)
        {
        }

        protected ApplicationBase(IPlatformInitializer platformInitializer) : base(platformInitializer)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This stays null until RegisterTypes(IContainerRegistry) runs and stores it.
        /// </summary>
        protected IContainerRegistry ContainerRegistry { get; private set; }
        /// <summary>
        /// InitializeModules dereferences this value. An override of
        /// ConfigureModuleCatalog(IModuleCatalog) that does not call base leaves it null, and
        /// module start-up then throws a NullReferenceException.
        /// </summary>
        protected IModuleCatalog ModuleCatalog { get; private set; }
        /// <summary>
        /// Hides Prism's Container with a direct cast, so it throws InvalidCastException if the
        /// base container does not implement the core IContainerProvider.
        /// </summary>
        protected new IContainerProvider Container => (IContainerProvider)base.Container;
        protected INavigationService NavigationService { get; set; }
        /// <summary>
        /// Returns null until OnInitialized has run. The cast throws if NavigationService holds an
        /// INavigationService other than the core NavigationService.
        /// </summary>
        public PageNavigationService RootNavigation => ((NavigationService)NavigationService)?.DefaultPageNavigationService;

        #endregion

        #region PrismApplication


        protected override Prism.Ioc.IContainerExtension CreateContainerExtension()
        {
            // The core ContainerExtension wraps a DryIoc container built with the rules from
            // CreateContainerRules below.
            var container = new Container.ContainerExtension(new DryIoc.Container(CreateContainerRules()));
            return container;
        }

        protected override DryIoc.Rules CreateContainerRules()
        {
            // The unknown-service resolver compiles a null constant typed as the requested
            // service. Resolving an unregistered type therefore yields null instead of throwing.
            // Tracking disposable transients lets the container dispose the transients it creates.
            return base
                .CreateContainerRules()
                .WithUnknownServiceResolvers(
                    r => new ExpressionFactory(_ => Expression.Constant(null, r.ServiceType), null, null))
                .WithTrackingDisposableTransients();
        }

        protected virtual void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The registry is stored before any registration. UseInstance then registers the
            // container extension itself so that it can be injected.
            ContainerRegistry = containerRegistry;
            ContainerRegistry
                .GetContainer()
                .UseInstance((IContainerExtension)this.Container);

            ((Prism.Ioc.IContainerRegistry)ContainerRegistry).RegisterPopupNavigationService();
            ContainerRegistry
                .Register<IAnalyticsService, AnalyticsService>();
            ContainerRegistry
                .RegisterSingleton<IViewLocatorService, ViewLocatorService>();
            ContainerRegistry
                .Register<IPermissionsService, PermissionsService>();
            ContainerRegistry
                .Register<ILocalNotificationService, LocalNotificationService>();
            ContainerRegistry
                .Register<ISignalProcessingService, SignalProcessingService>();
            ContainerRegistry
                .RegisterSingleton<IGenFontService, GenFontService>();
            ContainerRegistry
                .RegisterSingleton<IGeolocationService, GeolocationService>();
            ContainerRegistry
                .RegisterSingleton<ICompassService, CompassService>();

            ContainerRegistry
                .RegisterSingleton<IOidcClientSignInService, OidcClientSignInService>();
            ContainerRegistry
                 .Register<IHttpsRequestService, HttpsRequestService>();
            ContainerRegistry
                .Register<IBrowserService, BrowserService>();


            // Registers Prism's INavigationService under the key "PageNavigationService",
            // replacing any earlier registration with that key.
            ContainerRegistry
                .GetContainer()
                .Register<Prism.Navigation.INavigationService, PageNavigationService>(ifAlreadyRegistered: IfAlreadyRegistered.Replace, serviceKey: "PageNavigationService");

            // Unkeyed core INavigationService requests get the core NavigationService wrapper.
            ContainerRegistry
                  .Register<INavigationService, NavigationService>();

            // A DryIoc decorator: every resolved core INavigationService is passed to RegisterPage
            // along with a Page the container resolves. Because of the unknown-service resolver,
            // that Page is null when none is registered.
            Container.GetContainer().Register<INavigationService>(
                 made: Made.Of(() => RegisterPage(Arg.Of<INavigationService>(), Arg.Of<Page>())),
                 setup: Setup.Decorator);
            // A second decorator that does the same with a resolved View through RegisterView.
            Container.GetContainer().Register<INavigationService>(
                made: Made.Of(() => RegisterView(Arg.Of<INavigationService>(), Arg.Of<View>())),
                 setup: Setup.Decorator);

            ContainerRegistry
                .Register<IEmailService, EmailService>();
            ContainerRegistry
                .Register<ISerializationService, SerializationService>();
            ContainerRegistry
                .Register<IDevicePhotoMediaService, DevicePhotoMediaService>();

            ContainerRegistry
                .Register<IConnectivityService, ConnectivityService>();
            ContainerRegistry
                .Register<IExternalModuleActionService, ExternalModuleActionService>();
           
            ContainerRegistry
                .Register<IPasswordStrengthService, PasswordStrengthService>();


            // The first call registers under the core interface. The second call, on DryIoc
            // directly, replaces Prism's registration for its interface with the same class as a
            // singleton. The blocks that follow repeat this pattern.
            ContainerRegistry
                .RegisterSingleton<IApplicationProvider, ApplicationProvider>();
            ContainerRegistry
                .GetContainer()
                .Register<Prism.Common.IApplicationProvider, ApplicationProvider>(reuse: Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

            ContainerRegistry
                .RegisterSingleton<IApplicationStore, ApplicationStore>();
            ContainerRegistry
                .GetContainer()
                .Register<Prism.AppModel.IApplicationStore, ApplicationStore>(reuse: Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

            ContainerRegistry
                .RegisterSingleton<IEventAggregator, EventAggregator>();
            ContainerRegistry
                .GetContainer()
                .Register<Prism.Events.IEventAggregator, EventAggregator>(reuse: Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

            ContainerRegistry
                .RegisterSingleton<IDependencyService, Core.Services.DependencyService>();
            ContainerRegistry
                .GetContainer()
                .Register<Prism.Services.IDependencyService, Core.Services.DependencyService>(reuse: Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

            ContainerRegistry
                .RegisterSingleton<IPageDialogService, PageDialogService>();
            ContainerRegistry
                .GetContainer()
                .Register<Prism.Services.IPageDialogService, Core.Services.PageDialogService>(reuse: Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

            ContainerRegistry
                .RegisterSingleton<IDeviceService, DeviceService>();
            ContainerRegistry
                .GetContainer()
                .Register<Prism.Services.IDeviceService, Core.Services.DeviceService>(reuse: Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

            ContainerRegistry
                .RegisterSingleton<IPageBehaviorFactory, PageBehaviorFactory>();
            ContainerRegistry
                .GetContainer()
                .Register<Prism.Behaviors.IPageBehaviorFactory, Core.Mvvm.PageBehaviorFactory>(reuse: Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

            // Both catalog registrations point at Modules.ModuleCatalog.
            ContainerRegistry
                .RegisterSingleton<IModuleCatalog, ModuleCatalog>();
            ContainerRegistry
                .GetContainer()
                .Register<Prism.Modularity.IModuleCatalog, Modules.ModuleCatalog>(reuse: Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

            ContainerRegistry
                .RegisterSingleton<IModuleInitializer, Modules.ModuleInitializer>();
            ContainerRegistry
                .GetContainer()
                .Register<Prism.Modularity.IModuleInitializer, Lantedor.Mobile.Core.Modules.ModuleInitializer>(reuse: Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);

            ContainerRegistry
                .RegisterSingleton<IModuleManager, Modules.ModuleManager>();
            ContainerRegistry
                .GetContainer()
                .Register<Prism.Modularity.IModuleManager, Lantedor.Mobile.Core.Modules.ModuleManager>(reuse: Reuse.Singleton, ifAlreadyRegistered: IfAlreadyRegistered.Replace);


            ContainerRegistry
              .RegisterSingleton<ILoggerFacade, LoggerFacade>();

            // RegisterInstance infers IMemoryCache from CreateGlobalCache's return type, so the
            // shared cache is registered under that interface.
            ContainerRegistry.RegisterInstance(CreateGlobalCache());
            // ICache is registered as a transient, so each resolution creates a new InMemoryCache.
            ContainerRegistry.Register<ICache, InMemoryCache>();
        }

        protected override void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry)
        {
            // Sends Prism's call on to the core overload. The cast throws if Prism passes a
            // registry that is not the core IContainerRegistry.
            RegisterTypes((IContainerRegistry)containerRegistry);
        }

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            // Overrides should call this base method so that InitializeModules has a catalog to
            // read.
            ModuleCatalog = moduleCatalog;
        }

        protected override void ConfigureViewModelLocator()
        {
            // Each view is kept with the view model made for it, so a view inside a page finds
            // the page's view model and navigates from that page.
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) =>
            {
                // The view model is resolved through the core container extension and then
                // recorded against its view. The `as` casts pass null when the view model is not a
                // ViewModelBase or the view is not an Element.
                var viewModel = ((IContainerExtension)Container).ResolveViewModelForView(view, type);
                ViewModelHelper.RegisterView(viewModel as ViewModelBase, view as Element);
                return viewModel;
            });
        }


        protected override void ConfigureModuleCatalog(Prism.Modularity.IModuleCatalog moduleCatalog)
        {
            // Prism's own catalog setup runs first, and then the core overload stores the same
            // catalog cast to the core interface.
            base.ConfigureModuleCatalog(moduleCatalog);
            ConfigureModuleCatalog((IModuleCatalog)moduleCatalog);
        }

        protected override void InitializeModules()
        {
            // With an empty catalog, the IModuleManager is never resolved and no module runs.
            if (ModuleCatalog.Modules.Any())
            {
                var moduleManager = Container.Resolve<IModuleManager>();
                moduleManager.Run();
            }
        }


        protected override void OnInitialized()
        {
            // App Center start-up is given the page dialog service, which the container resolves
            // here.
            AppCenterHelper.Initialize(Container.Resolve<IPageDialogService>());

            // This resolution goes through both decorators. The wrapper then gets Prism's own
            // navigation service as its default, or null if that service is not a
            // PageNavigationService. RootNavigation returns this value.
            NavigationService = Container.Resolve<INavigationService>();
            ((NavigationService)NavigationService).DefaultPageNavigationService = base.NavigationService as PageNavigationService;

        }

        internal static INavigationService RegisterPage(INavigationService navigationService, Page page)
        {
            // Only services that implement IPageNavigationAware are told about the page. The same
            // instance is always returned, so the decorator never replaces the service.
            if(navigationService is IPageNavigationAware pageNavigationAware)
                ((IPageNavigationAware)navigationService).RegisterPage(page);
            return navigationService;
        }

        internal static INavigationService RegisterView(INavigationService navigationService, View view)
        {
            // Registration is queued on the main thread and the method returns at once. Code that
            // uses the service straight after resolving it may run before the view is registered.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (navigationService is IPageNavigationAware pageNavigationAware)
                    ((IPageNavigationAware)navigationService).RegisterView(view);
            });

            return navigationService;
        }

        protected override void OnSleep()
        {
            base.OnSleep();
            // Resolves the core IEventAggregator straight from DryIoc. Subscribers receive the
            // lifecycle event before the current page is notified.
            IEventAggregator eventAggregator = (IEventAggregator)Container.GetContainer().GetService(typeof(IEventAggregator));
            eventAggregator.GetEvent<AppLifeCycleEvent>().Publish(AppLifeCycleStep.OnSleep);

            var suspendAwarePage = GetCurrentPage<ISuspendAware>();
            suspendAwarePage?.OnSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Uses the same order as OnSleep: the event is published first, then the page or view
            // model is notified.
            IEventAggregator eventAggregator = (IEventAggregator)Container.GetContainer().GetService(typeof(IEventAggregator));
            eventAggregator.GetEvent<AppLifeCycleEvent>().Publish(AppLifeCycleStep.OnResume);

            var suspendAwarePage = GetCurrentPage<ISuspendAware>();
            suspendAwarePage?.OnResume();
        }

        /// <summary>
        /// For example, if MainPage is a NavigationPage with stack [A, B] and modal M, the result
        /// is M. With no modal the result is B. A MasterDetailPage is first replaced by its Detail.
        /// </summary>
        protected Page GetCurrentPage()
        {
            Page currentPage = MainPage;
            if (currentPage is MasterDetailPage)
            {
                MasterDetailPage masterDetailPage = currentPage as MasterDetailPage;
                currentPage = masterDetailPage.Detail;
            }

            // A page that is not a NavigableElement gives a null navigation, and the method then
            // returns null.
            INavigation navigation = (currentPage as NavigableElement)?.Navigation;
            // When navigation or ModalStack is null, the lifted comparison `null > 0` is false, so
            // control falls through to the null-safe NavigationStack branch.
            return (navigation?.ModalStack?.Count > 0)
                ? navigation.ModalStack.Last()
                : (navigation)?.NavigationStack?.LastOrDefault();
        }

        /// <summary>
        /// The current page when it is a T, else its view model when that is one.
        /// </summary>
        protected T GetCurrentPage<T>() where T : class
        {
            var currentPage = GetCurrentPage();
            // Returns null when there is no current page, or when neither the page nor its
            // BindingContext is a T.
            return currentPage as T ?? currentPage?.BindingContext as T;
        }

        #endregion

        /// <summary>
        /// Because SizeLimit is set, every entry added to this cache must give a Size, or
        /// MemoryCache throws an InvalidOperationException. The sizes of stored entries add up to
        /// at most 1024.
        /// </summary>
        private IMemoryCache CreateGlobalCache() =>
                new MemoryCache(new MemoryCacheOptions { SizeLimit = 1024 });
    }
}

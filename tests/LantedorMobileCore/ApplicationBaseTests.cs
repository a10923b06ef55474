/*
 * Checks what ApplicationBase sets up for every app, using CoreTestApp with its test pages and
 * module. The tests cover navigation and the view model calls it makes, finding a page's view
 * model from a child view, module initialization, the event aggregator, the shared cache,
 * permissions and life cycle events. Each test starts its own app and resolves services from
 * app.Services.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Cache;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Modules;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Permissions;
using Microsoft.Extensions.Caching.Memory;
using Xamarin.Forms;
using Xunit;

namespace Lantedor.Tests.MobileCore
{
    /// <summary>
    /// Each test starts the app; Xamarin.Forms keeps one current application, so they run alone.
    /// </summary>
    [CollectionDefinition(nameof(ApplicationBaseTests), DisableParallelization = true)]
    public sealed class ApplicationBaseCollection
    {
    }

    /// <summary>
    /// Shares the collection with AutoVuTests, so tests of the two classes never run at the same
    /// time.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class ApplicationBaseTests
    {
        [Fact]
        public async Task NavigationToARegisteredPageAndBackCallsTheViewModels()
        {
            var app = CoreTestApp.Start();

            // The path wraps FirstPage in a new NavigationPage, which becomes MainPage.
            Assert.True((await app.AppNavigation.NavigateAsync("NavigationPage/FirstPage")).Success);
            var navigationPage = (NavigationPage)app.MainPage;
            var first = (RecordingPageViewModel)navigationPage.CurrentPage.BindingContext;

            Assert.True((await first.Navigator.NavigateAsync("SecondPage")).Success);
            var second = (RecordingPageViewModel)navigationPage.CurrentPage.BindingContext;
            Assert.IsType<SecondPage>(navigationPage.CurrentPage);

            Assert.True((await second.Navigator.GoBackAsync()).Success);
            Assert.IsType<FirstPage>(navigationPage.CurrentPage);
            // FirstPage is navigated to, navigated from when SecondPage opens, then navigated to
            // again on the way back; SecondPage only gets to and from.
            Assert.Equal(new[] { "to", "from", "to (back)" }, first.Calls);
            Assert.Equal(new[] { "to", "from" }, second.Calls);
        }

        [Fact]
        public void AViewInsideAPageFindsTheViewModelOfThePage()
        {
            CoreTestApp.Start();
            var page = new FirstPage();
            // Autowiring sets the page's BindingContext to its view model; the label inside the
            // page then walks up to the page to find it.
            Prism.Mvvm.ViewModelLocator.SetAutowireViewModel(page, true);
            var view = new Label();
            page.Content = new StackLayout { Children = { view } };

            Assert.Same(page.BindingContext, view.GetParentPageViewModel());
        }

        [Fact]
        public void TheModuleOfTheCatalogIsInitializedWithTheAppRegistry()
        {
            var app = CoreTestApp.Start();

            // The catalog reports the module as initialized, and the module's static fields show
            // that it ran with a registry.
            Assert.True(app.Catalog.IsInitialized<CoreTestModule>());
            Assert.True(CoreTestModule.IsInitialized);
            Assert.NotNull(CoreTestModule.Registry);
        }

        [Fact]
        public void AnEventReachesItsSubscribersUntilTheyUnsubscribe()
        {
            var app = CoreTestApp.Start();
            var received = new List<string>();
            var urlEvent = app.Services.Resolve<IEventAggregator>().GetEvent<UrlReceivedEvent>();

            // With CallOnPublisherThread, Publish delivers inline, so received is filled before
            // the next line runs.
            var token = urlEvent.Subscribe(received.Add, EventAggregator.CallOnPublisherThread);
            urlEvent.Publish("first");
            urlEvent.Unsubscribe(token);
            urlEvent.Publish("second");

            Assert.Equal(new[] { "first" }, received);
            // A second resolve returns the same event object, so the aggregator and its events are
            // shared.
            Assert.Same(urlEvent, app.Services.Resolve<IEventAggregator>().GetEvent<UrlReceivedEvent>());
        }

        [Fact]
        public void TheAppCacheIsSharedAndRefusesEntriesWithoutASize()
        {
            var app = CoreTestApp.Start();

            // GetOrCreate stores 7 under "key"; a separate resolve of ICache then finds it, which
            // shows the cache is shared.
            Assert.Equal(7, app.Services.Resolve<ICache>().GetOrCreate("key", () => 7));
            Assert.True(app.Services.Resolve<ICache>().TryFind("key", out int found));
            Assert.Equal(7, found);
            // A MemoryCache with a SizeLimit throws InvalidOperationException for an entry set
            // without a size.
            Assert.Throws<InvalidOperationException>(() => app.Services.Resolve<IMemoryCache>().Set("unsized", 1));
        }

        [Fact]
        public async Task APermissionAnswersFromItsStateAndPublishesIt()
        {
            var app = CoreTestApp.Start();
            var published = new List<PermissionRequest>();
            app.Services.Resolve<IEventAggregator>().GetEvent<PermissionGrantedEvent>().Subscribe(published.Add);

            // Checking the status returns Granted and also publishes a PermissionGrantedEvent for
            // the camera.
            var status = await app.Services.Resolve<IPermissionsService>().Permission(Permission.Camera).CheckStatusAsync();

            Assert.Equal(PermissionStatus.Granted, status);
            var request = Assert.Single(published);
            Assert.Equal(Permission.Camera, request.Permission);
            Assert.True(request.IsGranted);
        }

        [Fact]
        public void SleepAndResumeArePublishedAsLifeCycleSteps()
        {
            var app = CoreTestApp.Start();
            var steps = new List<AppLifeCycleStep>();
            app.Services.Resolve<IEventAggregator>().GetEvent<AppLifeCycleEvent>().Subscribe(steps.Add);

            // Each call publishes one step, in the order of the calls.
            app.SendSleep();
            app.SendResume();

            Assert.Equal(new[] { AppLifeCycleStep.OnSleep, AppLifeCycleStep.OnResume }, steps);
        }
    }
}

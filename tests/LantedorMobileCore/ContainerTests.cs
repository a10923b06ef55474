/*
 * Exercises the container behind CoreTestApp, covering lifetimes, a null for an unregistered
 * interface, and page-aware view model resolution. The shared ApplicationBaseTests collection
 * keeps these tests from running in parallel with the other tests that start an application.
 */
using Lantedor.Mobile.Core.Cache;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Services;
using Xunit;

namespace Lantedor.Tests.MobileCore
{
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class ContainerTests
    {
        [Fact]
        public void ASingletonIsMadeOnceAndAnUnknownServiceComesBackNull()
        {
            var app = CoreTestApp.Start();

            // One registration gives the same instance on every resolve; the other gives a new
            // cache each time.
            Assert.Same(app.Services.Resolve<IViewLocatorService>(), app.Services.Resolve<IViewLocatorService>());
            Assert.NotSame(app.Services.Resolve<ICache>(), app.Services.Resolve<ICache>());
            // An unregistered interface comes back as null rather than an exception.
            Assert.Null(app.Services.Resolve<IUnregisteredService>());
        }

        [Fact]
        public void AViewModelResolvedForItsPageGetsANavigationServiceThatKnowsThePage()
        {
            var app = CoreTestApp.Start();
            var page = new FirstPage();

            // ResolveViewModelForView is reached through the ContainerExtension cast and is given
            // the page, so the injected navigation service can be bound to that page.
            var viewModel = (RecordingPageViewModel)((ContainerExtension)app.Services).ResolveViewModelForView(page, typeof(RecordingPageViewModel));
            page.BindingContext = viewModel;

            Assert.NotNull(viewModel.Navigator);
            Assert.IsAssignableFrom<IPageNavigationAware>(viewModel.Navigator);
        }

        public interface IUnregisteredService
        {
        }
    }
}

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.AccessControl.Components.Widgets;
using Lantedor.Mobile.AccessControl.Components.Widgets.ViewModels;
using Lantedor.Mobile.AccessControl.Pages;
using Lantedor.Mobile.AccessControl.Pages.ViewModels;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Lantedor.Tests.MobileCore;
using Lantedor.Tests.Workspace;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Widgets;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Moq;
using Xunit;

namespace Lantedor.Tests.AccessControl
{
    /// <summary>
    /// The door pages and widget against the server stand-in, signed on as the operator, with the
    /// doors module loaded under a licence that holds access control.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class AccessControlTests : IAsyncLifetime
    {
        /// <summary>
        /// This is the door every test fetches in InitializeAsync; the activities read for it carry
        /// the source name Main entrance.
        /// </summary>
        private static readonly Guid DoorId = new Guid("d0000000-0000-4000-8000-000000000001");
        private WebApplication _server;
        private LicensedClient _client;
        private AccessControlTestApp _app;
        private DoorEntity _door;

        public async Task InitializeAsync()
        {
            FormsPlatform.Init();
            // Port 0 lets the server pick a free port, so the logon below can read the server's
            // address from Urls only after StartAsync.
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            _client = new LicensedClient(WorkspaceTestApp.Licence(new { SynergisFeaturesEnabled = true }));
            // The 20-second token limits how long the logon may take before the setup fails.
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "operator", "operator"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            _app = AccessControlTestApp.Start(_client);
            // Modules must be loaded before the tests look up the door widget builder and the
            // access report page in the workspace's components and pages.
            await ((MobileWorkspace)_app.Workspace).LoadModulesAsync();
            _door = await _client.GetEntityAsync<DoorEntity>(DoorId);
        }

        public async Task DisposeAsync()
        {
            // xUnit makes a new instance for each test, so this runs after every test and each
            // test gets its own server and client.
            _client.Dispose();
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        [Fact]
        public async Task UnlockingFromTheWidgetUnlocksTheDoor()
        {
            // The door builder must be the only widget builder registered; its EntityCacheFields
            // entry for Doors sets which door fields the monitor tracks.
            var builder = Assert.IsType<DoorWidgetBuilder>(Assert.Single(_app.Workspace.Components.Get<IWidgetBuilder>()));
            var cache = _client.BuildEntityMonitor();
            cache.AddEntityTypeMask("Doors", builder.EntityCacheFields["Doors"]);
            var context = new WidgetViewContext(_door, cache);
            Assert.True(await builder.IsSupported(context));
            var viewModel = (DoorWidgetViewModel)builder.CreateViewModel(context);
            await viewModel.SetManagedItem(_door, null);
            Assert.True(viewModel.IsLocked);

            viewModel.UnlockCommand.Execute();
            // This polls up to 100 times at 100 ms each, ten seconds in all, for IsLocked to turn
            // false.
            for (int i = 0; i < 100 && viewModel.IsLocked; i++)
                await Task.Delay(100);

            Assert.False(viewModel.IsLocked);
            // Reading the store shows that the unlock reached the server, not only the view model.
            Assert.False((bool)_server.Services.GetRequiredService<global::Server.EntityStore>().Get(DoorId)["IsLocked"]);
        }

        [Fact]
        public async Task AWidgetGivenAnotherDoorNoLongerFollowsTheDoorItShowedBefore()
        {
            var builder = Assert.IsType<DoorWidgetBuilder>(Assert.Single(_app.Workspace.Components.Get<IWidgetBuilder>()));
            var cache = _client.BuildEntityMonitor();
            cache.AddEntityTypeMask("Doors", builder.EntityCacheFields["Doors"]);
            var viewModel = (DoorWidgetViewModel)builder.CreateViewModel(new WidgetViewContext(_door, cache));
            await viewModel.SetManagedItem(_door, null);
            // The widget now manages the second door; the first door is unlocked below to show
            // that the widget no longer tracks it.
            await viewModel.SetManagedItem(await _client.GetEntityAsync<DoorEntity>(new Guid("d0000000-0000-4000-8000-000000000002")), null);

            // The cache tells the widget's watchers of a change before this one.
            var unlocked = new TaskCompletionSource<bool>();
            await cache.DetectFieldChangeAsync(() => _door.IsLocked, (entity, newValue, oldValue) => { unlocked.TrySetResult(newValue); return Task.CompletedTask; });
            await _door.UnlockAsync();
            // The handler passes on the new IsLocked value, so a result of false confirms that the
            // cache saw the unlock before the widget is checked.
            Assert.False(await unlocked.Task.WaitAsync(TimeSpan.FromSeconds(10)));

            Assert.True(viewModel.IsLocked);
        }

        [Fact]
        public async Task TheWidgetsActionsOpenTheDoorsActivities()
        {
            var opened = new TaskCompletionSource<NavigationParameters>();
            var navigation = new Mock<INavigationService>();
            // The mock matches only navigation to the door activities page and hands the
            // parameters it was given to the test.
            navigation.Setup(n => n.NavigateAsync(Pages.DoorActivitiesPage.Id, It.IsAny<NavigationParameters>(), null, true))
                      .Callback<string, NavigationParameters, bool?, bool>((_, parameters, _, _) => opened.TrySetResult(parameters)).ReturnsAsync((INavigationResult)null);
            var viewModel = new DoorWidgetViewModel(_client, navigation.Object, Mock.Of<IPageDialogService>(), Mock.Of<IToastMessageService>(), null);
            await viewModel.SetManagedItem(_door, null);

            Assert.True(viewModel.AreActionsAvailable);
            // There must be exactly one secondary action; running it should open the activities
            // page for this door.
            Assert.Single(viewModel.SecondaryActions).Execute();

            var parameters = Assert.IsType<Pages.DoorActivitiesPage.Parameters>(await opened.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Equal(DoorId, parameters.Door.Id);
        }

        [Fact]
        public async Task SwitchingOnMaintenanceModeAfterTheWarningPutsTheDoorInMaintenance()
        {
            var dialogs = new Mock<IPageDialogService>();
            // Every alert answers true, so the maintenance warning is accepted.
            dialogs.Setup(d => d.DisplayAlertAsync(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>())).ReturnsAsync(true);
            var viewModel = new DoorWidgetViewModel(_client, Mock.Of<INavigationService>(), dialogs.Object, Mock.Of<IToastMessageService>(), null);
            await viewModel.SetManagedItem(_door, null);

            viewModel.IsMaintenanceRequested = true;
            viewModel.MaintenanceModeCommand.Execute("Switch");
            for (int i = 0; i < 100 && !viewModel.IsInMaintenanceMode; i++)
                await Task.Delay(100);

            Assert.True(viewModel.IsInMaintenanceMode);
            // While the door is in maintenance, its unlock schedule can no longer be changed.
            Assert.False(viewModel.CanModifyUnlockSchedule);
            Assert.True((bool)_server.Services.GetRequiredService<global::Server.EntityStore>().Get(DoorId)["MaintenanceModeActive"]);
        }

        [Fact]
        public async Task AnOverrideForADurationIsSentWithItsEndTime()
        {
            var wentBack = new TaskCompletionSource<bool>();
            var navigation = new Mock<INavigationService>();
            // Going back marks the save as done, so the store is read only after the override was
            // sent.
            navigation.Setup(n => n.GoBackAsync(null, null, true)).Callback(() => wentBack.TrySetResult(true)).ReturnsAsync((INavigationResult)null);
            var viewModel = new OverrideDoorSchedulePageViewModel(navigation.Object, Mock.Of<IToastMessageService>(), _client);
            await viewModel.OnNavigatedTo(new Pages.OverrideDoorSchedule.Parameters { Door = _door });

            viewModel.SetUnlockedStateCommand.Execute();
            viewModel.StartingNowCommand.Execute();
            // For two hours starting now, the override must end exactly two hours after its start.
            viewModel.SelectedDurationValue = 2;
            viewModel.SelectedDurationUnit = DurationUnit.Hours;
            viewModel.SaveCommand.Execute();
            await wentBack.Task.WaitAsync(TimeSpan.FromSeconds(10));

            var sent = _server.Services.GetRequiredService<global::Server.EntityStore>().Get(DoorId)["AutoUnlockOverride"];
            // Both times are parsed and converted to UTC so they can be compared with
            // DateTime.UtcNow whatever offset the strings carry.
            var start = DateTime.Parse((string)sent["Start"]).ToUniversalTime();
            var end = DateTime.Parse((string)sent["End"]).ToUniversalTime();
            Assert.True((bool)sent["IsUnlocking"]);
            Assert.Equal(TimeSpan.FromHours(2), end - start);
            // A start within the last minute shows that Starting now used the current time.
            Assert.InRange(start, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        }

        [Fact]
        public async Task DoorActivitiesAreListedNewestFirst()
        {
            var viewModel = new DoorActivitiesPageViewModel(Mock.Of<INavigationService>(), _client);

            await viewModel.OnNavigatedTo(new Pages.DoorActivitiesPage.Parameters { Door = _door });
            // OnNavigatedTo starts the load, and IsRefreshing is polled for up to ten seconds
            // until the load ends.
            for (int i = 0; i < 100 && viewModel.IsRefreshing; i++)
                await Task.Delay(100);

            var items = viewModel.Results.Cast<AccessItem>().ToList();
            // Newest first means the forced-open event, then the door left open too long, then the
            // granted access.
            Assert.Equal(new[] { "DoorForcedOpen", "DoorOpenedForTooLong", "AccessGranted" }, items.Select(x => x.Message));
            Assert.All(items, x => Assert.Equal("Main entrance", x.SourceName));
        }

        [Fact]
        public async Task TheAccessReportListsCardholderActivitiesNewestFirst()
        {
            // The page is reached through its descriptor's id in braced, upper-case form, used as
            // a navigation segment under NavigationPage.
            string id = _app.Workspace.Pages.OfType<AccessReportPageDescriptor>().Single().UniqueId.ToString("B").ToUpper();
            Assert.True((await _app.RootNavigation.NavigateAsync("/NavigationPage/" + id)).Success);
            // The view model is found as the binding context of the page now on top of the app's
            // main NavigationPage.
            var viewModel = Assert.IsType<AccessReportPageViewModel>(((Xamarin.Forms.NavigationPage)_app.MainPage).CurrentPage.BindingContext);
            for (int i = 0; i < 100 && viewModel.IsRefreshing; i++)
                await Task.Delay(100);

            var items = viewModel.Results.Cast<AccessItem>().ToList();
            Assert.Equal(new[] { "AccessInsufficientPrivileges", "AccessGranted" }, items.Select(x => x.Message));
            Assert.Equal(new[] { "Bruno Tessier", "Carla Reyes" }, items.Select(x => x.SourceName));
        }
    }
}

/*
 * Runs the General module's view models and services against an in-process server that each test
 * starts on a free loopback port. Every test also gets a client signed on as admin. Results are
 * read back either through the client or directly from the server's EntityStore. The server
 * applies changes asynchronously, so most checks poll in 50 ms steps up to 100 times, about five
 * seconds, instead of reading once. Several tests change process-wide state: Application.Current,
 * MessagingCenter subscriptions and the default factory of ViewModelLocationProvider. For that
 * reason the class shares the ApplicationBaseTests collection, which keeps it from running in
 * parallel with those tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Threading;
using System;
using DryIoc;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.General.Components.Notifications;
using Lantedor.Mobile.General.Components.Widgets;
using Lantedor.Mobile.General.Components.Widgets.ViewModels;
using Lantedor.Mobile.General.Components.Widgets.Views;
using Lantedor.Mobile.General.Data;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.General.Pages.ViewModels;
using Lantedor.Mobile.General.Pages.Views;
using Lantedor.Mobile.General.Pages;
using Lantedor.Mobile.General.Services;
using Lantedor.Resources;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Widgets;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Sdk.Rest.Client.Client.Action;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.SecurityCenterClient;
using Lantedor.Workspace.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Moq;
using Xamarin.Forms;
using Xunit;
using IAlarmInstance = Lantedor.Mobile.Interfaces.Services.IAlarmInstance;
using MessagePage = Lantedor.Mobile.Interfaces.Pages.Message;
using WebPage = Lantedor.Mobile.Interfaces.Pages.Web;

namespace Lantedor.Tests.General
{
    /// <summary>
    /// The module's jobs with a signed-on client against the server stand-in, started in-process;
    /// the alarm report's page takes its drawer's view model from the locator, so these run alone.
    /// </summary>
    [Collection(nameof(Lantedor.Tests.MobileCore.ApplicationBaseTests))]
    public class GeneralTests : IAsyncLifetime
    {
        /// <summary>
        /// These are ids of entities the server has on startup. Tests look them up and compare
        /// against them, so they must match that data.
        /// </summary>
        private static readonly Guid AdminId = new Guid("a0000000-0000-4000-8000-000000000001");
        private static readonly Guid OperatorId = new Guid("a0000000-0000-4000-8000-000000000002");
        private static readonly Guid MainEntranceId = new Guid("d0000000-0000-4000-8000-000000000001");
        private static readonly Guid MacroId = new Guid("40000000-0000-4000-8000-000000000001");
        private static readonly Guid AlarmId = new Guid("30000000-0000-4000-8000-000000000001");
        private static readonly Guid IntrusionAlarmId = new Guid("30000000-0000-4000-8000-000000000002");
        private static readonly Guid ElevatedLevelId = new Guid("e1000000-0000-4000-8000-000000000002");

        /// <summary>
        /// These fields are set per test, because xUnit creates a new class instance for each test
        /// and runs InitializeAsync and DisposeAsync around it.
        /// </summary>
        private WebApplication _server;
        private global::Server.EntityStore _store;
        private WorkspaceSecurityCenterClient _client;

        public async Task InitializeAsync()
        {
            FormsPlatform.Init();
            // Port 0 lets the OS pick a free port, so tests never clash over an address.
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            // The EntityStore is taken from the running server's own services, so tests read
            // exactly what the server wrote.
            _store = _server.Services.GetRequiredService<global::Server.EntityStore>();
            await _server.StartAsync();
            _client = new WorkspaceSecurityCenterClient(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"));
            // Urls is read after StartAsync so that it holds the port actually bound. Sign-on
            // gives up after 20 seconds.
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
        }

        public async Task DisposeAsync()
        {
            // The client is disposed before the server stops, so it closes its connection while
            // the server still answers.
            _client.Dispose();
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        /// <summary>
        /// A field of an entity of the stand-in once it holds the value the check wants, or as it
        /// stands after five seconds.
        /// </summary>
        private async Task<JsonNode> FieldAsync(Guid id, string field, Func<JsonNode, bool> done)
        {
            JsonNode value = null;
            // Each pass reads the field and tests it with done, and the first read happens before
            // any delay. The last value read is returned either way, so a timeout shows up as a
            // failed equality in the caller. For example, a field that never changes gives 100
            // reads with 50 ms between them, about 5 s, and then its last value.
            for (int i = 0; i < 100 && !done(value = _store.Get(id, new[] { field })[field]); i++)
                await Task.Delay(50);
            return value;
        }

        [Fact]
        public async Task AcknowledgingAnAlarmInstanceSendsTheAckAndClosesIt()
        {
            // The instance is built by hand, so the widget acts on instance 1 of AlarmId without
            // loading anything first.
            var instance = new AlarmInstance(1, AlarmId, "Door forced", 1, Guid.Empty, "Main entrance", "Active", DateTime.UtcNow, "Door forced open",
                Guid.Empty, DateTime.MinValue, string.Empty, Guid.Empty, DateTime.MinValue, string.Empty, new List<Guid>(), "#FF0000");
            var viewModel = new AlarmInstanceWidgetViewModel(_client, Mock.Of<IPageDialogService>(), Mock.Of<IToastMessageService>(), Mock.Of<ITimeFormatService>(), null);
            await viewModel.SetManagedItem(instance, null);
            var closed = new TaskCompletionSource<bool>();
            // The handler is attached before Execute so that a fast close is not missed;
            // TrySetResult ignores any further raises.
            viewModel.CloseRequested += (sender, update) => closed.TrySetResult(update);

            viewModel.AcknowledgeCommand.Execute();

            // The close must arrive within five seconds and carry true.
            Assert.True(await closed.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            var alarm = await _client.GetEntityAsync<AlarmEntity>(AlarmId, "State");
            // The alarm's state is read back from the server to check that the acknowledgement
            // actually arrived.
            Assert.Equal(nameof(AlarmStates.Acked), alarm.GetField("State"));
        }

        [Fact]
        public async Task TheAlarmServiceLoadsTheActiveAlarmsOfTheUser()
        {
            using var service = new AlarmService(_client, null, null);
            // AlarmService loads in the background, so the test polls IsLoaded before asserting.
            for (int i = 0; i < 100 && !service.IsLoaded; i++)
                await Task.Delay(50);

            // Instance ids are sorted, so the check does not depend on the order they loaded in.
            // Only one of the two active instances belongs to AlarmId at the main entrance.
            Assert.Equal(new[] { 1, 2 }, service.ActiveAlarms.Select(x => x.InstanceId).OrderBy(x => x));
            Assert.Equal(AlarmId, Assert.Single(service.GetEntityActiveAlarms(MainEntranceId)).AlarmId);
        }

        [Fact]
        public async Task AnAcknowledgedAlarmLeavesTheActiveAlarmsOfTheService()
        {
            var events = new Lantedor.Mobile.Core.Events.EventAggregator();
            // EventService and AlarmService share one aggregator, which is the route by which an
            // acknowledgement made through the client reaches the service's list.
            using var eventService = new EventService(_client, events);
            using var service = new AlarmService(_client, events, null);
            for (int i = 0; i < 100 && !service.IsLoaded; i++)
                await Task.Delay(50);

            await _client.AlarmManager.AckAlarmAsync(AlarmId, 1);

            // The test waits until the list shrinks from two entries, then checks that instance 2
            // is the one left.
            for (int i = 0; i < 100 && service.ActiveAlarms.Count > 1; i++)
                await Task.Delay(50);
            Assert.Equal(2, Assert.Single(service.ActiveAlarms).InstanceId);
        }

        [Fact]
        public async Task TriggeringAnAlarmFromItsWidgetRaisesAnInstanceAndNotifiesItsRecipient()
        {
            var events = new Lantedor.Mobile.Core.Events.EventAggregator();
            using var eventService = new EventService(_client, events);
            using var service = new AlarmService(_client, events, null);
            for (int i = 0; i < 100 && !service.IsLoaded; i++)
                await Task.Delay(50);
            var received = new TaskCompletionSource<Notification>();
            // The handler is attached before the trigger so that the notification cannot be
            // missed.
            _client.NotificationReceived += (sender, notification) => received.TrySetResult(notification);
            var viewModel = new AlarmWidgetViewModel(_client, Mock.Of<IToastMessageService>(), Mock.Of<IPageDialogService>(), null);
            await viewModel.SetManagedItem(await _client.GetEntityAsync<AlarmEntity>(AlarmId), null);

            viewModel.TriggerCommand.Execute();

            var mail = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.True(_client.TryGetEventFromNotification(mail, out var theEvent));
            // The builder must turn this notification and its event into exactly one
            // AlarmTriggeredEnvelope.
            Assert.IsType<AlarmTriggeredEnvelope>(Assert.Single(await new AlarmTriggeredEnvelopeBuilder().CreateEnvelopesAsync(_client, null, null, null, mail, theEvent)));
            for (int i = 0; i < 100 && service.ActiveAlarms.Count < 3; i++)
                await Task.Delay(50);
            // The new instance is expected to get id 3. The null-conditional makes a missing
            // instance fail the equality instead of throwing.
            Assert.Equal(AlarmId, service.Get(3)?.AlarmId);
        }

        [Fact]
        public async Task InvestigatingAnAlarmInstanceMarksItSo()
        {
            var instance = new AlarmInstance(1, AlarmId, "Door forced", 1, Guid.Empty, "Main entrance", "Active", DateTime.UtcNow, "Door forced open",
                Guid.Empty, DateTime.MinValue, string.Empty, Guid.Empty, DateTime.MinValue, string.Empty, new List<Guid>(), "#FF0000");
            var dialogs = new Mock<IPageDialogService>();
            // The action sheet answers with the localized Investigate label, so it matches the
            // option the view model offers, and MoreCommand follows that path.
            dialogs.Setup(x => x.DisplayActionSheetAsync(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string[]>()))
                .ReturnsAsync(ResourcesProvider.GetString("Str_Investigate"));
            var viewModel = new AlarmInstanceWidgetViewModel(_client, dialogs.Object, Mock.Of<IToastMessageService>(), Mock.Of<ITimeFormatService>(), null);
            await viewModel.SetManagedItem(instance, null);

            viewModel.MoreCommand.Execute();

            Assert.Equal("SourceConditionInvestigating", (string)await FieldAsync(AlarmId, "State", x => (string)x == "SourceConditionInvestigating"));
            // InvestigatedBy must hold the id of the signed-on admin user.
            Assert.Equal(AdminId.ToString(), (string)_store.Get(AlarmId, new[] { "InvestigatedBy" })["InvestigatedBy"]);
        }

        [Fact]
        public void TheAlarmInstanceWidgetOffersTheFurtherActions()
        {
            // A current Application is created only when none exists, so an app set by another
            // test is left in place.
            if (Application.Current == null)
                Application.Current = new Application();
            // The theme is initialized before the widget is built, so its resources are in place
            // when the widget is created.
            new ThemeService(Mock.Of<IPersistentSettingsService>()).Init();
            var viewModel = new AlarmInstanceWidgetViewModel(_client, Mock.Of<IPageDialogService>(), Mock.Of<IToastMessageService>(), Mock.Of<ITimeFormatService>(), null);

            var widget = new AlarmInstanceWidget { BindingContext = viewModel };

            // IElementController exposes LogicalChildren, which reaches the buttons inside
            // QuickTaskContent; one of them must be bound to MoreCommand.
            Assert.Contains(viewModel.MoreCommand, ((IElementController)widget.QuickTaskContent).LogicalChildren.OfType<IconLabelButton>().Select(x => x.Command));
        }

        [Fact]
        public async Task ShowProcedureOpensTheAlarmsProcedurePage()
        {
            if (Application.Current == null)
                Application.Current = new Application();
            var opened = new TaskCompletionSource<WebPage.Parameters>();
            var navigation = new Mock<INavigationService>();
            // The setup matches only a call to WebPage.Id with a null third argument and true
            // last. The callback captures the parameters as WebPage.Parameters, and the call
            // returns a null result.
            navigation.Setup(x => x.NavigateAsync(WebPage.Id, It.IsAny<NavigationParameters>(), null, true))
                .Callback<string, NavigationParameters, bool?, bool>((_, parameters, _, _) => opened.TrySetResult((WebPage.Parameters)parameters)).ReturnsAsync((INavigationResult)null);
            // A plain DryIoc container holds just what the builder's view model needs. The
            // external actions come back as an empty array, so no extra actions appear.
            var container = new Container();
            container.RegisterInstance<IWorkspaceSecurityCenterClient>(_client);
            container.RegisterInstance(navigation.Object);
            container.RegisterInstance(Mock.Of<IMapService>());
            container.RegisterInstance(Mock.Of<IPageDialogService>());
            container.RegisterInstance(Mock.Of<IExternalModuleActionService>(x => x.GetActions(It.IsAny<object>()) == new Lantedor.Mobile.Core.Mvvm.IExternalModuleAction[0]));
            container.Register<AlarmInstanceActionsWidgetViewModel>();
            var builder = new AlarmInstanceActionsWidgetBuilder(container);
            var cache = _client.BuildEntityMonitor();
            // The entity monitor is given the builder's field masks, so the fields the widget
            // reads are cached.
            foreach (var mask in builder.EntityCacheFields)
                cache.AddEntityTypeMask(mask.Key, mask.Value);
            var instance = new AlarmInstance(1, AlarmId, "Door forced", 1, Guid.Empty, "Main entrance", "Active", DateTime.UtcNow, "Door forced open",
                Guid.Empty, DateTime.MinValue, string.Empty, Guid.Empty, DateTime.MinValue, string.Empty, new List<Guid>(), "#FF0000");
            var viewModel = (AlarmInstanceActionsWidgetViewModel)builder.CreateViewModel(new WidgetViewContext(instance, cache));
            await viewModel.SetManagedItem(instance, null);

            // HaveProcedure must already be true before the command runs. The URL and title
            // checked below come from the server's alarm.
            Assert.True(viewModel.HaveProcedure);
            viewModel.ShowProcedureCommand.Execute();

            var page = await opened.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal("https://www.example.com/procedures/door-forced", page.Url);
            Assert.Equal("Door forced's procedure", page.Title);
        }

        [Fact]
        public async Task AHotActionOfTheUserRunsItsMacro()
        {
            var user = await _client.GetEntityAsync<UserEntity>(AdminId);
            // The admin user must have exactly one hot action.
            var action = Assert.Single(await user.GetHotActionsAsync());

            var response = await _client.UserManager.ExecuteHotActionAsync(action.Id);

            Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
            // Runs is read from the store once, with no polling, right after the OK response.
            Assert.Equal(1, (int)_store.Get(MacroId, new[] { "Runs" })["Runs"]);
        }

        [Fact]
        public async Task SelectingAThreatLevelSendsItAndPublishesTheChange()
        {
            if (Application.Current == null)
                Application.Current = new Application();
            var service = new ThreatLevelService(_client, Mock.Of<IPageDialogService>());
            // ThreatLevelService fills its levels in the background; the test waits until at least
            // two are there.
            for (int i = 0; i < 100 && service.ThreatLevels.Count < 2; i++)
                await Task.Delay(50);
            var published = new TaskCompletionSource<bool>();
            // The test instance is the subscriber key. Its payload is a bool, and false is
            // expected here.
            MessagingCenter.Subscribe<ThreatLevelService, bool>(this, "SelectedThreatLevelChange", (sender, reset) => published.TrySetResult(reset));

            Assert.True(await service.SetActiveThreatLevelAsync(ElevatedLevelId));

            Assert.False(await published.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Equal(ElevatedLevelId, service.SelectedThreatLevel.Id);
            // MessagingCenter is process-wide, so the subscription is removed; this line is only
            // reached if the asserts above pass.
            MessagingCenter.Unsubscribe<ThreatLevelService, bool>(this, "SelectedThreatLevelChange");
            service.Dispose();
        }

        /// <summary>
        /// The alarm report of the two alarms of the stand-in, filtered by the alarms saved for the
        /// session; the alarm service answers for the alarms it is asked about.
        /// </summary>
        private async Task<AlarmReportPageViewModel> OpenAlarmReportAsync(List<Guid> filteredAlarms, Mock<IPageDialogService> dialogs, Mock<IAlarmService> alarms)
        {
            // QueryAlarmsAsync builds one instance for each requested id, in the order of
            // alarmEntities rather than ids, numbered from 1. For example, a request for only
            // IntrusionAlarmId gives instance 1 of that alarm. Session Load returns filteredAlarms
            // whatever arguments it gets.
            var alarmEntities = new List<IAlarmEntity> { await _client.GetEntityAsync<AlarmEntity>(AlarmId), await _client.GetEntityAsync<AlarmEntity>(IntrusionAlarmId) };
            alarms.Setup(x => x.GetCurrentUserRelatedAlarms()).ReturnsAsync(alarmEntities);
            alarms.Setup(x => x.MaxResultShown).Returns(100);
            alarms.Setup(x => x.QueryAlarmsAsync(It.IsAny<List<Guid>>(), It.IsAny<bool>())).ReturnsAsync((List<Guid> ids, bool activeOnly) =>
                alarmEntities.Where(x => ids.Contains(x.Id)).Select((x, i) => (IAlarmInstance)new AlarmInstance(i + 1, x.Id, x.Name, 1, Guid.Empty, "Main entrance", "Active",
                    DateTime.UtcNow, "Door forced open", Guid.Empty, DateTime.MinValue, string.Empty, Guid.Empty, DateTime.MinValue, string.Empty, new List<Guid>(), "#FF0000")).ToList());
            var session = new Mock<ISessionData>();
            session.Setup(x => x.Load(It.IsAny<Guid>(), It.IsAny<List<Guid>>())).Returns(filteredAlarms);
            var viewModel = new AlarmReportPageViewModel(Mock.Of<INavigationService>(), _client, Mock.Of<IToastMessageService>(), alarms.Object, dialogs.Object,
                session.Object, Mock.Of<IPersistentSettingsService>());

            await viewModel.InitializeAsync(null);
            // The wait lasts until loading ends, results exist and acknowledging is allowed, at
            // most about five seconds.
            for (int i = 0; i < 100 && (viewModel.IsBusy || viewModel.Results.Count == 0 || !viewModel.CanAcknowledgeAlarms); i++)
                await Task.Delay(50);
            return viewModel;
        }

        [Fact]
        public async Task TheAlarmReportIsNarrowedByItsFilter()
        {
            var alarms = new Mock<IAlarmService>();
            var viewModel = await OpenAlarmReportAsync(new List<Guid> { IntrusionAlarmId }, new Mock<IPageDialogService>(), alarms);

            // Verify checks that exactly the saved filter reached the query.
            alarms.Verify(x => x.QueryAlarmsAsync(It.Is<List<Guid>>(ids => ids.SequenceEqual(new[] { IntrusionAlarmId })), It.IsAny<bool>()));
            Assert.Equal(IntrusionAlarmId, Assert.IsType<AlarmItem>(Assert.Single(viewModel.Results)).AlarmId);
        }

        [Fact]
        public async Task AcknowledgeAllSendsAnAckForEveryAlarmShown()
        {
            var dialogs = new Mock<IPageDialogService>();
            dialogs.Setup(x => x.DisplayAlertAsync(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>())).ReturnsAsync(true);
            // An empty saved filter leaves both alarms in the report.
            var viewModel = await OpenAlarmReportAsync(new List<Guid>(), dialogs, new Mock<IAlarmService>());
            Assert.Equal(2, viewModel.Results.Count);

            viewModel.AckAllCommand.Execute();

            foreach (var id in new[] { AlarmId, IntrusionAlarmId })
            {
                string state = null;
                // Each pass waits first and then reads the state through the client, giving up
                // after about five seconds for each alarm.
                for (int i = 0; i < 100 && state != nameof(AlarmStates.Acked); i++)
                {
                    await Task.Delay(50);
                    state = (await _client.GetEntityAsync<AlarmEntity>(id, "State")).GetField("State");
                }
                Assert.Equal(nameof(AlarmStates.Acked), state);
            }
        }

        [Fact]
        public async Task InMultiSelectModeTheAcknowledgeButtonAcknowledgesTheSelectionOnly()
        {
            // This test always replaces Application.Current with one that has a MainPage before
            // the page is built.
            Application.Current = new Application { MainPage = new ContentPage() };
            new ThemeService(Mock.Of<IPersistentSettingsService>()).Init();
            var dialogs = new Mock<IPageDialogService>();
            dialogs.Setup(x => x.DisplayAlertAsync(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>())).ReturnsAsync(true);
            var viewModel = await OpenAlarmReportAsync(new List<Guid>(), dialogs, new Mock<IAlarmService>());
            // As the app's container does, the view model locator hands the page's drawer its view model.
            Prism.Mvvm.ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) =>
                type == typeof(DrawerViewModel) ? new DrawerViewModel(Mock.Of<Lantedor.Workspace.IWorkspace>(), _client) : Activator.CreateInstance(type));
            // The page hands its list and button the view model as it appears.
            var list = new AlarmReportPage().FindByName<Grid>("_alarmList");
            list.BindingContext = viewModel;
            // The list must hold exactly one Button, and that is the acknowledge button.
            var acknowledge = list.Children.OfType<Button>().Single();

            // Multi-select mode is turned on and only the AlarmId item is selected; the button is
            // pressed once the selection shows up.
            viewModel.ToggleMultiSelectCommand.Execute();
            viewModel.SelectCommand.Execute(viewModel.Results.Cast<AlarmItem>().Single(x => x.AlarmId == AlarmId));
            for (int i = 0; i < 100 && viewModel.SelectedItems.Count == 0; i++)
                await Task.Delay(50);
            acknowledge.Command.Execute(null);

            Assert.Equal(nameof(AlarmStates.Acked), (string)await FieldAsync(AlarmId, "State", x => (string)x == nameof(AlarmStates.Acked)));
            // The test waits until acknowledging has finished, so the check on the unselected
            // alarm comes after every acknowledgement was sent.
            for (int i = 0; i < 100 && viewModel.IsAcknowledgingAlarms; i++)
                await Task.Delay(50);
            Assert.Equal("Active", (string)_store.Get(IntrusionAlarmId, new[] { "State" })["State"]);
        }

        [Fact]
        public async Task AnAlarmInstanceShownAfterAGroupOffersNoOtherInstances()
        {
            // Three instances of the same alarm are created, with ids 1 to 3.
            var instances = Enumerable.Range(1, 3).Select(i => (IAlarmInstance)new AlarmInstance(i, AlarmId, "Door forced", 1, Guid.Empty, "Main entrance", "Active", DateTime.UtcNow, "Door forced open",
                Guid.Empty, DateTime.MinValue, string.Empty, Guid.Empty, DateTime.MinValue, string.Empty, new List<Guid>(), "#FF0000")).ToList();
            var viewModel = new AlarmInstanceActionsWidgetViewModel(_client, Mock.Of<INavigationService>(), null, Mock.Of<IPageDialogService>(), null);
            // Passing the list makes the widget treat it as a group with other instances.
            await viewModel.SetManagedItem(instances, null);
            Assert.True(viewModel.HaveOtherInstances);

            // A single instance set afterwards must clear both the flag and the count left from
            // the group.
            await viewModel.SetManagedItem(instances[0], null);

            Assert.False(viewModel.HaveOtherInstances);
            Assert.Equal(0, viewModel.OtherInstancesCount);
        }

        [Fact]
        public async Task TheAlarmReportOpenedBeforeSignOnCanBeRefreshed()
        {
            // This client is never signed on, so loading fails or finds nothing.
            var client = new WorkspaceSecurityCenterClient(new MobileClient.MobileRegistrationInfo("device-2", "Test phone", "14", "1.0", "Model", "Maker"));
            var viewModel = new AlarmReportPageViewModel(Mock.Of<INavigationService>(), client, Mock.Of<IToastMessageService>(), Mock.Of<IAlarmService>(), Mock.Of<IPageDialogService>(),
                Mock.Of<ISessionData>(), Mock.Of<IPersistentSettingsService>());

            await viewModel.InitializeAsync(null);
            // The wait here is at most 20 passes of 50 ms, about one second.
            for (int i = 0; i < 20 && viewModel.IsBusy; i++)
                await Task.Delay(50);

            Assert.False(viewModel.IsBusy);
            Assert.True(viewModel.RefreshCommand.CanExecute());
            client.Dispose();
        }

        [Fact]
        public async Task RunningAMacroSendsItsRun()
        {
            var viewModel = new MacroWidgetViewModel(_client, Mock.Of<IToastMessageService>(), Mock.Of<IPageDialogService>(), null);
            await viewModel.SetManagedItem(await _client.GetEntityAsync<MacroEntity>(MacroId), null);

            viewModel.RunMacroCommand.Execute();

            // A non-null Runs means the server recorded the run. The header shows the macro's
            // name.
            Assert.Equal(1, (int)await FieldAsync(MacroId, "Runs", x => x != null));
            Assert.Equal("Lock all doors", viewModel.Header);
        }

        [Fact]
        public async Task AMessageSentToAUserIsShownByItsInboxEnvelope()
        {
            // A second client signs on as operator, with its own device id.
            var operatorClient = new WorkspaceSecurityCenterClient(new MobileClient.MobileRegistrationInfo("device-2", "Test phone", "14", "1.0", "Model", "Maker"));
            await operatorClient.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "operator", "operator"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            var received = new TaskCompletionSource<Notification>();
            _client.NotificationReceived += (sender, notification) => received.TrySetResult(notification);

            // The operator sends a message to the admin user, which should reach the admin's
            // client as a notification.
            await (await operatorClient.GetEntityAsync<UserEntity>(AdminId)).SendMessageAsync("Meet me at the lobby", null);
            var mail = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // A message arrives as an action rather than an event, so the action is what gets
            // extracted.
            Assert.True(_client.TryGetActionFromNotification(mail, out var action));
            var envelopes = await new SendMessageEnvelopeBuilder().CreateEnvelopesAsync(_client, null, null, null, mail, action);
            Assert.Equal("Meet me at the lobby", envelopes.Single().SummaryMessage);
            operatorClient.Dispose();
        }

        [Fact]
        public async Task AMessageReplyIsSentToItsSenderAndAnEmptyOneIsRefused()
        {
            var user = await _client.GetEntityAsync<UserEntity>(OperatorId);
            // The envelope is built directly around the operator user with an empty notification,
            // so the reply is addressed to that user.
            var envelope = new SendMessageEnvelope(_client, Mock.Of<IToastMessageService>(), Mock.Of<INavigationService>(), user, new Notification(), new SendMessageAction());
            var viewModel = new MessagePageViewModel(_client, Mock.Of<INavigationService>(), Mock.Of<IPageDialogService>(), null,
                Mock.Of<IToastMessageService>(), null, Mock.Of<ITimeFormatService>(), Mock.Of<ICameraExtractorService>());
            await viewModel.InitializeAsync(new MessagePage.Parameters { Envelope = envelope });

            viewModel.ReplyText = string.Empty;
            // Empty reply text must disable the quick reply; text enables it.
            Assert.False(viewModel.QuickReplyCommand.CanExecute());

            viewModel.ReplyText = "On my way";
            Assert.True(viewModel.QuickReplyCommand.CanExecute());
            viewModel.QuickReplyCommand.Execute();

            // The null-conditional turns a missing Messages field after the timeout into a failed
            // Contains rather than an exception.
            Assert.Contains("On my way", (await FieldAsync(OperatorId, "Messages", x => x != null))?.ToJsonString());
        }
    }
}

/*
 * Drives the incident pages' view models and services end to end against an ASP.NET Core server
 * built in-process by Server.Program, signed on as admin. xUnit makes a new instance for each
 * test, so InitializeAsync builds and starts a fresh server for every test, logs the client on,
 * and wires one IncidentApiService, IncidentEventsReceiver and IncidentProvider that the test then
 * shares. Tests act through view models or commands, then check the outcome through the API or
 * through events pushed by the receiver. Because those outcomes arrive asynchronously, checks poll
 * with Until or await a TaskCompletionSource with a timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Cache;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Data;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Models.Commands;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.MissionControl.Pages.Views;
using Lantedor.Mobile.MissionControl.Services;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Mobile.MissionControl.Widgets;
using Lantedor.Mobile.MissionControl.Widgets.ViewModels;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Lantedor.Tests.AccessControl;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Data;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Caching.Memory;
using Moq;
using Xamarin.Forms;
using Xunit;
using InterfacePages = Lantedor.Mobile.Interfaces.Pages;
using MissionPages = Lantedor.Mobile.MissionControl.Pages.Pages;

namespace Lantedor.Tests.MissionControl
{
    /// <summary>
    /// The incident pages' view models over the incident services against the server stand-in,
    /// signed on as the administrator, with the incident event stream open.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class MissionControlTests : IAsyncLifetime
    {
        /// <summary>
        /// Ids of an incident type named Fire and of an incident the server already holds; tests
        /// that trigger a new incident skip FireIncident when looking for their own in the list of
        /// new incidents.
        /// </summary>
        private static readonly Guid FireType = new Guid("b0000000-0000-4000-8000-000000000020");
        private static readonly Guid FireIncident = new Guid("b0000000-0000-4000-8000-000000000030");
        /// <summary>
        /// The state the incident reaches once placed on hold, checked at the end of the hold test.
        /// </summary>
        private static readonly Guid Parked = new Guid("F397A502-3707-4454-AC50-A86155E7E89F");
        /// <summary>
        /// A Moq mock so tests can set up answers and verify calls; the same object goes to every
        /// view model a test builds.
        /// </summary>
        private readonly Mock<INavigationService> _navigation = new Mock<INavigationService>();
        /// <summary>
        /// Loose mock: toast messages are accepted and dropped, and none are checked through it.
        /// </summary>
        private readonly IToastMessageService _toast = Mock.Of<IToastMessageService>();
        /// <summary>
        /// Set in InitializeAsync and null until it runs, as are the fields below.
        /// </summary>
        private WebApplication _server;
        private LicensedClient _client;
        private IncidentApiService _api;
        private IncidentEventsReceiver _receiver;
        private IncidentProvider _provider;

        public async Task InitializeAsync()
        {
            // Xamarin.Forms must be initialised before view models or views that touch it are
            // built.
            FormsPlatform.Init();
            // Port 0 lets the operating system pick a free port; the real address is read from
            // _server.Urls only after StartAsync has bound it.
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            _client = new LicensedClient(null);
            // The 20-second token makes a stalled logon fail the setup rather than hang the run.
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            _api = new IncidentApiService(_client, _toast);
            _receiver = new IncidentEventsReceiver(_client);
            // One cache shared by the icon service and the provider.
            var cache = new InMemoryCache(new MemoryCache(new MemoryCacheOptions()));
            // The provider takes the receiver, so the incidents it holds can follow events pushed
            // by the server.
            _provider = new IncidentProvider(_api, _client, _receiver, new IncidentIconApiService(_client, cache, _toast),
                new IncidentPriorityService(_client, _toast), new IncidentStateService(_client, _toast), cache);
            // The incident event stream opens.
            await Task.Delay(1000);
        }

        public async Task DisposeAsync()
        {
            // The client is disposed before the server stops, which closes its connections while
            // the server can still answer.
            _client.Dispose();
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        /// <summary>
        /// Polls the condition up to 100 times, 100 ms apart, so about 10 seconds, then asserts it
        /// once more so a timeout fails the test. If the condition turns true on the third check,
        /// the loop ends there and the assert passes.
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                await Task.Delay(100);
            Assert.True(condition());
        }

        [Fact]
        public async Task TriggeringAnIncidentOfATypeSendsItAndItAppearsInTheLatestActivity()
        {
            var types = await new IncidentTypeApiService(_client, _toast).GetIncidentTypes();
            // A type raised by the system alone is not offered.
            Assert.Equal(new[] { "Fire", "Intrusion" }, types.Select(x => x.Name).OrderBy(x => x));
            // The activities builder gets a cache of its own, apart from the provider's.
            var cache = new InMemoryCache(new MemoryCache(new MemoryCacheOptions()));
            var activities = new ActivitiesBuilderService(_client, new IncidentStateService(_client, _toast), cache,
                new IncidentPriorityService(_client, _toast), new IncidentProceduresService(_client, _toast), _api);
            // The page listens on the shared receiver, so an incident created later shows in its
            // activity groups without reloading.
            var latest = new LatestActivityPageViewModel(_navigation.Object, new IncidentEventsService(_client, _toast), activities, _receiver);
            var trigger = new IncidentTriggerPageViewModel(_navigation.Object, Mock.Of<IAllowedEntityTypeService>(), _api,
                Mock.Of<IGeolocationService>(), _toast, _client, Mock.Of<IPersistentSettingsService>());
            // Empty parameters: the page opens with no location.
            await trigger.OnNavigatedTo(new MissionPages.IncidentTrigger.Parameters());

            // The trigger button comes on as the type is picked.
            bool enabled = false;
            // Subscribed before the type is picked, so the handler records CanExecute as it stands
            // right after the change.
            trigger.TriggerCommand.CanExecuteChanged += delegate { enabled = ((System.Windows.Input.ICommand)trigger.TriggerCommand).CanExecute(null); };
            trigger.SelectedIncidentType = new IncidentTypeItem(FireType, "Fire", null, null, false);
            Assert.True(enabled);
            // A whitespace-only comment, checked below to be left out of what is sent.
            trigger.Comment = "  ";
            trigger.TriggerCommand.Execute();

            // The created activity reaches the page only through the event stream, hence the wait.
            await Until(() => latest.ActivityGroups.SelectMany(g => g).Any());
            Assert.Equal(ActivityType.IncidentCreated, latest.ActivityGroups.SelectMany(g => g).Single().ActivityType);
            // Lists up to 10 incidents in the New state; the seeded FireIncident is one of them,
            // so it is excluded to single out the triggered one.
            var (_, incidents) = await _api.GetIncidents(new[] { StateGuids.New }, 10);
            var triggered = Assert.Single(incidents, x => x.Id != FireIncident);
            Assert.Equal(FireType, triggered.TypeId);
            // A blank comment is not sent: the incident holds its creation alone.
            var (_, events) = await new IncidentEventsService(_client, _toast).GetEvents(triggered.Id, 0, 10);
            Assert.Equal(IncidentEventType.Created, Assert.Single(events).Type);

            // A comment goes with the next one.
            var commented = new TaskCompletionSource<CommentAddedEvent>();
            // Registered before the second trigger so its comment event cannot be missed;
            // TrySetResult keeps only the first comment event that arrives.
            _receiver.IncidentEventReceived += (sender, incidentEvent) =>
            {
                if (incidentEvent is CommentAddedEvent added)
                    commented.TrySetResult(added);
            };
            trigger.Comment = "Smoke on the stairs";
            trigger.TriggerCommand.Execute();
            // Fails with a timeout after 10 seconds if no comment event comes.
            var comment = await commented.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal("Smoke on the stairs", comment.Comment);
            // The comment belongs to a third incident, neither the seeded one nor the one
            // triggered first.
            Assert.DoesNotContain(comment.IncidentId, new[] { FireIncident, triggered.Id });
        }

        [Fact]
        public async Task ChoosingNoneOnTheTriggerPageShowsNoLocationAndTriggersWithNone()
        {
            var trigger = new IncidentTriggerPageViewModel(_navigation.Object, Mock.Of<IAllowedEntityTypeService>(), _api,
                Mock.Of<IGeolocationService>(), _toast, _client, Mock.Of<IPersistentSettingsService>());
            // Opens the page at an entity location, whose name the page shows.
            await trigger.OnNavigatedTo(new MissionPages.IncidentTrigger.Parameters
            {
                Location = new IncidentLocation(new Guid("d0000000-0000-4000-8000-000000000002")), EntityName = "Server room"
            });
            Assert.Equal("Server room", trigger.LocationName);

            // Choosing none clears the location before the trigger runs.
            trigger.ChooseNoneCommand.Execute();
            trigger.SelectedIncidentType = new IncidentTypeItem(FireType, "Fire", null, null, false);
            trigger.TriggerCommand.Execute();
            // IsBusy turning false marks the end of the trigger command.
            await Until(() => !trigger.IsBusy);

            Assert.Empty(trigger.LocationName);
            var (_, incidents) = await _api.GetIncidents(new[] { StateGuids.New }, 10);
            // The new incident has no location entity, either because it has no location or
            // because that location has no entity.
            Assert.Null(Assert.Single(incidents, x => x.Id != FireIncident).Location?.EntityId);
        }

        [Fact]
        public async Task TheIncidentWidgetShowsTheLatestActivityAndOpensItsPage()
        {
            // An app with the theme and the time format that the activity's view reads.
            AccessControlTestApp.Start(_client);
            // The activities builder the widget uses to build the activity it shows.
            var activities = new ActivitiesBuilderService(_client, new IncidentStateService(_client, _toast), new InMemoryCache(new MemoryCache(new MemoryCacheOptions())),
                new IncidentPriorityService(_client, _toast), new IncidentProceduresService(_client, _toast), _api);
            // Collaborators the test does not exercise are loose mocks or null.
            var viewModel = new IncidentOverviewWidgetViewModel(_client, Mock.Of<IAlarmService>(), Mock.Of<IIncidentActionsService>(), Mock.Of<IPageDialogService>(),
                _provider, _navigation.Object, Mock.Of<IMapService>(), Mock.Of<IWorkspace>(), null, _api, new IncidentEventsService(_client, _toast), activities, _receiver);
            // Setting BindingContext lets the widget build its layout from the view model.
            var widget = new IncidentOverviewWidget { BindingContext = viewModel };
            // The widget manages the seeded incident, fetched from the server; privileges are
            // passed as null.
            await viewModel.SetManagedItem(new IncidentItem(await _api.GetIncident(FireIncident)), null);

            // Releasing ownership makes the server push an ownership event, which the widget
            // should pick up as its latest activity.
            await _api.SendIncidentCommand(new ReleaseOwnershipCommand(FireIncident));

            // The latest activity is the last part of the widget: its title and the activity,
            // shown as a release of the ownership.
            var latest = (StackLayout)((StackLayout)widget.QuickTaskContent).Children.Last();
            var items = (StackLayout)latest.Children[1];
            // The activity arrives through the event stream, so the test waits for its view to be
            // added.
            await Until(() => items.Children.Count == 1);
            Assert.Equal(ActivityType.OwnershipChanged, ((ActivityItem)items.Children[0].BindingContext).ActivityType);
            // The activity view has two children: the first hidden and the second shown.
            Assert.Equal(new[] { false, true }, ((Layout<View>)items.Children[0]).Children.Select(x => x.IsVisible));
            ((TapGestureRecognizer)latest.GestureRecognizers.Single()).SendTapped(latest);
            // Tapping the section must open the latest activity page for this incident, with null
            // as the third argument and true as the last.
            _navigation.Verify(n => n.NavigateAsync(MissionPages.LatestActivity.Id, It.Is<MissionPages.LatestActivity.Parameters>(p => p.IncidentId == FireIncident), null, true));
        }

        [Fact]
        public async Task TheStateAndThePriorityChangeToTheValuesPicked()
        {
            // The value picker answers with the value of the name asked for.
            string pick = null;
            // Stands in for the value picker page: it marks as selected the value whose
            // DisplayName equals pick and returns the same list. pick is read at call time, so one
            // setup serves both the state and the priority action.
            _navigation.Setup(n => n.NavigateAsyncWithResult(InterfacePages.ValueSelection.Id, It.IsAny<TaskCompletionNavigationParameters<IList<IValueSelection>>>(), true))
                .Returns<string, TaskCompletionNavigationParameters<IList<IValueSelection>>, bool>((id, parameters, animated) =>
                {
                    var values = ((InterfacePages.ValueSelection.Parameters)parameters).PossibleValues;
                    foreach (var value in values)
                        value.IsSelected = value.DisplayName == pick;
                    return Task.FromResult(Mock.Of<INavigationResult<IList<IValueSelection>>>(r => r.Result == values));
                });
            // The actions service uses the mocked navigation through a real ValueSelectionService.
            var service = new IncidentActionsService(_navigation.Object, _api, _client, new ValueSelectionService(_navigation.Object), Mock.Of<IPageDialogService>(),
                new IncidentPriorityService(_client, _toast), new IncidentStateService(_client, _toast));
            // The provider loads its incidents before one is fetched from it.
            await _provider.Initialize();
            var actions = await service.GetActions(await _provider.Get(FireIncident));

            pick = "Solved";
            // Actions are found by their localized labels, so the lookup follows the resource
            // text.
            actions.Single(a => a.DisplayName == ResourcesProvider.GetString("STE_LABEL_CHANGE_STATE")).Execute();
            // Single also checks that the provider holds only one incident.
            await Until(() => _provider.Incidents.Single().StateName == "Solved");
            pick = "Low";
            actions.Single(a => a.DisplayName == ResourcesProvider.GetString("STE_LABEL_CHANGE_PRIORITY")).Execute();
            await Until(() => _provider.Incidents.Single().PriorityName == "Low");
        }

        [Fact]
        public async Task AProcedureIsWalkedStepByStepWithAChoice()
        {
            // A page view model over the real procedures service and the shared provider.
            var viewModel = new ProceduresPageViewModel(_navigation.Object, new IncidentProceduresService(_client, _toast), _provider, _api,
                Mock.Of<IPageDialogService>(), _client);

            // The incident starts at its procedure's first step, which is a done list; no option
            // is selected yet, so the choice cannot be confirmed.
            await viewModel.OnNavigatedTo(new MissionPages.Procedures.Parameters(FireIncident));
            Assert.Equal("Call the services", viewModel.Name);
            Assert.Equal(ProcedureChoiceMode.DoneList, viewModel.ProcedureChoiceMode);
            Assert.False(viewModel.CanConfirmChoice);

            // Selecting the second option makes the step answerable.
            viewModel.SelectOptionCommand.Execute(viewModel.Options[1]);
            viewModel.Comment = "Called at once";
            viewModel.DoneChoiceCommand.Execute();
            // The server moves the incident to its next step, and the page follows.
            await Until(() => viewModel.Name == "Check the area");
            Assert.Equal(ProcedureChoiceMode.YesNo, viewModel.ProcedureChoiceMode);

            // Yes moves the incident to the last step, which needs a comment.
            viewModel.YesChoiceCommand.Execute();
            await Until(() => viewModel.Name == "Write the report");
            Assert.Equal(ProcedureChoiceMode.DoneAlone, viewModel.ProcedureChoiceMode);
            Assert.True(viewModel.IsCommentRequired);

            // Without its required comment the step is not answered.
            viewModel.DoneChoiceCommand.Execute();
            // Nothing visible changes when the answer is not sent, so the test waits a fixed half
            // second before checking.
            await Task.Delay(500);
            // The incident's current step is still the step waiting for its comment.
            Assert.Equal(new Guid("b0000000-0000-4000-8000-000000000016"), (await _api.GetIncident(FireIncident)).CurrentStepId);
        }

        [Fact]
        public async Task NoAnswersNoWhenTheStepListsNoBeforeYes()
        {
            // Completes the first step with one of its options, which brings the incident to the
            // yes-or-no step.
            await _api.SendIncidentCommand(new AnswerProcedureStepCommand(FireIncident, ProcedureStepActionType.Complete, new Guid("b0000000-0000-4000-8000-000000000013"), ""));
            // The same procedure, its options in the other order.
            var served = new IncidentProceduresService(_client, _toast);
            var procedures = new Mock<IIncidentProceduresService>();
            // Wraps the real service and returns each step with its options in reverse, so No is
            // listed before Yes.
            procedures.Setup(p => p.Get(It.IsAny<Guid>(), It.IsAny<int>())).Returns<Guid, int>(async (id, revision) =>
            {
                var procedure = await served.Get(id, revision);
                return new Procedure(procedure.Id, procedure.Revision, procedure.Steps.Select(s =>
                    new ProcedureStep(s.Id, s.Name, s.Instructions, s.Options.Reverse().ToList(), s.IsSkippable, s.IsCommentRequired, s.IsFirstStep)));
            });
            var viewModel = new ProceduresPageViewModel(_navigation.Object, procedures.Object, _provider, _api,
                Mock.Of<IPageDialogService>(), _client);
            await viewModel.OnNavigatedTo(new MissionPages.Procedures.Parameters(FireIncident));
            // The mode is still yes-or-no although the options are in the other order.
            Assert.Equal(ProcedureChoiceMode.YesNo, viewModel.ProcedureChoiceMode);

            viewModel.NoChoiceCommand.Execute();
            // No leads back to the first step.
            await Until(() => viewModel.Name == "Call the services");
        }

        [Fact]
        public async Task AnIncidentTriggeredAtAPlaceOfTheMapShownIsAtTheMapsArea()
        {
            // The map the mocked map service reports as currently shown.
            var campus = new Guid("80000000-0000-4000-8000-000000000001");
            var maps = Mock.Of<IMapService>(m => m.CurrentContext == Mock.Of<IMapContext>(c => c.MapId == campus));
            // The trigger service gets the real client and the mocked map service.
            var service = new IncidentTriggerService(_client, _navigation.Object, maps);

            // A location given only by coordinates.
            await service.NavigateToTriggerIncident(new IncidentLocation(45.5, -73.6));

            // The service opened exactly one page; argument 1 of that call is its parameters.
            var parameters = (MissionPages.IncidentTrigger.Parameters)_navigation.Invocations.Single().Arguments[1];
            // The service filled in the entity the server places at that point of the shown map,
            // and kept the coordinates.
            Assert.Equal(new Guid("e0000000-0000-4000-8000-000000000003"), parameters.Location.EntityId);
            Assert.Equal(45.5, parameters.Location.Latitude);
        }

        [Fact]
        public async Task EachAnsweredStepShowsInTheLatestActivityInItsLayout()
        {
            // Three answers in order: complete with an option and a comment, skip with a comment,
            // then back to the previous step.
            await _api.SendIncidentCommand(new AnswerProcedureStepCommand(FireIncident, ProcedureStepActionType.Complete, new Guid("b0000000-0000-4000-8000-000000000013"), "Called at once"));
            await _api.SendIncidentCommand(new AnswerProcedureStepCommand(FireIncident, ProcedureStepActionType.Skip, Guid.Empty, "Too much smoke"));
            await _api.SendIncidentCommand(new AnswerProcedureStepCommand(FireIncident, ProcedureStepActionType.Previous, Guid.Empty, ""));
            var activities = new ActivitiesBuilderService(_client, new IncidentStateService(_client, _toast), new InMemoryCache(new MemoryCache(new MemoryCacheOptions())),
                new IncidentPriorityService(_client, _toast), new IncidentProceduresService(_client, _toast), _api);
            // Opened after the answers, so the page loads them as past events rather than live
            // ones.
            var latest = new LatestActivityPageViewModel(_navigation.Object, new IncidentEventsService(_client, _toast), activities, _receiver);
            await latest.OnNavigatedTo(new MissionPages.LatestActivity.Parameters(FireIncident));

            // Each answer's texts as its layout shows them, the time aside.
            string[] Shown(ActivityItem item)
            {
                // The selector picks each item's layout; CreateContent builds that view.
                var view = (View)latest.ActivitiesTemplateSelector.SelectTemplate(item, null).CreateContent();
                // Binding the item fills in the labels' texts.
                view.BindingContext = item;
                var texts = new List<string>();
                void Walk(Element element)
                {
                    // Labels are collected depth-first in layout order.
                    if (element is Label label)
                        texts.Add(label.Text);
                    foreach (var child in ((IElementController)element).LogicalChildren)
                        Walk(child);
                }
                Walk(view);
                // Drops the label at index 1, the time, which changes from run to run.
                return texts.Where((text, i) => i != 1).ToArray();
            }
            // Reverse puts the answers in the order they were sent, so answers[0] is the
            // completion.
            var answers = latest.ActivityGroups.SelectMany(g => g).Where(a => a.ActivityType == ActivityType.ProcedureStepAnswered).Reverse().Select(Shown).ToList();

            // A completion shows the option chosen and, when one was given, the comment.
            Assert.Equal(new[] { "Complete", "admin", "Call the services", "Fire brigade", ResourcesProvider.GetString("STE_LABEL_AND_COMMENT"), "Called at once" }, answers[0]);
            // A skip has no option, so the comment follows the step name directly.
            Assert.Equal(new[] { "Skip", "admin", "Check the area", ResourcesProvider.GetString("STE_LABEL_WITH_COMMENT"), "Too much smoke" }, answers[1]);
            // Going back shows the step gone back to.
            Assert.Equal(new[] { "Previous", "admin", "Check the area" }, answers[2]);
        }

        [Fact]
        public void TheProceduresPageLetsGoOfTheKeyboardOnceClosed()
        {
            // Registered in DependencyService before the page is built so the page resolves this
            // mock.
            var keyboard = new Mock<IKeyboardService>();
            Xamarin.Forms.DependencyService.RegisterSingleton(keyboard.Object);

            // Prism's page destroy runs the page's cleanup.
            Prism.Common.PageUtilities.DestroyPage(new ProceduresPage());

            // Each keyboard event must be unsubscribed exactly once.
            keyboard.VerifyRemove(k => k.KeyboardShowed -= It.IsAny<EventHandler>(), Times.Once());
            keyboard.VerifyRemove(k => k.KeyboardWillShow -= It.IsAny<EventHandler>(), Times.Once());
        }

        [Fact]
        public void AnIncidentReadKeepsItsRecipientsMode()
        {
            // RecipientsMode is given by its name as a string, which Json.NET maps to the enum
            // member.
            var incident = Newtonsoft.Json.JsonConvert.DeserializeObject<Incident>(@"{ ""Id"": ""b0000000-0000-4000-8000-000000000030"", ""Name"": ""Fire"", ""RecipientsMode"": ""Specific"" }");

            // The item built from the incident must keep that mode.
            Assert.Equal(RecipientsMode.Specific, new IncidentItem(incident).RecipientMode);
        }

        [Fact]
        public async Task AnIncidentIsPlacedOnHoldForTheChosenTime()
        {
            var wentBack = new TaskCompletionSource<bool>();
            // The page goes back once the hold is sent; that call completes the wait.
            _navigation.Setup(n => n.GoBackAsync(null, null, true)).Callback(() => wentBack.TrySetResult(true)).ReturnsAsync((INavigationResult)null);
            var viewModel = new PlaceOnHoldPageViewModel(_navigation.Object, _api);
            await viewModel.OnNavigatedTo(new PlaceOnHoldParameters(FireIncident));
            // No time chosen: the command cannot run.
            Assert.False(viewModel.PlaceOnHoldCommand.CanExecute());

            // Asks for a hold of 2 hours.
            viewModel.SelectedTimeUnit = DurationUnit.Hours;
            viewModel.Value = 2;
            viewModel.PlaceOnHoldCommand.Execute();
            await wentBack.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // Read back from the server: the incident is now in the on-hold state.
            Assert.Equal(Parked, (await _api.GetIncident(FireIncident)).StateId);
        }

        [Fact]
        public async Task TheEventStreamOpensAgainOnceSignedOffAndOnAgain()
        {
            // The stream stops once: the handlers after it still hear that the user signed off.
            var states = new List<LogonState>();
            // Registered before the logoff so every state change is recorded.
            _client.LogonStateChanged += (sender, args) => states.Add(args.State);
            await _client.LogoffAsync();
            // Exactly these two states, in this order, each once.
            Assert.Equal(new[] { LogonState.LoggingOff, LogonState.LoggedOff }, states);
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            // Gives the event stream time to reopen after the new logon.
            await Task.Delay(1000);
            var received = new TaskCompletionSource<IncidentEvent>();
            // Any incident event will do; only the first one is kept.
            _receiver.IncidentEventReceived += (sender, incidentEvent) => received.TrySetResult(incidentEvent);

            await _api.SendIncidentCommand(new AddCommentCommand(FireIncident, "Back on"));

            // The event pushed for the new comment proves the stream is open again.
            Assert.Equal(IncidentEventType.CommentAdded, (await received.Task.WaitAsync(TimeSpan.FromSeconds(10))).Type);
        }

        [Fact]
        public async Task ACommandTheServerRefusesGivesNoIncidentAndTellsWhy()
        {
            // A mock of its own so the toast can be verified.
            var toast = new Mock<IToastMessageService>();
            // An API service that reports errors through that toast.
            var api = new IncidentApiService(_client, toast.Object);

            // The incident stands at the first step of its procedure: there is none to go back to.
            Assert.Null(await api.SendIncidentCommand(new AnswerProcedureStepCommand(FireIncident, ProcedureStepActionType.Previous, Guid.Empty, "")));

            // The toast must end with the localized bad request message; anything may come before
            // it.
            toast.Verify(t => t.DisplayLongToast(It.Is<string>(m => m.EndsWith(ResourcesProvider.GetString("STE_MESSAGE_ERROR_INCIDENT_COMMAND_BAD_REQUEST")))));
        }
    }
}

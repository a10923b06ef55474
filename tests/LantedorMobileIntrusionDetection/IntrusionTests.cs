/*
 * Runs the intrusion module's drawer widgets and map views against an in-process ASP.NET Core
 * server whose EntityStore holds the entities. Before each test the server starts on a loopback
 * port, an AutoVuClient logs on as admin, and the workspace app starts with the intrusion Module
 * and loads its modules; DisposeAsync releases them in reverse. Widgets come from a
 * DrawerViewModel given the selected entity, and actions run through their commands. Results are
 * checked both on the widget and in the server's store, through Until, because both change
 * asynchronously after a command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection;
using Lantedor.Mobile.IntrusionDetection.Components.Widgets.ViewModel;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Mobile.IntrusionDetection.Maps;
using Lantedor.Mobile.IntrusionDetection.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Themes;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Lantedor.Tests.AutoVu;
using Lantedor.Tests.MobileCore;
using Lantedor.Tests.Workspace;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Maps.Views;
using Lantedor.Workspace.Events;
using Lantedor.Workspace.RestWrappers.Enumerations;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Moq;
using Prism.DryIoc;
using Xunit;

namespace Lantedor.Tests.IntrusionDetection
{
    /// <summary>
    /// The intrusion widgets as the drawer builds them for a selected entity, and the intrusion
    /// views on the map, against the server stand-in, signed on as the administrator, with the
    /// module loaded on a system whose features are all on.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class IntrusionTests : IAsyncLifetime
    {
        /// <summary>
        /// The server's store must hold entities under these ids; the tests read and change them
        /// there directly.
        /// </summary>
        private static readonly Guid AreaId = new Guid("f0000000-0000-4000-8000-000000000001");
        private static readonly Guid AreaInAlarmId = new Guid("f0000000-0000-4000-8000-000000000002");
        private static readonly Guid InputId = new Guid("10000000-0000-4000-8000-000000000001");
        private static readonly Guid OutputId = new Guid("20000000-0000-4000-8000-000000000001");
        private static readonly Guid InputCameraId = new Guid("c0000000-0000-4000-8000-000000000003");
        private WebApplication _server;
        private AutoVuClient _client;
        private WorkspaceTestApp _app;

        /// <summary>
        /// Resolved from the server's own service provider, so a change made here reaches the same
        /// store that answers the client's requests.
        /// </summary>
        private global::Server.EntityStore Store => _server.Services.GetRequiredService<global::Server.EntityStore>();

        public async Task InitializeAsync()
        {
            // Port 0 lets the system choose a free port; the address actually bound is read back
            // from _server.Urls once the server has started.
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            _client = new AutoVuClient(WorkspaceTestApp.Licence(new { }));
            // The token cancels the logon after twenty seconds, so a server that never answers
            // fails the setup instead of hanging it.
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            _app = WorkspaceTestApp.StartOn(_client, typeof(Module));
            _app.Resources.MergedDictionaries.Add(new ThemeLight());
            // Registered in the app's DryIoc container before LoadModulesAsync, so it is already
            // there when the modules load.
            _app.Container.GetContainer().Register<ICameraExtractorService, CameraExtractorService>();
            await ((MobileWorkspace)_app.Workspace).LoadModulesAsync();
        }

        public async Task DisposeAsync()
        {
            _client.Dispose();
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        /// <summary>
        /// Waits up to ten seconds for the condition.
        /// </summary>
        private static async Task<bool> Until(Func<bool> condition)
        {
            // 100 tries of 100 ms, with one more check after the loop, so a condition that turns
            // true during the last delay still counts; one true after 3.2 s returns at about the
            // 33rd check.
            for (int i = 0; i < 100 && !condition(); i++)
                await Task.Delay(100);
            return condition();
        }

        /// <summary>
        /// The drawer showing the entity selected.
        /// </summary>
        private async Task<DrawerViewModel> DrawerAsync(object entity)
        {
            var drawer = new DrawerViewModel(_app.Workspace, _client);
            // An empty handler gives DrawerPlaceholderRequested a subscriber while the selection
            // is set.
            drawer.DrawerPlaceholderRequested += delegate { };
            // The selection goes in as a one-item list; a false answer fails here, before any
            // widget is read.
            Assert.True(await drawer.SetRequestedAsync(new List<object> { entity }));
            return drawer;
        }

        /// <summary>
        /// The one widget the drawer shows for the entity selected.
        /// </summary>
        private async Task<T> OpenAsync<T>(object entity)
        {
            // Only the first widget is taken, and IsType fails unless it is exactly T, so a
            // derived type does not pass.
            return Assert.IsType<T>((await DrawerAsync(entity)).DrawerContext.WidgetViewModels.First());
        }

        [Fact]
        public async Task ArmingAnAreaFromItsWidgetArmsItAndTheArmedAreaIsDisarmedFromItsWidget()
        {
            var widget = await OpenAsync<IntrusionAreaWidgetViewModel>(await _client.GetEntityAsync<IntrusionAreaEntity>(AreaId));
            Assert.False(widget.IsAreaArmed);
            // The actions are filled in asynchronously after the widget opens, so the test waits
            // for the arm command to appear.
            Assert.True(await Until(() => widget.SecondaryActions.Contains(widget.ArmAreaCommand)));

            widget.ArmAreaCommand.Execute();

            Assert.True(await Until(() => widget.IsAreaArmed));
            Assert.Equal(ArmingStateId.FullyArmed, widget.ArmingStateId);
            Assert.False(widget.IsBusy);
            // The arming lands in the server's store, where ArmingState is read as a string from
            // the stored JSON.
            Assert.Equal("FullyArmed", (string)Store.Get(AreaId)["ArmingState"]);
            // Once the area is armed, disarm may be either the primary action or a secondary one,
            // so both are searched, and arm must be in neither.
            Assert.True(await Until(() => widget.SecondaryActions.Append(widget.PrimaryAction).Contains(widget.DisarmAreaCommand)));
            Assert.DoesNotContain(widget.ArmAreaCommand, widget.SecondaryActions.Append(widget.PrimaryAction));

            widget.DisarmAreaCommand.Execute();

            Assert.True(await Until(() => !widget.IsAreaArmed));
            Assert.Equal("Disarmed", (string)Store.Get(AreaId)["ArmingState"]);
        }

        [Fact]
        public async Task BypassingAnInputFromItsWidgetBypassesItAndTheWidgetShowsItBypassed()
        {
            var widget = await OpenAsync<InputWidgetViewModel>(await _client.GetEntityAsync<IIntrusionInputDeviceEntity>(InputId));
            Assert.True(widget.BypassCanExecute);
            Assert.False(widget.IsBypassed);

            // The requested value is set before the command runs; with true, the command leads to
            // BypassedState Bypassed in the store.
            widget.IsBypassedRequested = true;
            widget.BypassCommand.Execute();

            Assert.True(await Until(() => widget.IsBypassed));
            Assert.Equal("Bypassed", (string)Store.Get(InputId)["BypassedState"]);
        }

        [Fact]
        public async Task AnInputsWidgetShowsItsStateAndTheAreaOfItsUnitThatHoldsIt()
        {
            // The store changes before the widget opens, so the widget reads Trouble on its first
            // load rather than from an update.
            Store.Change(InputId, new JsonObject { ["InputState"] = "Trouble" });

            var widget = await OpenAsync<InputWidgetViewModel>(await _client.GetEntityAsync<IIntrusionInputDeviceEntity>(InputId));

            Assert.Equal(InputStateId.Trouble, widget.InputWrapper.InputStateId);
            // The null-conditional turns a missing area into a failed comparison with AreaId
            // instead of an exception.
            Assert.Equal(AreaId, widget.InputArea?.Id);
        }

        [Fact]
        public async Task AnInputsDrawerOpenedFromTheMapFindsTheInputsCamerasForItsSecondaryWidgets()
        {
            // The IMapObject is set up as a Device linked to the input, the shape a map object
            // takes when it points at an entity.
            var mapObject = new DeviceMapObject(Guid.NewGuid(), Mock.Of<IMapObject>(m => m.Type == EntityTypeId.Device && m.Link == InputId), InputId);
            mapObject.SetEntity(await _client.GetEntityAsync<Entity>(InputId));
            var drawer = await DrawerAsync(mapObject);

            // Secondary entities are asked for by map object, not entity, so the drawer must
            // follow the map object to the input and then to its camera.
            var cameras = await drawer.DrawerContext.GetSecondaryEntitiesAsync(new List<object> { mapObject });

            Assert.Equal(InputCameraId, Assert.IsAssignableFrom<ICameraEntity>(Assert.Single(cameras)).Id);
        }

        [Fact]
        public async Task AnAreaAtRestOffersNoAcknowledgeOrSilenceWhileAnAreaInAlarmDoes()
        {
            var atRest = await OpenAsync<IntrusionAreaWidgetViewModel>(await _client.GetEntityAsync<IntrusionAreaEntity>(AreaId));
            var inAlarm = await OpenAsync<IntrusionAreaWidgetViewModel>(await _client.GetEntityAsync<IntrusionAreaEntity>(AreaInAlarmId));
            // Both widgets fill PrimaryAction asynchronously, so the comparisons wait until both
            // are set.
            Assert.True(await Until(() => atRest.PrimaryAction != null && inAlarm.PrimaryAction != null));

            Assert.Equal(atRest.TriggerAlarmCommand, atRest.PrimaryAction);
            Assert.DoesNotContain(atRest.AcknowledgeAlarmCommand, atRest.SecondaryActions);
            Assert.DoesNotContain(atRest.SilenceAlarmCommand, atRest.SecondaryActions);
            Assert.Equal(inAlarm.AcknowledgeAlarmCommand, inAlarm.PrimaryAction);
            Assert.Contains(inAlarm.SilenceAlarmCommand, inAlarm.SecondaryActions);
        }

        [Fact]
        public async Task TriggeringAnOutputFromItsWidgetTurnsItOnAndTheWidgetShowsIt()
        {
            var widget = await OpenAsync<OutputWidgetViewModel>(await _client.GetEntityAsync<IOutputDeviceEntity>(OutputId));
            Assert.True(widget.IsTriggerCommandEnabled);

            // The command takes the behaviour to apply, identified by Guids.ActiveOutputBehavior.
            widget.TriggerOutputCommand.Execute(new OutputBehavior { OutputBehaviorId = Guids.ActiveOutputBehavior, Name = "Active" });

            Assert.True(await Until(() => widget.OutputStateId == OutputStateId.On));
            Assert.False(widget.IsBusy);
            Assert.Equal("On", (string)Store.Get(OutputId)["OutputState"]);
        }

        [Fact]
        public async Task AnOutputsObjectOnTheMapOpensTheOutputsWidget()
        {
            // The map prefetches the object's entity with the default fields alone, its device
            // type left out.
            var mapObject = new DeviceMapObject(Guid.NewGuid(), Mock.Of<IMapObject>(m => m.Type == EntityTypeId.Device && m.Link == OutputId), OutputId);
            mapObject.SetEntity(await _client.GetEntityAsync<Entity>(OutputId));

            var widget = await OpenAsync<OutputWidgetViewModel>(mapObject);

            // After the widget opens, the map object's entity reads AlarmPanelOutput as its device
            // type, which the prefetch had left out.
            Assert.Equal("AlarmPanelOutput", ((IDeviceEntity)mapObject.Entity).DeviceType);
            Assert.True(widget.IsTriggerCommandEnabled);
        }

        [Fact]
        public async Task AnInputsAlarmReachesItsViewOnTheMap()
        {
            // The platform draws the icons.
            _app.Container.GetContainer().RegisterInstance(Mock.Of<IScFontIconService>());
            // Assert.Single fails unless the loaded modules add exactly one map object provider;
            // its UniqueId is given to the map object built next.
            var provider = Assert.Single(_app.Workspace.Components.Get<IMapObjectProvider>());
            var mapObject = new DeviceMapObject(provider.UniqueId, Mock.Of<IMapObject>(m => m.Type == EntityTypeId.Device && m.Link == InputId), InputId);
            var views = await Assert.Single(_app.Workspace.Components.Get<IMapObjectViewBuilder>()).CreateViewsAsync(new[] { mapObject });
            var view = Assert.IsAssignableFrom<IHaloMapObjectView>(Assert.Single(views));
            Assert.False(view.HaloVisible);
            StateUiPayload published = null;
            _app.Container.GetContainer().Resolve<IEventAggregator>().GetEvent<StateUiUpdateEvent>().Subscribe(payload => published = payload, true);

            // Only the store changes; the test then waits for the state update that the module
            // publishes in answer.
            Store.Change(InputId, new JsonObject { ["AlarmState"] = "Alarm" });

            Assert.True(await Until(() => published != null));
            // The payload is applied here by the test: it keeps the views it affects out of those
            // given and applies its data to them, which must show the halo.
            published.Data.ApplyToAffectedViews(published.FilterViews(views.Cast<IEntityMapObjectView>()));
            Assert.True(view.HaloVisible);
        }

        /// <summary>
        /// A map object whose entity could not be downloaded is tried again when it is shown again.
        /// </summary>
        [Fact]
        public async Task AnInputWhoseDownloadFailedIsListenedToWhenShownAgain()
        {
            var input = await _client.GetEntityAsync<Entity>(InputId);
            var downloader = new Mock<IIntrusionEntityDownloader>();
            var attempts = 0;
            // The first download fails with TimeoutException; later ones answer the input for any
            // id list holding InputId and nothing otherwise.
            downloader.Setup(d => d.GetEntitiesAsync(It.IsAny<IEnumerable<Guid>>())).Returns((IEnumerable<Guid> ids) => ++attempts == 1
                ? Task.FromException<IEnumerable<IEntity>>(new TimeoutException())
                : Task.FromResult<IEnumerable<IEntity>>(ids.Contains(InputId) ? new IEntity[] { input } : new IEntity[0]));
            var notifier = new Mock<IIntrusionEntityStateChangeNotifier>();
            var synchronizer = new IntrusionDetectionMapObjectViewSynchronizer(_client, new EntityMapObjectTracker(), notifier.Object,
                Mock.Of<IIntrusionEntityStateChangeHandlerAggregator>(), downloader.Object);
            var mapObjectId = Guid.NewGuid();
            var mapObject = Mock.Of<IMapObject>(m => m.GuidValue == mapObjectId && m.Link == InputId);

            // The same map object is tracked twice: the first time its download fails, the second
            // time it must be downloaded again and passed on.
            await synchronizer.KeepTrackOfAsync(mapObject);
            await synchronizer.KeepTrackOfAsync(mapObject);

            // Verify without Times accepts one or more calls; since the first download fails, the
            // call must come from the second tracking.
            notifier.Verify(n => n.ListenToAsync(It.Is<IEnumerable<IEntity>>(entities => entities.Contains(input))));
        }
    }
}

/*
 * Tests the mobile Windows app's Xamarin.Forms controls, page view models and services one at a
 * time, with Moq mocks for navigation, dialogs, the device, the REST client and the workspace.
 * xUnit builds a new class instance for each test, so the constructor sets up the Forms platform
 * before every test. Static helpers at the end build entities from JSON fields, mock entity items
 * and an entity browser on a mocked client. Some tests share process-wide state, namely the static
 * GlobalTimer and the persisted settings, and some wait for seconds while timers run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Core.Services.DevicePhotoMedia;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Builders;
using Lantedor.Mobile.Windows.Controls.Cells;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Lantedor.Mobile.Windows.Controls.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Timers;
using Lantedor.Mobile.Windows.Controls.TreeView;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Tiles;
using Moq;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using Xunit;
using static Lantedor.Mobile.Interfaces.Pages;

namespace Lantedor.Tests.WindowsControls
{
    public class WindowsControlsTests
    {
        public WindowsControlsTests()
        {
            // Runs before every test, because xUnit creates a new instance of the class for each
            // one.
            FormsPlatform.Init();
        }

        [Fact]
        public void ANavigationRowTappedRunsItsCellsCommandWithTheCellsParameter()
        {
            object ran = null;
            // The command stores the parameter it runs with, so the assertion can tell the cell's
            // CommandParameter apart from anything else the row might pass.
            var cell = new NavigationCell { Command = new Xamarin.Forms.Command<object>(parameter => ran = parameter), CommandParameter = "home" };
            // The cell's view must be the row control, or the cast throws.
            var row = (NavigationRowControl)cell.View;

            // Single() also checks that the row carries exactly one tap recognizer, and SendTapped
            // raises the tap the way a user's tap would.
            row.GestureRecognizers.OfType<Xamarin.Forms.TapGestureRecognizer>().Single().SendTapped(row);

            Assert.Equal("home", ran);
        }

        [Fact]
        public async Task APictureChosenFromTheGalleryIsScaledToFitAsAJpegAndCancellingTakesNone()
        {
            // A 1600 x 1200 PNG on disk serves as the photo picked from the gallery.
            var path = System.IO.Path.GetTempFileName();
            using (var bitmap = new SKBitmap(1600, 1200))
            using (var file = System.IO.File.Create(path))
                SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).SaveTo(file);
            var media = new Mock<IDevicePhotoMediaService>();
            // DevicePhotoMediaFile has no public constructor, so reflection builds one around a
            // MediaFile that points at the temp file.
            media.Setup(m => m.SelectPhotoAsync(It.IsAny<DevicePhotoMediaSelectionOptions>())).ReturnsAsync(() =>
                (DevicePhotoMediaFile)Activator.CreateInstance(typeof(DevicePhotoMediaFile), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                    null, new object[] { new Plugin.Media.Abstractions.MediaFile(path) }, null));
            string choice = null;
            var dialogs = new Mock<IPageDialogService>();
            // The first sheet answers with its second button, which leads here to
            // SelectPhotoAsync. Once choice is set, the sheet answers "cancel".
            dialogs.Setup(d => d.DisplayActionSheetAsync(It.IsAny<string>(), It.IsAny<string>(), null, It.IsAny<string[]>()))
                .Returns((string title, string cancel, string destroy, string[] buttons) => Task.FromResult(choice ?? buttons[1]));
            var pictures = new PictureService(media.Object, dialogs.Object);

            using var picture = SKBitmap.Decode(await pictures.GetPictureAsync(CaptureMethod.CHOICE));
            choice = "cancel";
            var cancelled = await pictures.GetPictureAsync(CaptureMethod.CHOICE);

            // 720 x 540 keeps the source's 4:3 ratio: 1600 x 0.45 = 720 and 1200 x 0.45 = 540.
            Assert.Equal((720, 540), (picture.Width, picture.Height));
            Assert.Null(cancelled);
            // Once, because the cancelled call returned before it reached the media service.
            media.Verify(m => m.SelectPhotoAsync(It.IsAny<DevicePhotoMediaSelectionOptions>()), Times.Once);
            System.IO.File.Delete(path);
        }

        [Fact]
        public async Task EntityBrowserListsTheDoorsOfTheClientNarrowedBySearchAndOfflineFilter()
        {
            // The names are out of order and one door is not running, so the sort and the offline
            // filter both have something to act on.
            var doors = new List<Entity> { Entity("Doors", "Main door", "Running"), Entity("Doors", "Side door", "NotRunning"), Entity("Doors", "Garage", "Running") };
            IEntityQuery asked = null;
            // The callback records the query that the browser sends to the client.
            var browser = Browser(doors, q => asked = q);
            browser.DefaultEntityTypes = new List<string> { "Doors", "Cameras" };
            browser.SelectedEntityTypes = new List<string> { "Doors" };

            await browser.LoadEntitiesAsync();
            // Only the selected types are asked for, not the default Doors and Cameras.
            Assert.Equal(new[] { "Doors" }, ((Lantedor.Sdk.Rest.Client.Queries.EntityQuery)asked).EntityTypes);
            // Loaded items come back sorted by name.
            Assert.Equal(new[] { "Garage", "Main door", "Side door" }, browser.Entities.Select(x => x.Entity.Name));

            // Search ignores case: "DOOR" matches "Main door" and "Side door" but not "Garage".
            browser.SearchText = "DOOR";
            Assert.Equal(new[] { "Main door", "Side door" }, browser.Entities.Select(x => x.Entity.Name));

            // With offline entities hidden, "Side door" (NotRunning) drops out, and EntityCount
            // follows the filtered list.
            browser.ShowOfflineEntities = false;
            Assert.Equal("Main door", Assert.Single(browser.Entities).Entity.Name);
            Assert.Equal(1, browser.EntityCount);
        }

        [Fact]
        public async Task MultiSelectionReturnsTheItemsStillPicked()
        {
            var items = new List<IEntityItem> { Item(Entity("Cameras", "Lobby", "Running")), Item(Entity("Cameras", "Dock", "Running")), Item(Entity("Cameras", "Roof", "Running")) };
            var page = new MultiSelectionPageViewModel(Mock.Of<INavigationService>());
            var parameters = new MultiSelection.Parameters { Entities = items };

            // Every entity comes in picked, so tapping Dock unpicks it and Done hands back Lobby
            // and Roof.
            await page.OnNavigatedTo(parameters);
            page.SelectItemCommand.Execute(items[1]);
            page.DoneCommand.Execute();

            // Done completes the task carried by the parameters, and that task is how the caller
            // receives the picked items.
            var picked = await parameters.TaskCompletion.Task;
            Assert.Equal(new[] { "Lobby", "Roof" }, picked.Select(x => x.Entity.Name));
        }

        [Fact]
        public async Task AChoiceOfSeveralValuesWithNoneChosenYetTakesTheFirstOneTapped()
        {
            // Neither value starts out selected.
            var values = new List<IValueSelection> { new ValueSelectionItem("Low", false), new ValueSelectionItem("High", false) };
            var parameters = new ValueSelection.Parameters(values);
            var page = new ValueSelectionPageViewModel(Mock.Of<INavigationService>(), Mock.Of<IToastMessageService>());
            await page.InitializeAsync(parameters);

            ((ValueSelectionItem)values[1]).SelectValueCommand.Execute();
            page.DoneCommand.Execute();

            var chosen = await parameters.TaskCompletion.Task;
            // Only the tapped value ends up selected.
            Assert.Equal(new[] { "High" }, chosen.Where(x => x.IsSelected).Select(x => x.DisplayName));
        }

        [Fact]
        public void ThePanelsShownGoWhenTheirSourceGoes()
        {
            var panels = new ItemsControlStackLayout { ItemTemplate = new Xamarin.Forms.DataTemplate(() => new Xamarin.Forms.Label()) };
            panels.ItemsSource = new List<string> { "Lobby", "Dock" };
            var shown = panels.Items.Count;

            // Clearing the source must also remove the items already built from it.
            panels.ItemsSource = null;

            Assert.Equal(2, shown);
            Assert.Empty(panels.Items);
        }

        [Fact]
        public void AnItemStackerShowsTheItemsOfItsSourceOnceItHasATemplateAndNoneOfAReplacedSource()
        {
            // Items set before there is a template show nothing yet.
            var stacker = new ItemStacker { ItemsSource = new ObservableCollection<string> { "Site", "Floor 2" } };
            // The stacker's content is a ScrollView that wraps the layout holding the item views.
            var stack = (Xamarin.Forms.Layout<Xamarin.Forms.View>)((Xamarin.Forms.ScrollView)stacker.Content).Content;

            // Setting the template builds one child per source item, two here.
            stacker.ItemTemplate = new Xamarin.Forms.DataTemplate(() => new Xamarin.Forms.Label());
            var shown = stack.Children.Count;
            // An empty replacement source also clears the children built for the old one.
            stacker.ItemsSource = new List<string>();

            Assert.Equal(2, shown);
            Assert.Empty(stack.Children);
        }

        [Fact]
        public async Task ACallbackThatThrowsOnATimerTickLeavesTheOthersRunning()
        {
            // GlobalTimer is static and shared by every test in the process.
            var ticks = 0;
            Action counting = () => ticks++;
            Action throwing = () => throw new InvalidOperationException("refresh failed");
            GlobalTimer.Register(throwing, 1);
            GlobalTimer.Register(counting, 1);

            // The wait gives the timer time to tick, and the test checks only that ticks > 0.
            await Task.Delay(TimeSpan.FromSeconds(2.5));
            // Both callbacks are unregistered before the assertion, so a failing assertion still
            // leaves neither of them on the shared timer.
            GlobalTimer.Unregister(throwing);
            GlobalTimer.Unregister(counting);

            Assert.True(ticks > 0);
        }

        [Fact]
        public async Task ADisposedAlertManagerIsNoLongerRefreshedByTheTimer()
        {
            var lookups = 0;
            var location = new Mock<IDeviceLocation>();
            // Counts location lookups; after Dispose the test expects none.
            location.Setup(l => l.GetGeoCoordinateAsync()).Callback(() => lookups++).ReturnsAsync((GeoCoordinate)null);
            var manager = new AlertManager(null, new Lantedor.Mobile.Core.Events.EventAggregator(), null, null, location.Object);

            manager.Dispose();
            await Task.Delay(TimeSpan.FromSeconds(6));
            // Keeps the manager reachable through the whole wait, so zero lookups cannot come from
            // the manager having been collected.
            GC.KeepAlive(manager);

            Assert.Equal(0, lookups);
        }

        [Fact]
        public async Task AnAlertManagerKeepsOnlyTheLatestFiveHundredEventAlerts()
        {
            var aggregator = new Lantedor.Mobile.Core.Events.EventAggregator();
            var manager = new AlertManager(null, aggregator, null, null, Mock.Of<IDeviceLocation>());
            // 501 events, one more than the five hundred alerts that are kept.
            var events = Enumerable.Range(0, 501).Select(i => new Lantedor.Sdk.Rest.Client.Client.Event.EventBase { EventType = "DoorOpened" }).ToList();
            // Alerts are filled off the test thread, so they are read under a lock on the list
            // itself.
            bool LastEventAlerted()
            {
                lock (manager.Alerts)
                    return manager.Alerts.Any(a => a.Source == events[500]);
            }

            // A single publish carries all 501 events.
            aggregator.GetEvent<EventReceivedEvent>().Publish(new EventReceivedEventData(events));
            // Polls every 100 ms, for about 10 seconds at most, until the last event has an alert.
            for (var i = 0; i < 100 && !LastEventAlerted(); i++)
                await Task.Delay(100);
            manager.Dispose();

            // The oldest alert, the one for events[0], was dropped: 501 went in, 500 are kept, and
            // the first one left is for events[1].
            Assert.Equal(500, manager.Alerts.Count);
            Assert.Same(events[1], manager.Alerts[0].Source);
        }

        [Fact]
        public async Task TileDashboardBuildsTheTileOfAnEntityThroughTheRegisteredBuilder()
        {
            var tile = Mock.Of<ITileViewModel>();
            var area = Entity("Areas", "Lobby", "Running");
            var areaBuilder = new Mock<ITileViewBuilder>();
            // The builder claims only Areas entities; for any other entity, Moq's default of false
            // applies.
            areaBuilder.Setup(b => b.IsSupported(It.Is<object>(o => ((Entity)o).EntityType == "Areas"))).Returns(true);
            areaBuilder.Setup(b => b.CreateViewModelAsync(area, null)).ReturnsAsync(tile);
            // The component factory returns the same builder for whatever type it is asked for.
            var components = new ComponentCollection(type => areaBuilder.Object);
            components.Add(typeof(ITileViewBuilder));
            var workspace = new Mock<IWorkspace>();
            workspace.Setup(w => w.Components).Returns(components);
            var tiles = new TilesService(workspace.Object);

            Assert.Same(tile, await tiles.BuildTile(area));
            // No registered builder supports Doors, so no tile is built.
            Assert.Null(await tiles.BuildTile(Entity("Doors", "Main door", "Running")));
        }

        [Fact]
        public void ATreeLeavesItemsUntickedUntilTappedAndAGroupFollowsItsChildren()
        {
            var group = new TreeViewItem { Name = "Doors" };
            var front = new TreeViewItem { Name = "Front", Parent = group };
            var back = new TreeViewItem { Name = "Back", Parent = group };
            // Each child is linked to the group through Parent and is also listed in the group's
            // SubItems.
            group.SubItems.AddRange(new[] { front, back });
            var gate = new TreeViewItem { Name = "Gate" };
            var tree = new TreeViewCtlViewModel { Items = new ObservableCollection<ITreeViewItem> { group, gate } };
            Assert.False(gate.IsSelected);

            // Ticking one of the two children leaves the group partly selected.
            tree.SelectItemCommand.Execute(front);
            Assert.True(group.IsPartialSelected);

            // Tapping the same child again unticks it, and the group goes back to being neither
            // partly nor fully selected.
            tree.SelectItemCommand.Execute(front);
            Assert.False(group.IsPartialSelected);
            Assert.False(group.IsSelected);
        }

        [Fact]
        public void PersistentSettingsAreSavedAndReadBack()
        {
            // Values set here go to persistent storage, so a second instance reads them back, and
            // the stored values outlive the test.
            new PersistentSettingsService { AutomaticLock = TimeSpan.FromMinutes(2), StretchVideoInTile = true, MaxCamerasPerPage = 12 };

            var settings = new PersistentSettingsService();
            Assert.Equal(TimeSpan.FromMinutes(2), settings.AutomaticLock);
            Assert.True(settings.StretchVideoInTile);
            // 12 comes back as 8, so not every value is stored exactly as it was set.
            Assert.Equal(8, settings.MaxCamerasPerPage);
        }

        [Fact]
        public void EnforcedSettingOverridesTheUsersValue()
        {
            var settings = new PersistentSettingsService { MaxCamerasPerPage = 6, AutomaticLock = TimeSpan.FromMinutes(1) };

            // Enforced keys differ from the property names (CamerasPerPage for MaxCamerasPerPage),
            // and their values arrive as strings.
            settings.ReadEnforcedSettings(new Dictionary<string, object> { ["CamerasPerPage"] = "2", ["AutomaticLock"] = "not a time" });

            // "2" parses, so it is applied and flagged as enforced. "not a time" does not parse,
            // so AutomaticLock keeps the user's one minute and stays unenforced.
            Assert.Equal(2, settings.MaxCamerasPerPage);
            Assert.True(settings.MaxCamerasPerPageEnforced);
            Assert.Equal(TimeSpan.FromMinutes(1), settings.AutomaticLock);
            Assert.False(settings.AutomaticLockEnforced);
        }

        /// <summary>
        /// An entity browser on a client that answers with the given entities, listed as items by
        /// the given builder (by default, one item per entity).
        /// </summary>
        internal static EntityBrowserCtlViewModel Browser(List<Entity> entities, Action<IEntityQuery> asked = null, IEntityItemBuilder itemBuilder = null)
        {
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            // Answers every query with the same list, and passes each query to the optional
            // callback.
            client.Setup(c => c.GetEntitiesAsync<Entity>(It.IsAny<IEntityQuery>(), It.IsAny<System.Threading.CancellationToken?>()))
                .Callback<IEntityQuery, System.Threading.CancellationToken?>((q, t) => asked?.Invoke(q))
                .ReturnsAsync(entities);
            var builder = new Mock<IEntityItemBuilder>();
            // The default builder makes one mock item per entity, in the order given.
            builder.Setup(b => b.CreateEntityItems(It.IsAny<IEnumerable<Entity>>()))
                .ReturnsAsync((IEnumerable<Entity> items) => items.Select(Item).ToList());
            return new EntityBrowserCtlViewModel(client.Object, itemBuilder ?? builder.Object, Mock.Of<INavigationService>());
        }

        internal static Entity Entity(string entityType, string name, string runningState, Entity entity = null)
        {
            // Fills in the entity passed in, such as a subtype, or else a new one.
            entity ??= new Entity();
            // Each call gets a fresh Id, so two entities with the same fields are still distinct.
            entity.LoadFields(JObject.FromObject(new { Id = Guid.NewGuid(), EntityType = entityType, Name = name, RunningState = runningState }));
            return entity;
        }

        private static IEntityItem Item(Entity entity)
        {
            var item = new Mock<IEntityItem>();
            // SetupAllProperties lets the Entity property keep the value assigned to it.
            item.SetupAllProperties();
            item.Object.Entity = entity;
            return item.Object;
        }
    }
}

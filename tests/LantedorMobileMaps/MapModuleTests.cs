/*
 * Exercises the maps module against an in-process ASP.NET Core server, logged on as operator with
 * PlanManagerBasic in the licence. Setup starts the server on a loopback port, loads the Maps
 * module into the workspace app, and takes the app's MapService, giving it a map control on MapId
 * and a context limited to cameras, doors and polygons; most tests query map objects through it.
 * Page view models and map engines are built by hand with Moq services. Tests that wait on
 * background work poll in 100 ms steps up to a fixed count, or await a task with a time limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps;
using Lantedor.Mobile.Maps.Pages.ViewModels;
using Lantedor.Mobile.Maps.Services;
using Lantedor.Mobile.AutoVu.Components.MapObjectProviders;
using Lantedor.Mobile.AutoVu.Maps;
using Lantedor.Mobile.Windows.Controls.Builders;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Lantedor.Mobile.Windows.Controls.Extended;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Tests.AutoVu;
using Lantedor.Tests.MobileCore;
using Lantedor.Tests.Workspace;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Events;
using Microsoft.AspNetCore.Builder;
using Moq;
using Prism.DryIoc;
using Xamarin.Forms;
using Xunit;
using MapFilter = Lantedor.Mobile.Interfaces.Pages.MapFilter;

namespace Lantedor.Tests.MobileMaps
{
    /// <summary>
    /// The maps module against the server stand-in, signed on as the operator under a licence that
    /// holds the plan manager, with the campus map on show.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class MapModuleTests : IAsyncLifetime
    {
        /// <summary>
        /// Ids of entities the server holds; tests compare them with the Link of the map objects
        /// they get back.
        /// </summary>
        private static readonly Guid MapId = new Guid("80000000-0000-4000-8000-000000000001");
        private static readonly Guid LobbyCameraId = new Guid("c0000000-0000-4000-8000-000000000001");
        private static readonly Guid GroundFloorId = new Guid("e0000000-0000-4000-8000-000000000001");
        private WebApplication _server;
        private AutoVuClient _client;
        private WorkspaceTestApp _app;
        private MapService _mapService;

        public async Task InitializeAsync()
        {
            // Runs before any Xamarin.Forms type is used in setup or in the tests.
            FormsPlatform.Init();
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            _client = new AutoVuClient(WorkspaceTestApp.Licence(new { PlanManagerBasic = true }));
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "operator", "operator"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            _app = WorkspaceTestApp.StartOn(_client, typeof(Lantedor.Mobile.Maps.Module));
            await ((MobileWorkspace)_app.Workspace).LoadModulesAsync();

            // The map page on show: the campus map, drawn by an engine of cameras, doors and shapes.
            _mapService = (MapService)_app.Container.GetContainer().Resolve<IMapService>();
            // The control starts with an empty object list; tests that select objects give the
            // service a control holding the objects they queried.
            _mapService.SetMapControl(Mock.Of<IMapControl>(c => c.MapId == MapId && c.MapObjects == new List<IMapObject>()));
            // The type set limits queries to cameras, doors and polygons, which the filter test
            // sees as Cameras, Doors and Shapes.
            _mapService.CurrentContext = new MapContext(MapId, Guid.Empty, null, new HashSet<Guid> { EntityTypeId.Camera, EntityTypeId.Door, EntityTypeId.Polygon });
        }

        public async Task DisposeAsync()
        {
            _client.Dispose();
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        /// <summary>
        /// With no map of the user's own, the map page opens the system's default map at its
        /// default view, which holds the map's objects.
        /// </summary>
        [Fact]
        public async Task TheMapOpensOnTheSystemsDefaultMapAtItsDefaultView()
        {
            var onShow = _mapService.CurrentContext;
            // With the context cleared, GetLastOrDefaultMapAsync cannot answer the map on show and
            // must fall back to the system's default; the context is put back before the
            // assertions.
            _mapService.CurrentContext = null;

            var map = await _mapService.GetLastOrDefaultMapAsync();
            var view = await _mapService.GetMapDefaultViewAsync(Guid.Empty);
            _mapService.CurrentContext = onShow;

            Assert.Equal(MapId, map.Id);
            var shown = await _mapService.QueryMapObjectsAsync(CancellationToken.None, new MapObjectProviderContext(MapId, Guid.Empty, view));
            Assert.NotEmpty(shown);
            // Querying with the default view as bounds must give at least one object, and none
            // outside the view.
            Assert.All(shown, o => Assert.True(GeoMath.Contains(view, new GeoCoordinate(o.Latitude, o.Longitude))));
        }

        /// <summary>
        /// The mobile role offers street view, so a long press on the map offers it and it opens
        /// at the place held.
        /// </summary>
        [Fact]
        public async Task ALongPressOnTheMapOpensStreetViewThere()
        {
            var held = new GeoCoordinate(45.5018, -73.5671);
            var dialogs = new Mock<Lantedor.Mobile.Core.Services.IPageDialogService>();
            // Every action sheet answers its last action; the test expects that to be the street
            // view entry.
            dialogs.Setup(d => d.DisplayActionSheetAsync(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string[]>()))
                   .ReturnsAsync((string title, string cancel, string destroy, string[] actions) => actions.Last());
            // Navigating to StreetView completes this task, so the test awaits it under a
            // five-second limit instead of polling; TrySetResult keeps a second navigation from
            // throwing.
            var opened = new TaskCompletionSource<NavigationParameters>();
            var navigation = new Mock<INavigationService>();
            navigation.Setup(n => n.NavigateAsync(Lantedor.Mobile.Maps.Pages.Pages.StreetView.Id, It.IsAny<NavigationParameters>(), It.IsAny<bool?>(), It.IsAny<bool>()))
                      .Callback<string, NavigationParameters, bool?, bool>((page, parameters, modal, animated) => opened.TrySetResult(parameters));
            var map = new ExtendedMapControlViewModel(_client, _mapService, navigation.Object, dialogs.Object, null, null, null, new EventAggregator(), null,
                                                      Mock.Of<IPersistentSettingsService>(), null, null);

            map.RaiseMapLongClick(held);

            var streetView = Assert.IsType<Lantedor.Mobile.Maps.Pages.Pages.StreetView.Parameters>(await opened.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.Equal(held, streetView.Location);
        }

        /// <summary>
        /// The patrollers stand on the map where the server places them.
        /// </summary>
        [Fact]
        public async Task ThePatrollersStandOnTheMapWhereTheServerPlacesThem()
        {
            var patrollers = new PatrollersMapObjectProvider(_client, _mapService, new AllowedEntityTypeService(_client));

            var shown = await patrollers.QueryAsync(new MapObjectProviderContext(MapId, Guid.Empty, null));
            patrollers.Dispose();

            var patroller = Assert.IsType<PatrollerMapObject>(Assert.Single(shown));
            // Name, entity id and coordinates are compared as one tuple, so a mismatch shows all
            // four at once.
            Assert.Equal(("Patrol car", new Guid("41000000-0000-4000-8000-000000000004"), 45.503, -73.569),
                         (patroller.Name, patroller.EntityId, patroller.Latitude, patroller.Longitude));
        }

        [Fact]
        public async Task TheMapFilterHidesTheTypesTakenOutOfIt()
        {
            var context = new MapObjectProviderContext(MapId, Guid.Empty, null);
            var shown = await _mapService.QueryMapObjectsAsync(CancellationToken.None, context);
            // The type names are sorted before the comparison, so the order of the providers does
            // not matter; two of the objects are cameras.
            Assert.Equal(new[] { "Cameras", "Cameras", "Doors", "Shapes" }, shown.Select(o => o.GetEntityTypeName()).OrderBy(x => x));
            var floor = Assert.IsAssignableFrom<IPolygonMapObject>(shown.Single(o => o.Link == GroundFloorId));
            Assert.Equal(4, floor.Points.Count);
            Assert.Equal(Color.FromRgb(0, 128, 255), floor.Background);

            // Every supported type is both a default and in the starting selection, so taking out
            // Cameras is the only change.
            var defaults = _mapService.GetSupportedMapObjectFromProviders().ToList();
            var parameters = new MapFilter.Parameters { DefaultEntityTypes = defaults, InitialFilter = new MapPageFilter { SelectedEntityTypes = defaults } };
            var filterPage = new MapFilterPageViewModel(Mock.Of<INavigationService>(), Mock.Of<IValueSelectionService>());
            await filterPage.InitializeAsync(parameters);
            filterPage.SelectedEntityTypes = defaults.Where(x => x != "Cameras").ToList();
            filterPage.DoneCommand.Execute();
            // DoneCommand completes the parameters' TaskCompletion with the filter chosen, which
            // is awaited here.
            var filter = await parameters.TaskCompletion.Task;

            // As the map page hands the filter to the providers before querying again.
            foreach (var provider in _app.Workspace.Components.Get<IMapObjectProvider>())
                provider.UpdateAllowedEntityType(filter.SelectedEntityTypes);
            // Once the providers have the new allowed types, the same query drops both cameras,
            // leaving Doors and Shapes.
            shown = await _mapService.QueryMapObjectsAsync(CancellationToken.None, context);

            Assert.Equal(new[] { "Doors", "Shapes" }, shown.Select(o => o.GetEntityTypeName()).OrderBy(x => x));
        }

        /// <summary>
        /// Selecting a map browses the areas from the system down: an area without a map is
        /// entered, and choosing one that holds a map answers that map.
        /// </summary>
        [Fact]
        public async Task SelectingAMapBrowsesTheAreasDownToTheMapChosen()
        {
            var navigation = Mock.Of<INavigationService>();
            var browser = new MapBrowserPageViewModel(navigation, _client, new AllowedEntityTypeService(_client), null, Mock.Of<IPersistentSettingsService>(), _mapService);
            browser.EntityBrowser = new EntityBrowserCtlViewModel(_client, new EntityItemBuilder(), navigation) { BreadcrumbEntity = new BreadcrumbEntityViewModel(_client) };
            var parameters = new Lantedor.Mobile.Maps.Pages.Pages.MapBrowser.Parameters();
            // Polls until the listed names equal the given ones in order, fails if they never do,
            // and returns the last item, which the test selects next.
            async Task<IEntityItem> Listed(params string[] names)
            {
                for (int i = 0; i < 100 && !browser.EntityBrowser.Entities.Select(x => x.Entity.Name).SequenceEqual(names); i++)
                    await Task.Delay(100);
                Assert.Equal(names, browser.EntityBrowser.Entities.Select(x => x.Entity.Name));
                return browser.EntityBrowser.Entities.Last();
            }

            await browser.OnNavigatedTo(parameters);
            // The top level lists Campus and Old Port; selecting Old Port, which holds no map,
            // enters it and lists Harbour.
            browser.EntityBrowser.SelectItemCommand.Execute(await Listed("Campus", "Old Port"));
            browser.EntityBrowser.SelectItemCommand.Execute(await Listed("Harbour"));

            // Selecting Harbour completes the parameters' task with its map's id instead of
            // entering it.
            Assert.Equal(new Guid("80000000-0000-4000-8000-000000000002"), await parameters.TaskCompletion.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public async Task ASearchByNameFindsTheEntityAndWhereItIs()
        {
            var here = new GeoCoordinate(45.5, -73.57);
            // The device location answers a fixed point, which lets each result carry a distance.
            var search = new SearchPageViewModel(Mock.Of<INavigationService>(), _app.Workspace, _mapService,
                                                 Mock.Of<IDeviceLocation>(d => d.GetGeoCoordinateAsync() == Task.FromResult(here)), _client);
            await search.InitializeAsync(new Lantedor.Mobile.Maps.Pages.Pages.MapSearch.Parameters { IsGeolocalised = true });

            // The page opens on every named object; the name typed then narrows it.
            search.SearchString = "Lobby";
            // Setting SearchString starts the search in the background; the loop waits until the
            // page is idle with exactly one result.
            for (int i = 0; i < 100 && (search.IsBusy || search.SearchResults.Count != 1); i++)
                await Task.Delay(100);

            var found = Assert.Single(search.SearchResults);
            var result = Assert.IsType<MapObjectMapSearcherResult>(found.InnerResult);
            Assert.Equal(LobbyCameraId, result.Link);
            Assert.Equal(new GeoCoordinate(45.5017, -73.5673), result.Location);
            // The distance is filled because the device's location is known; the next test covers
            // the case where it is not.
            Assert.NotNull(found.Distance);
        }

        [Fact]
        public async Task WithoutThePhonesLocationASearchByNameStillFindsTheObjects()
        {
            // GetGeoCoordinateAsync answers a null coordinate, as when the device's location is
            // unknown.
            var search = new SearchPageViewModel(Mock.Of<INavigationService>(), _app.Workspace, _mapService,
                                                 Mock.Of<IDeviceLocation>(d => d.GetGeoCoordinateAsync() == Task.FromResult<GeoCoordinate>(null)), _client);
            await search.InitializeAsync(new Lantedor.Mobile.Maps.Pages.Pages.MapSearch.Parameters());

            search.SearchString = "camera";
            // Waits until the page is idle with at least two results.
            for (int i = 0; i < 100 && (search.IsBusy || search.SearchResults.Count < 2); i++)
                await Task.Delay(100);

            Assert.Contains(search.SearchResults, x => (x.InnerResult as MapObjectMapSearcherResult)?.Link == LobbyCameraId);
            Assert.All(search.SearchResults, x => Assert.Null(x.Distance));
        }

        [Fact]
        public async Task TheLocationSearchListsThePlacesHoldingTheTextNearestFirst()
        {
            // Location results come from the geocoder, so it is registered with DependencyService
            // before the search starts.
            Xamarin.Forms.DependencyService.Register<IPlatformGeocoder, global::AndroidHost.PlatformGeocoder>();
            var harbour = new GeoCoordinate(45.506, -73.55);
            var search = new SearchPageViewModel(Mock.Of<INavigationService>(), _app.Workspace, _mapService,
                                                 Mock.Of<IDeviceLocation>(d => d.GetGeoCoordinateAsync() == Task.FromResult(harbour)), _client);
            await search.InitializeAsync(new Lantedor.Mobile.Maps.Pages.Pages.MapSearch.Parameters { IsGeolocalised = true });

            search.SelectedSearchMode = (int)Lantedor.Mobile.Maps.Pages.SearchMode.Location;
            search.SearchString = "street";
            for (int i = 0; i < 100 && (search.IsBusy || search.SearchResults.Count != 3); i++)
                await Task.Delay(100);

            Assert.True(search.GeoLocationEnabled);
            // Results come nearest first: from the harbour point, both harbour places come before
            // the campus lobby.
            Assert.Equal(new[] { "Harbour warehouse", "Harbour office", "Campus lobby" }, search.SearchResults.Select(x => x.InnerResult.Title));
            Assert.All(search.SearchResults, x => Assert.Equal(MapSearchType.Location, x.InnerResult.Type));
        }

        /// <summary>
        /// A search result tapped selects the map's own object there, which the page coming back
        /// to the same map control keeps selected, so its widget opens.
        /// </summary>
        [Fact]
        public async Task ASearchResultTappedSelectsTheMapsObjectThereAndKeepsIt()
        {
            var onMap = await _mapService.QueryMapObjectsAsync(CancellationToken.None, new MapObjectProviderContext(MapId, Guid.Empty, null));
            // The control holds the very instances the query answered, so Assert.Same below can
            // match the selection to one of them.
            var control = Mock.Of<IMapControl>(c => c.MapId == MapId && c.MapObjects == onMap);
            _mapService.SetMapControl(control);
            var here = Mock.Of<IDeviceLocation>(d => d.GetGeoCoordinateAsync() == Task.FromResult(new GeoCoordinate(45.5, -73.57)));
            var search = new SearchPageViewModel(Mock.Of<INavigationService>(), _app.Workspace, _mapService, here, _client);
            await search.InitializeAsync(new Lantedor.Mobile.Maps.Pages.Pages.MapSearch.Parameters());
            search.SearchString = "Lobby";
            for (int i = 0; i < 100 && (search.IsBusy || search.SearchResults.Count != 1); i++)
                await Task.Delay(100);

            search.SelectResultCommand.Execute(search.SearchResults.Single());
            // The selection happens in the background after the command, so the loop waits up to
            // five seconds for it.
            for (int i = 0; i < 50 && _mapService.SelectedLocatableObject == null; i++)
                await Task.Delay(100);
            // The same control is set again, as the page does when it comes back; 200 ms later the
            // selection must still be the same object.
            _mapService.SetMapControl(control);
            await Task.Delay(200);

            var selected = Assert.IsAssignableFrom<IEntityMapObject>(_mapService.SelectedLocatableObject);
            // Same, not Equal: the selection must be the map's own object, not one built from the
            // search result.
            Assert.Same(onMap.Single(o => o.Link == LobbyCameraId), selected);
        }

        /// <summary>
        /// A state update for an object on the map is applied to its views and, as it carries its
        /// state, asks for none again; an update without state asks for it.
        /// </summary>
        [Fact]
        public async Task AStateUpdateOnTheMapIsAppliedWithoutAskingForTheStateAgain()
        {
            var events = new EventAggregator();
            var page = new MapPageViewModel(Mock.Of<INavigationService>(), _app.Workspace, _client, _mapService, events, Mock.Of<Lantedor.Mobile.Interfaces.Services.IDiagnosticService>(),
                Mock.Of<IToastMessageService>(), Mock.Of<ICameraPresenterService>(), Mock.Of<Lantedor.Mobile.Core.Geolocation.IGeolocationService>(),
                Mock.Of<IExternalModuleActionService>(), Mock.Of<Lantedor.Mobile.Maps.Interfaces.IMapPresetsService>(), Mock.Of<IPersistentSettingsService>());
            var engine = new ExtendedMapControlViewModel(_client, _mapService, Mock.Of<INavigationService>(), null, null, null, null, events, null,
                                                         Mock.Of<IPersistentSettingsService>(), null, null);
            // The engine holds a single view for the lobby camera, the one each payload should
            // reach.
            engine.Add(new[] { Mock.Of<IEntityMapObjectView>(v => v.EntityId == LobbyCameraId && v.MapObject == Mock.Of<IMapObject>(o => o.GuidValue == Guid.NewGuid())) });
            page.MapEngine = engine;
            var asked = new List<Guid>();
            // Records every request for state, which tells updates that carry state apart from
            // those that do not.
            events.GetEvent<EntityStateUIUpdateRequestEvent>().Subscribe(request => asked.AddRange(request.EntitiesId));
            var alarmColor = new Mock<IStateUiData>();

            // The one-second waits give the page time to handle each publish before anything is
            // checked.
            events.GetEvent<StateUiUpdateEvent>().Publish(new EntityStateUiPayload(LobbyCameraId, alarmColor.Object));
            await Task.Delay(1000);
            Assert.Empty(asked);
            // With null data the page has nothing to apply and must ask for the camera's state
            // instead.
            events.GetEvent<StateUiUpdateEvent>().Publish(new EntityStateUiPayload(LobbyCameraId, null));
            await Task.Delay(1000);

            // Times.Once: only the first payload carried data, and it reached exactly the one
            // view.
            alarmColor.Verify(d => d.ApplyToAffectedViews(It.Is<IEnumerable<IMapObjectView>>(views => views.Count() == 1)), Times.Once);
            Assert.Equal(new[] { LobbyCameraId }, asked);
        }

        /// <summary>
        /// The map page offers each module's map action as a button, which runs the action with
        /// the page's view model.
        /// </summary>
        [Fact]
        public void TheMapPageOffersTheModulesMapActionsWithThePage()
        {
            object ranWith = null;
            var command = new Lantedor.Mobile.Core.Commands.ActionCommand<object>(o => ranWith = o);
            // The action applies to any object and is enabled, so the page must show a button for
            // it.
            var action = Mock.Of<Lantedor.Mobile.Core.Mvvm.IExternalModuleAction>(a => a.IsApplicable(It.IsAny<object>()) && a.IsEnable && a.Command == command);
            // AppendNotKeyed adds this action next to any already registered instead of replacing
            // them.
            _app.Container.GetContainer().RegisterInstance(action, IfAlreadyRegistered.AppendNotKeyed);
            _app.Resources.MergedDictionaries.Add(new Lantedor.Mobile.Windows.Controls.Themes.ThemeLight());
            _app.MainPage = new ContentPage();

            var page = new Lantedor.Mobile.Maps.Pages.Views.MapPage();
            // The button is found by its command among the page's descendants; clicking it must
            // run the command with the page's view model as parameter.
            page.Descendants().OfType<Button>().Single(b => b.Command == command).SendClicked();

            Assert.IsType<MapPageViewModel>(ranWith);
            Assert.Same(page.BindingContext, ranWith);
        }

        /// <summary>
        /// On Android the map page asks for the location permission the app grants, and the map
        /// then follows the device.
        /// </summary>
        [Fact]
        public async Task TheMapPageAsksForTheLocationAndTheMapThenFollowsTheDevice()
        {
            var container = _app.Container.GetContainer();
            var events = container.Resolve<IEventAggregator>();
            var geolocation = Mock.Of<Lantedor.Mobile.Core.Geolocation.IGeolocationService>(g => g.IsEnabled);
            var page = new MapPageViewModel(Mock.Of<INavigationService>(), _app.Workspace, _client, _mapService, events, Mock.Of<Lantedor.Mobile.Interfaces.Services.IDiagnosticService>(),
                Mock.Of<IToastMessageService>(), Mock.Of<ICameraPresenterService>(), geolocation,
                Mock.Of<IExternalModuleActionService>(), Mock.Of<Lantedor.Mobile.Maps.Interfaces.IMapPresetsService>(), Mock.Of<IPersistentSettingsService>());
            // Behaviors starts as an empty list so the behaviour the page adds once the permission
            // is granted can be seen.
            var engine = new ExtendedMapControlViewModel(_client, _mapService, Mock.Of<INavigationService>(), null, null, null, null, events, null,
                                                         Mock.Of<IPersistentSettingsService>(), geolocation, container.Resolve<Lantedor.Mobile.Core.Permissions.IPermissionsService>())
                         { Behaviors = new List<Behavior>() };

            page.MapEngine = engine;
            // Waits up to five seconds for the page to add a behaviour.
            for (int i = 0; i < 50 && engine.Behaviors.Count == 0; i++)
                await Task.Delay(100);

            // A single MapGeolocationBehavior means the map follows the device and the behaviour
            // was added only once.
            Assert.IsType<Lantedor.Mobile.UI.Core.Behaviors.MapGeolocationBehavior>(Assert.Single(engine.Behaviors));
        }

        /// <summary>
        /// A camera's QR code locates it: the map selects its object, which has an id of its own and
        /// links to the camera.
        /// </summary>
        [Fact]
        public async Task ACameraCodeSelectsTheCameraOnTheMap()
        {
            var onMap = await _mapService.QueryMapObjectsAsync(CancellationToken.None, new MapObjectProviderContext(MapId, Guid.Empty, null));
            _mapService.SetMapControl(Mock.Of<IMapControl>(c => c.MapId == MapId && c.MapObjects == onMap));
            // As in the video QR test: the Android scanner is registered, and the scanning and map
            // services go into a fresh container handed to QrCodeHandler.
            Xamarin.Forms.DependencyService.Register<IQrScanningServiceImp, global::AndroidHost.QrScanner>();
            var scanning = new Lantedor.Mobile.General.Services.QrScanningService();
            var container = new Container();
            container.RegisterInstance<IQrScanningService>(scanning);
            container.RegisterInstance<IMapService>(_mapService);
            QrCodeHandler.Initialize(container);
            // LocateCamera asks for the camera's object on the map rather than for its video.
            Environment.SetEnvironmentVariable("QR_CODE", $"SCQRV1|LocateCamera|{LobbyCameraId}");

            Assert.True(await scanning.ScanAsync("Scan QR code"));
            for (int i = 0; i < 50 && _mapService.SelectedLocatableObject == null; i++)
                await Task.Delay(100);

            // Same: the selection must be the instance the control holds, the object whose Link is
            // the camera.
            Assert.Same(onMap.Single(o => o.Link == LobbyCameraId), _mapService.SelectedLocatableObject);
        }

        /// <summary>
        /// Opens a map page with the given parameters, attaches the engine, reports a visible
        /// region from ViewArea or, without one, bounds of 150 around the lobby camera's
        /// coordinates, then waits up to five seconds for map objects.
        /// </summary>
        private async Task<MapPageViewModel> PreviewAsync(Lantedor.Mobile.Interfaces.Pages.Map.Parameters parameters, ExtendedMapControlViewModel engine)
        {
            var page = new MapPageViewModel(Mock.Of<INavigationService>(), _app.Workspace, _client, _mapService, new EventAggregator(), Mock.Of<Lantedor.Mobile.Interfaces.Services.IDiagnosticService>(),
                Mock.Of<IToastMessageService>(), Mock.Of<ICameraPresenterService>(), Mock.Of<Lantedor.Mobile.Core.Geolocation.IGeolocationService>(),
                Mock.Of<IExternalModuleActionService>(), Mock.Of<Lantedor.Mobile.Maps.Interfaces.IMapPresetsService>(), Mock.Of<IPersistentSettingsService>());
            await page.OnNavigatedTo(parameters);
            page.MapEngine = engine;
            // The map reports the region it shows, as the phone's map does once it stands there.
            engine.VisibleRegion = Lantedor.Mobile.Windows.Controls.Extensions.ToMapSpan(parameters.ViewArea ?? new GeoBounds(new GeoCoordinate(45.5017, -73.5673), 150));
            for (int i = 0; i < 50 && page.MapObjects.Count == 0; i++)
                await Task.Delay(100);
            return page;
        }

        private ExtendedMapControlViewModel Engine() => new ExtendedMapControlViewModel(_client, _mapService, Mock.Of<INavigationService>(), null, null, null, null,
            new EventAggregator(), null, Mock.Of<IPersistentSettingsService>(), null, null);

        /// <summary>
        /// An alarm shown on the map by its place opens a preview of the area, which shows the
        /// objects there as soon as the map stands on it.
        /// </summary>
        [Fact]
        public async Task APreviewOfAnAreaShowsTheObjectsThere()
        {
            // The view area is 500 around a point beside the lobby camera, so the camera lies
            // inside it.
            var page = await PreviewAsync(new Lantedor.Mobile.Interfaces.Pages.Map.Parameters { ViewArea = new GeoBounds(new GeoCoordinate(45.5018, -73.5671), 500) }, Engine());

            Assert.Contains(page.MapObjects, o => o.Link == LobbyCameraId);
        }

        /// <summary>
        /// A preview of an entity zooms on the object linked to it, then shows it selected.
        /// </summary>
        [Fact]
        public async Task APreviewOfAnEntitySelectsTheObjectLinkedToIt()
        {
            var engine = Engine();
            // With only ZoomedEntity given, PreviewAsync reports its fallback bounds around the
            // lobby camera.
            var page = await PreviewAsync(new Lantedor.Mobile.Interfaces.Pages.Map.Parameters { ZoomedEntity = LobbyCameraId }, engine);
            // A tighter region of 100 m around the camera follows, as the map reports once its
            // zoom on the entity ends; the selection is checked after it.
            engine.VisibleRegion = Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(45.5017, -73.5673), Xamarin.Forms.Maps.Distance.FromMeters(100));
            for (int i = 0; i < 50 && _mapService.SelectedLocatableObject == null; i++)
                await Task.Delay(100);

            Assert.Equal(LobbyCameraId, _mapService.SelectedLocatableObject?.Link);
        }
    }
}

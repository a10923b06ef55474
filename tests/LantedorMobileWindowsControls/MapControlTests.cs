/*
 * Tests the map controls with mocked dependencies. A map view model picks and loads an image
 * provider through a mocked script handler, and the script handler is exercised under a
 * comma-decimal culture. The extended map view model is checked for views added before a renderer
 * listener attaches and for repeated correlation searches. Asynchronous loads are awaited through
 * a task completion source with a timeout, and the culture test puts the prior culture back in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Permissions;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Maps;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders.Image;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace.Components.Maps;
using Moq;
using Xunit;

namespace Lantedor.Tests.WindowsControls
{
    public class MapControlTests
    {
        [Fact]
        public async Task AnImageMapLoadsFromItsServerWithTheSessionsToken()
        {
            FormsPlatform.Init();
            var mapId = Guid.NewGuid();
            // With an empty provider id, the test expects the image provider, loaded from the
            // map's one server address.
            var map = Mock.Of<IMapEntity>(m => m.ProviderId == Guid.Empty && m.MaxZoom == 5 && m.ServerUris == new List<string> { "https://maps.local/map1" });
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(c => c.CurrentToken).Returns("session-token");
            client.Setup(c => c.GetEntityAsync<IMapEntity>(mapId, It.IsAny<string[]>())).ReturnsAsync(map);
            var js = new Mock<ILeafletMapJSHandler>();
            // Completed by the first image provider load. TrySetResult ignores any later load.
            var loaded = new TaskCompletionSource<IMapProviderOptions>();
            js.Setup(j => j.LoadProviderAsync(MapProviderType.Image, It.IsAny<IMapProviderOptions>()))
                .Callback<MapProviderType, IMapProviderOptions>((t, o) => loaded.TrySetResult(o))
                .Returns(Task.CompletedTask);
            var control = new LeafletMapControlViewModel(client.Object, Mock.Of<ILoginHistory>(), Mock.Of<IMapService>(), Mock.Of<IToastMessageService>(),
                Mock.Of<IPermissionsService>(), js.Object, Mock.Of<IGeolocationService>(), Mock.Of<IAlarmService>(), Mock.Of<IEventAggregator>(), Mock.Of<IPersistentSettingsService>());
            control.SetHandler(Mock.Of<IJSHandler>());

            // SetMapId returns nothing to await, so the test waits on loaded and fails after five
            // seconds.
            control.SetMapId(mapId);

            var options = Assert.IsType<ImageMapProviderOptions>(await loaded.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.Equal("https://maps.local/map1", options.Url);
            // The token is the client's CurrentToken.
            Assert.Equal("session-token", options.Token);
        }

        /// <summary>
        /// The map's script writes and reads numbers with a decimal point, whatever the phone's
        /// language.
        /// </summary>
        [Fact]
        public async Task TheMapIsCentredAndReadBackWithDecimalPointsUnderACommaLocale()
        {
            // Saved so the finally block can restore it.
            var culture = CultureInfo.CurrentCulture;
            // fr-CA writes 45.5017 as 45,5017, which would change both the script sent and the
            // parsing of the answer.
            CultureInfo.CurrentCulture = new CultureInfo("fr-CA");
            try
            {
                var scripts = new List<string>();
                var js = new Mock<IJSHandler>();
                // Records each call as name(args) with null arguments dropped, so the one expected
                // script string can be compared.
                js.Setup(j => j.ExecuteJavascript(It.IsAny<string>(), It.IsAny<IEnumerable<object>>(), null, null))
                    .Callback<string, IEnumerable<object>, Action<string>, string>((name, parameters, callback, after) => scripts.Add($"{name}({string.Join(",", parameters.Where(x => x != null))})"));
                // Any raw script's callback gets a fixed LatLng text, which GetCenter has to parse
                // back.
                js.Setup(j => j.ExecuteRawJavascript(It.IsAny<string>(), It.IsAny<Action<string>>(), null))
                    .Callback<string, Action<string>, string>((script, callback, after) => callback?.Invoke("LatLng(45.5017, -73.5673)"));
                var map = new LeafletMapJSHandler();
                map.SetJSHandler(js.Object);

                map.SetView(45.5017, -73.5673);
                var centre = await map.GetCenter();

                // Formatting with the culture would give GenMap.setView([45,5017, -73,5673])
                // instead.
                Assert.Equal("GenMap.setView([45.5017, -73.5673])", Assert.Single(scripts));
                // Both coordinates must come back exactly, which a comma-culture parse of the
                // point text would not give.
                Assert.Equal((45.5017, -73.5673), (centre.Latitude, centre.Longitude));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// A map selected again makes its views before the renderer attaches to the new control:
        /// the renderer gets them when it does.
        /// </summary>
        [Fact]
        public void TheViewsMadeBeforeTheRendererAttachesAreHandedToIt()
        {
            FormsPlatform.Init();
            // A real event aggregator plus mocks for the client, map, navigation and settings
            // services. The remaining arguments are null.
            var control = new Lantedor.Mobile.Windows.Controls.Extended.ExtendedMapControlViewModel(Mock.Of<IWorkspaceSecurityCenterClient>(), Mock.Of<IMapService>(),
                Mock.Of<INavigationService>(), null, null, null, null, new EventAggregator(), null, Mock.Of<IPersistentSettingsService>(), null, null);
            var view = Mock.Of<IMapObjectView>(v => v.MapObject == Mock.Of<IMapObject>(o => o.GuidValue == Guid.NewGuid()));
            // Added while no listener is set.
            control.Add(new[] { view });
            var renderer = new Mock<IMapListener>();
            var loaded = false;
            control.Loaded += (sender, e) => loaded = true;

            // Attaching the listener must hand it the earlier view in an Add of that single view,
            // and must raise Loaded.
            control.SetListener(renderer.Object);

            renderer.Verify(r => r.Add(It.Is<IEnumerable<IMapObjectView>>(views => views.Single() == view)));
            Assert.True(loaded);
        }

        /// <summary>
        /// A search of the surrounding data leaves the objects the map shows already to the map, so
        /// clearing it removes only what it added, and a new search adds that again.
        /// </summary>
        [Fact]
        public async Task ClearingASurroundingSearchKeepsTheMapsOwnObjects()
        {
            FormsPlatform.Init();
            // Makes a view whose map object has the given id, so that two different views can
            // share one id.
            IMapObjectView View(Guid id) => Mock.Of<IMapObjectView>(v => v.MapObject == Mock.Of<IMapObject>(o => o.GuidValue == id));
            Guid shot1 = Guid.NewGuid(), shot2 = Guid.NewGuid();
            var correlation = new Mock<ICorrelationService>();
            // The correlation query answers an empty list. The views come from the formatting
            // mock, which returns the found list.
            correlation.Setup(c => c.QueryAsync(It.IsAny<GeoCoordinate>(), null, null)).ReturnsAsync(new List<Lantedor.Plugins.Correlation.Models.CorrelatedDatum>());
            // Shared with the formatting mock, so filling it after construction changes what every
            // search yields.
            var found = new List<object>();
            var control = new Lantedor.Mobile.Windows.Controls.Extended.ExtendedMapControlViewModel(Mock.Of<IWorkspaceSecurityCenterClient>(), Mock.Of<IMapService>(),
                Mock.Of<INavigationService>(), null, correlation.Object, Mock.Of<IDatumFormattingService>(f => f.BuildMapObjectViews(It.IsAny<IList<Lantedor.Plugins.Correlation.Models.CorrelatedDatum>>()) == found),
                null, new EventAggregator(), null, Mock.Of<IPersistentSettingsService>(), null, null);
            // The map's own view of shot1, added before any search.
            var own = View(shot1);
            control.Add(new[] { own });
            var renderer = new Mock<IMapListener>();
            control.SetListener(renderer.Object);
            // The searches yield a second view of shot1 and a view of shot2.
            found.AddRange(new[] { View(shot1), View(shot2) });

            // Search, clear, then search again. The own view must survive the clear, and the
            // second search must add shot2's view again.
            await control.PerformCorrelationSearch(new GeoCoordinate(45.5014, -73.5666));
            control.ClearCorrelationSearch();
            await control.PerformCorrelationSearch(new GeoCoordinate(45.5014, -73.5666));

            // GetView still returns the own view, not the search's view with the same id.
            Assert.Same(own, control.GetView(own.MapObject));
            // Add is called exactly twice with a batch holding only shot2's view, once per search.
            renderer.Verify(r => r.Add(It.Is<IEnumerable<IMapObjectView>>(views => views.Single() == found[1])), Times.Exactly(2));
        }
    }
}

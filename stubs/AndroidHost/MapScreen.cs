// A stand-in for the platform's map renderer on this machine: it listens to the map control's
// engine as the native map does, moves to the camera the map is given and reports the region it
// then shows, and draws the map as text (its visible region, the search pin, a route, then one
// tappable line per object on it, the one the engine holds selected marked so, whoever selected
// it). A tap on an object selects it; a tap at a position exposes the objects clustered there; a
// long press at a position is raised to the engine as the map control expects it from the platform.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GeoCoordinate = Lantedor.GeoCoordinate;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.Windows.Controls.Interfaces;
using Lantedor.Mobile.Windows.Controls.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace AndroidHost
{
    public sealed class MapScreen : IMapListener
    {
        private static readonly ConditionalWeakTable<Map, MapScreen> s_screens = new ConditionalWeakTable<Map, MapScreen>();
        private static Map s_shown;
        private readonly Map _map;
        private readonly Dictionary<Guid, IMapObjectView> _views = new Dictionary<Guid, IMapObjectView>();
        private IExtendedMapEngine _engine;
        private SearchPinInfo _searchPin;
        private IList<GeoCoordinate> _route;

        private MapScreen(Map map)
        {
            _map = map;
            map.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == MapCameraEffect.MapCameraProperty.PropertyName)
                    MoveTo(MapCameraEffect.GetMapCamera(_map));
            };
        }

        /// <summary>
        /// The lines of the map on show: its region, then its objects, each with its tap and name.
        /// The map starts listening to its engine the first time it is drawn.
        /// </summary>
        public static IEnumerable<(string Text, Action Tap, string Name)> Lines(Map map)
        {
            s_shown = map;
            var screen = s_screens.GetValue(map, m => new MapScreen(m));
            screen.Attach();
            return screen.Lines();
        }

        /// <summary>
        /// A long press on the map on show at "latitude,longitude"; false when no map is on show or
        /// the text is no position.
        /// </summary>
        public static bool Hold(string position)
        {
            if (!Shown(position, out var screen, out var location))
                return false;
            screen._engine.RaiseMapLongClick(location);
            return true;
        }

        /// <summary>
        /// A tap on the map on show at "latitude,longitude", as on a cluster of markers: the objects
        /// under the finger (within an eighth of the region shown) are exposed when there are several,
        /// and one alone is selected; false when no map is on show or the text is no position.
        /// </summary>
        public static bool Tap(string position)
        {
            if (!Shown(position, out var screen, out var location))
                return false;
            var span = MapCameraEffect.GetMapSpan(screen._map);
            List<IMapObject> under;
            lock (screen._views)
                under = screen._views.Values.Select(v => v.MapObject).Where(o => span != null
                    && Math.Abs(o.Latitude - location.Latitude) <= span.LatitudeDegrees / 8
                    && Math.Abs(o.Longitude - location.Longitude) <= span.LongitudeDegrees / 8).ToList();
            if (under.Count > 1)
                screen._engine.ExposeItems(under);
            else if (under.Count == 1)
                screen._engine.Select(under[0]);
            return true;
        }

        private static bool Shown(string position, out MapScreen screen, out GeoCoordinate location)
        {
            var parts = position.Split(',');
            location = null;
            screen = null;
            if (s_shown == null || !s_screens.TryGetValue(s_shown, out screen) || screen._engine == null || parts.Length != 2
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                return false;
            location = new GeoCoordinate(latitude, longitude);
            return true;
        }

        private void Attach()
        {
            if (_engine != null || !(_map.BindingContext is IExtendedMapEngine engine))
                return;
            _engine = engine;
            // The page holding the map fills the screen, as on the phone, so that the map and the
            // drawer over it have their sizes.
            var page = _map.Parent;
            while (page != null && !(page is Page))
                page = page.Parent;
            if (page is Page shown)
            {
                foreach (var element in ((IElementController)shown).Descendants().OfType<VisualElement>())
                    element.IsPlatformEnabled = true;
                shown.Layout(new Rectangle(0, 0, Lantedor.Mobile.Core.Services.DeviceMetricsService.Instance.DeviceWidth, Lantedor.Mobile.Core.Services.DeviceMetricsService.Instance.DeviceHeight));
                shown.ForceLayout();
            }
            engine.SetListener(this);
            MoveTo(MapCameraEffect.GetMapCamera(_map));
        }

        /// <summary>
        /// Centres the map on the camera, at its zoom radius; a maximum radius only zooms in.
        /// </summary>
        private void MoveTo(MapCamera camera)
        {
            if (camera == null || camera.Latitude == 0 && camera.Longitude == 0)
                return;
            var current = MapCameraEffect.GetMapSpan(_map)?.Radius.Meters ?? 1000;
            var radius = camera.MaxZoomRadiusInMeters != 0 ? Math.Min(current, camera.MaxZoomRadiusInMeters)
                : camera.ZoomRadiusInMeters != 0 ? camera.ZoomRadiusInMeters : current;
            MapCameraEffect.SetMapSpan(_map, MapSpan.FromCenterAndRadius(new Position(camera.Latitude, camera.Longitude), Distance.FromMeters(radius)));
        }

        private IEnumerable<(string Text, Action Tap, string Name)> Lines()
        {
            var span = MapCameraEffect.GetMapSpan(_map);
            yield return (span == null ? "map: (no region)"
                : $"map: {At(span.Center.Latitude + span.LatitudeDegrees / 2, span.Center.Longitude - span.LongitudeDegrees / 2)} to {At(span.Center.Latitude - span.LatitudeDegrees / 2, span.Center.Longitude + span.LongitudeDegrees / 2)}", null, null);
            if (_searchPin != null && _searchPin.MapObject == null)
                yield return ($"pin: {_searchPin.Title} {At(_searchPin.Location.Latitude, _searchPin.Location.Longitude)}", null, _searchPin.Title);
            if (_route != null)
                yield return ($"route: {_route.Count} points to {At(_route.Last().Latitude, _route.Last().Longitude)}", null, null);
            var selectedId = _engine?.CurrentSelection?.GuidValue;
            List<IMapObjectView> views;
            lock (_views)
                views = _views.Values.OrderBy(v => v.Name).ToList();
            foreach (var view in views)
            {
                var mapObject = view.MapObject;
                var name = string.IsNullOrEmpty(view.Name) ? mapObject.GuidValue.ToString() : view.Name;
                var selected = mapObject.GuidValue == selectedId ? " (selected)" : string.Empty;
                yield return ($"@ {name} {At(mapObject.Latitude, mapObject.Longitude)}{selected}", () => _engine.Select(mapObject), name);
            }
        }

        private static string At(double latitude, double longitude) =>
            string.Format(CultureInfo.InvariantCulture, "{0:0.#####},{1:0.#####}", latitude, longitude);

        public void Add(IMapObjectView view) => Add(new[] { view });

        /// <summary>
        /// Adds the objects' markers; a marker of an entity fetches it for its name, as the
        /// native marker does for its title.
        /// </summary>
        public void Add(IEnumerable<IMapObjectView> views)
        {
            foreach (var view in views.Where(v => v?.MapObject != null).ToList())
            {
                lock (_views)
                    _views[view.MapObject.GuidValue] = view;
                (view as IEntityMapObjectView)?.PrefetchEntity();
            }
        }

        public void AddRoute(IList<GeoCoordinate> points) => _route = points?.Count > 0 ? points : null;

        public void Clear()
        {
            lock (_views)
                _views.Clear();
            _route = null;
        }

        public void Remove(IMapObjectView view) => Remove(new[] { view });

        public void Remove(IEnumerable<IMapObjectView> views)
        {
            lock (_views)
                foreach (var view in views.Where(v => v?.MapObject != null))
                    _views.Remove(view.MapObject.GuidValue);
        }

        public void SetSearchPin(SearchPinInfo searchPinInfo) => _searchPin = searchPinInfo;

        public void ClearSearchPin() => _searchPin = null;

        /// <summary>
        /// The selection is the engine's, read as the map is drawn.
        /// </summary>
        public Task Select(IMapObject mapObject) => Task.CompletedTask;

        public Task Unselect(IMapObject mapObject) => Task.CompletedTask;

        /// <summary>
        /// No picture of the map is drawn here.
        /// </summary>
        public Task<string> TakeSnapshot() => Task.FromResult<string>(null);
    }
}

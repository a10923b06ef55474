/*
 * Sends commands to a Leaflet map that runs in a web view, and returns the map's events and
 * answers to C#. Each command is either a function name plus JSON arguments passed to
 * IJSHandler.ExecuteJavascript, or a full statement passed to ExecuteRawJavascript. Every call
 * goes through the null-conditional _jsHandler, so before SetJSHandler runs, commands are dropped
 * and the returned tasks never complete. The expected order is SetJSHandler, then LoadMap (which
 * creates the GenMap global and registers the JavaScript callbacks), then LoadProviderAsync, then
 * the other commands. The EventHandler properties are only stored here; this class never raises
 * them.
 */
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options;
using Lantedor.Resources;
using Lantedor.Workspace.Components.Maps;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript
{
    public class LeafletMapJSHandler : ILeafletMapJSHandler
    {
        /// <summary>
        /// Name of the JavaScript global that LoadMap assigns and that every command uses.
        /// CreateAreaViewChangedCallback spells out "GenMap" literally, so a rename must change
        /// both places.
        /// </summary>
        private readonly string _genMap = "GenMap";
        /// <summary>
        /// Maps each icon already sent to the map to its GetHashCode value, which is also the key
        /// string used in JavaScript. It is also the lock object for
        /// AddMapObjectViewIconsIfNotExist.
        /// </summary>
        private readonly Dictionary<BufferedImage, int> _mapObjectIcons = new Dictionary<BufferedImage, int>();
        private IJSHandler _jsHandler;
        /// <summary>
        /// Replaced on each LoadProviderAsync call and completed by InvokeProviderLoaded.
        /// </summary>
        private TaskCompletionSource<bool> _providerLoadedTaskCompletion;

        public EventHandler<Guid> MapObjectViewSelected { get; set; }

        public EventHandler<bool> GeolocationTrackingChanged { get; set; }

        public EventHandler<Guid> MarkerAdded { get; set; }

        public EventHandler Loaded { get; set; }

        public EventHandler<(GeoCoordinate, GeoCoordinate)> ViewChanged { get; set; }

        public EventHandler<IList<Guid>> ClusterClicked { get; set; }

        public void AddMapObjectIcon(string key, string data)
        {
            // The key and data are placed inside double quotes without escaping, so they must not
            // contain quotes or backslashes. The base64 text and decimal hash keys used here
            // contain neither.
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.addMapObjectIcon(""{key}"", ""{data}"")");
        }

        public void AddMapObjectViewIconsIfNotExist(IEnumerable<IMapObjectView> views)
        {
            lock (_mapObjectIcons)
            {
                // Keeps views that do not implement INameAbbreviationSupport, and views that do
                // but have UseNameAbbreviationOnMapPin set. It then drops null icons and icons
                // already cached. The query is lazy and runs inside the lock. Example: two views
                // that share an uncached icon A, plus one view with a cached icon B, yield only A,
                // sent once.
                var icons = views
                            .Where(v => !(v is INameAbbreviationSupport nS) || nS.UseNameAbbreviationOnMapPin)
                            .Where(v => v.Icon != null && !_mapObjectIcons.ContainsKey(v.Icon))
                            .Select(v => v.Icon)
                            .Distinct();

                foreach (var icon in icons)
                {
                    // A negative hash gives a key such as "-42"; the key stays a plain decimal
                    // string either way.
                    var hash = icon.GetHashCode();
                    if (!_mapObjectIcons.ContainsKey(icon))
                    {
                        _mapObjectIcons.Add(icon, hash);
                    }

                    // An icon with no Image is still recorded above, so a later call will not send
                    // it even after an image is assigned.
                    if (icon.Image != null)
                    {
                        // When _jsHandler is null, the data is null and AddMapObjectIcon does
                        // nothing anyway.
                        AddMapObjectIcon(hash.ToString(), _jsHandler?.ConvertImageToBase64(icon.Image));
                    }
                }
            }
        }

        /// <summary>
        /// The single-object overload serializes to a JSON object and the enumerable overload to a
        /// JSON array; both go to the same JavaScript function.
        /// </summary>
        public void AddMapObjectTypes(MapObjectType mapObjectType)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.addMapObjectTypes", ConvertToJson(mapObjectType));
        }

        public void AddMapObjectTypes(IEnumerable<MapObjectType> mapObjectTypes)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.addMapObjectTypes", ConvertToJson(mapObjectTypes));
        }

        public void AddMapObjectToMap(MapObjectData mapObjectData)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.addMapObjectToMap", ConvertToJson(mapObjectData));
        }

        public void AddMapObjectsToMap(IEnumerable<MapObjectData> mapObjectData)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.addMapObjectsToMap", ConvertToJson(mapObjectData));
        }

        public void AddOrUpdateMapObjects(MapObjectData mapObjectData)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.addOrUpdateMapObjects", ConvertToJson(mapObjectData));
        }

        public void AddOrUpdateMapObjects(IEnumerable<MapObjectData> mapObjectData)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.addOrUpdateMapObjects", ConvertToJson(mapObjectData));
        }

        public void CenterMapObject(string id)
        {
            // A string id is serialized as an escaped JSON string literal.
            _jsHandler?.ExecuteJavascript($@"{_genMap}.centerMapObject", ConvertToJson(id));
        }

        public void CenterMapObject(Guid id)
        {
            // A Guid serializes as a quoted, lowercase, hyphenated string, for example
            // "dc2d9dd8-…".
            _jsHandler?.ExecuteJavascript($@"{_genMap}.centerMapObject", ConvertToJson(id));
        }

        public void ClearAllItems(bool clearPins = true)
        {
            // The flag is passed as the JavaScript literal true or false.
            _jsHandler?.ExecuteJavascript($@"{_genMap}.clearAllItems", CSBoolToJSBool(clearPins));
        }

        public void ClearItemsOfTypes(Guid typeId)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.clearItemsOfTypes", ConvertToJson(typeId));
        }

        public void ClearItemsOfTypes(IEnumerable<string> typeIds)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.clearItemsOfTypes", ConvertToJson(typeIds));
        }

        public void ClearItemsOfTypes(IEnumerable<Guid> typeIds)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.clearItemsOfTypes", ConvertToJson(typeIds));
        }

        public void ClearMap()
        {
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.clearMap()");
        }

        public void ClearSelection()
        {
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.clearSelection()");
        }

        public void CenterView(int? zoom = null, SetViewOptions options = null)
        {
            // The list entries are JavaScript source text. The first is an expression evaluated in
            // the page, which projects [0, 0]. The others are JSON, or null when zoom or options
            // is null.
            _jsHandler?.ExecuteJavascript($@"{_genMap}.setView",
                           new List<object> { $@"{_genMap}.toGreatMapProjection([0, 0])", zoom == null ? null : ConvertToJson(zoom), ConvertToJson(options) });
        }

        public void SetView(double latitude, double longitude, int? zoom = null, SetViewOptions options = null)
        {
            // The coordinates are formatted with the invariant culture, so a locale that uses a
            // comma as the decimal separator does not produce invalid array syntax, for example
            // "[45,5, 73,6]".
            _jsHandler?.ExecuteJavascript($@"{_genMap}.setView",
                           new List<object> { FormattableString.Invariant($@"[{latitude}, {longitude}]"), zoom == null ? null : ConvertToJson(zoom), ConvertToJson(options) });
        }

        public void SetView(GeoCoordinate geoCoordinate, int? zoom = null, SetViewOptions options = null)
        {
            SetView(geoCoordinate.Latitude, geoCoordinate.Longitude, zoom, options);
        }

        /// <summary>
        /// Offsets use the invariant culture for the same reason as SetView.
        /// </summary>
        public void PanBy(double x, double y, ZoomPanOptions options = null)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.panBy",
                new List<object> { FormattableString.Invariant($@"[{x}, {y}]"), ConvertToJson(options) });
        }

        /// <summary>
        /// The returned task completes only when the callback receives the LatLng string and
        /// JSBridgeHelper parses it. With no handler it never completes, and a second callback
        /// would throw, because SetResult throws on a completed source.
        /// </summary>
        public Task<GeoCoordinate> GetCenter()
        {
            var taskCompletion = new TaskCompletionSource<GeoCoordinate>();

            Action<string> callback = result =>
            {
                taskCompletion.SetResult(JSBridgeHelper.GetCoordinateFromLatLng(result));
            };
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.getCenter().toString()", callback);

            return taskCompletion.Task;
        }

        public Task<(GeoCoordinate topLeft, GeoCoordinate bottomRight)> GetBounds()
        {
            var taskCompletion = new TaskCompletionSource<(GeoCoordinate, GeoCoordinate)>();

            Action<string> callback = result =>
            {
                taskCompletion.SetResult(JSBridgeHelper.GetBoundsFromBox(result));
            };
            // Leaflet's toBBoxString gives "west,south,east,north"; JSBridgeHelper turns that into
            // the top-left and bottom-right tuple.
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.getBounds().toBBoxString()", callback);

            return taskCompletion.Task;
        }

        public void FitBounds(double[,] bounds, FitBoundsOptions fitBoundsOptions = null)
        {
            // Json.NET writes a rectangular array as nested arrays, for example
            // [[45.5,-73.6],[45.6,-73.5]].
            string serializedBounds = ConvertToJson(bounds);
            // Null options give null, which interpolates as empty text and leaves
            // "fitBounds([[…]], )". JavaScript accepts that trailing comma in a call.
            string serializedOptions = ConvertToJson(fitBoundsOptions);
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.fitBounds({serializedBounds}, {serializedOptions})");
        }

        public void FitBounds(IBounds bounds, FitBoundsOptions fitBoundsOptions = null)
        {
            // The first row is the southwest corner and the second the northeast, each as latitude
            // then longitude.
            var corners = new double[,]
            {
                { bounds.Southwest.Latitude, bounds.Southwest.Longitude },
                { bounds.Northeast.Latitude, bounds.Northeast.Longitude },
            };
            FitBounds(corners, fitBoundsOptions);
        }

        public void SetMapObjectTypesVisible(string id, bool visible)
        {
            // The id becomes a quoted JSON string, or a JSON array in the enumerable overloads.
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.setMapObjectTypesVisible({ConvertToJson(id)}, {CSBoolToJSBool(visible)})");
        }

        public void SetMapObjectTypesVisible(Guid id, bool visible)
        {
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.setMapObjectTypesVisible({ConvertToJson(id)}, {CSBoolToJSBool(visible)})");
        }

        public void SetMapObjectTypesVisible(IEnumerable<string> ids, bool visible)
        {
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.setMapObjectTypesVisible({ConvertToJson(ids)}, {CSBoolToJSBool(visible)})");
        }

        public void SetMapObjectTypesVisible(IEnumerable<Guid> ids, bool visible)
        {
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.setMapObjectTypesVisible({ConvertToJson(ids)}, {CSBoolToJSBool(visible)})");
        }

        public void LeafletHandleGeolocationResponse(Xamarin.Essentials.Location location)
        {
            if (location == null)
                return;
            // Invariant formatting keeps decimal points in the coordinates. The timestamp is
            // UtcTicks, counted in 100-nanosecond units, not JavaScript milliseconds. When Course
            // has no value, the heading line is empty and leaves a trailing comma after timestamp,
            // which object literals allow.
            _jsHandler?.ExecuteRawJavascript(FormattableString.Invariant($@"{_genMap}._handleGeolocationResponse({{
                coords: {{
                    latitude: {location.Latitude},
                    longitude: {location.Longitude},
                    accuracy: {location.Accuracy},
                    timestamp: {location.Timestamp.UtcTicks},
                    {(location.Course.HasValue ? FormattableString.Invariant($"heading: {location.Course}") : "")}
                }}
            }});"));
        }

        public void LoadMap(MapOptions uiOptions)
        {
            // Creates the map in the element with id 'map' and stores it in the global that every
            // other command dereferences.
            _jsHandler?.ExecuteRawJavascript($@"{_genMap} = new GWM.Map('map', {ConvertToJson(uiOptions)})");
            // Event callbacks can only be attached after the map object exists, so this must
            // follow the statement above.
            SubscribeHandler();
        }

        public Task LoadProviderAsync(MapProviderType providerInfoType, IMapProviderOptions providerOptions)
        {
            // A new source each call abandons any earlier pending task; that task never completes.
            _providerLoadedTaskCompletion = new TaskCompletionSource<bool>();

            // The bridge-prefixed invokeProviderLoaded call goes with the request. The returned
            // task completes only when InvokeProviderLoaded runs.
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.loadProviderAsync('{providerInfoType.ToText()}', {ConvertToJson(providerOptions)})", null, $"{_jsHandler?.Bridge.Prefix}invokeProviderLoaded();");

            return _providerLoadedTaskCompletion.Task;
        }

        public void RemoveItem(string id)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.removeItem", ConvertToJson(id));
        }

        public void RemoveItems(IEnumerable<string> ids)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.removeItems", ConvertToJson(ids));
        }

        public void RemoveItem(Guid id)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.removeItem", ConvertToJson(id));
        }

        public void RemoveItems(IEnumerable<Guid> ids)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.removeItems", ConvertToJson(ids));
        }

        public void Select(string id, bool emitMapObjectSelect = true)
        {
            // The id is wrapped in double quotes by hand rather than through ConvertToJson. For a
            // Guid this gives its lowercase hyphenated text.
            _jsHandler?.ExecuteJavascript($@"{_genMap}.select",
                            new List<object> { $"\"{id}\"", CSBoolToJSBool(emitMapObjectSelect) });
        }

        public void Select(Guid id, bool emitMapObjectSelect = true)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.select",
                            new List<object> { $"\"{id}\"", CSBoolToJSBool(emitMapObjectSelect) });
        }

        public void SetGeolocationEnabled(bool enabled)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.setGeolocationEnabled", CSBoolToJSBool(enabled));
        }

        public void SetGeolocationMarkerVisible(bool visible)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.setGeolocationMarkerVisible", CSBoolToJSBool(visible));
        }

        public void SetGeolocationTrackingEnabled(bool watch)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.setGeolocationTrackingEnabled", CSBoolToJSBool(watch));
        }

        public void SetJSHandler(IJSHandler jsHandler)
        {
            _jsHandler = jsHandler;
        }

        public void SetMapObjectTypeVisible(string type, bool visible)
        {
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.setMapObjectTypeVisible(""{type}"", {CSBoolToJSBool(visible)})");
        }

        public void UpdateGeolocationMarkerPosition(double latitude, double longitude, double? heading, bool panToIt = false)
        {
            // heading.ToString() uses the invariant culture, and a null heading becomes the
            // JavaScript value null.
            _jsHandler?.ExecuteRawJavascript(FormattableString.Invariant($@"{_genMap}.updateGeolocationMarkerPosition({{lat: {latitude}, lng: {longitude}}}, {heading?.ToString(CultureInfo.InvariantCulture) ?? "null"}, {CSBoolToJSBool(panToIt)})"));
        }

        public void UpdateGeolocationMarkerPosition(GeoCoordinate coord, double? heading, bool panToIt = false)
        {
            _jsHandler?.ExecuteRawJavascript(FormattableString.Invariant($@"{_genMap}.updateGeolocationMarkerPosition({{lat: {coord.Latitude}, lng: {coord.Longitude}}}, {heading?.ToString(CultureInfo.InvariantCulture) ?? "null"}, {CSBoolToJSBool(panToIt)})"));
        }

        public void UpdateMapObject(MapObjectData mapObjectData)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.updateMapObject", ConvertToJson(mapObjectData));
        }

        public void UpdateMapObjects(IEnumerable<MapObjectData> mapObjectData)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.updateMapObjects", ConvertToJson(mapObjectData));
        }

        public void SetAttributionMargins(AttributionMargin margin)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.setAttributionMargins", ConvertToJson(margin));
        }

        public void SetAttributionPosition(string position)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.setAttributionPosition", ConvertToJson(position));
        }

        public void SetZoom(int zoom, ZoomPanOptions options = null)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.setZoom", new List<object> { ConvertToJson(zoom), ConvertToJson(options) });
        }

        public void ZoomIn(int? delta = null, ZoomOptions options = null)
        {
            // A null delta becomes a null entry, so zoomIn gets no explicit step.
            _jsHandler?.ExecuteJavascript($@"{_genMap}.zoomIn", new List<object> { ConvertToJson(delta), ConvertToJson(options) });
        }

        public void ZoomOut()
        {
            _jsHandler?.ExecuteRawJavascript($@"{_genMap}.zoomOut()");
        }

        public void UpdateCurrentProviderOptions(IMapProviderOptions providerOptions)
        {
            _jsHandler?.ExecuteJavascript($@"{_genMap}.updateCurrentProviderOptions", ConvertToJson(providerOptions));
        }

        public void InvokeProviderLoaded()
        {
            // Does nothing before any LoadProviderAsync call. A second call for the same load
            // throws, because SetResult can run only once.
            _providerLoadedTaskCompletion?.SetResult(true);
        }

        /// <summary>
        /// Returns null for a null argument, and callers pass that null on unchanged. Property
        /// names are camel-cased, so Latitude becomes "latitude", and null properties are omitted.
        /// A bare string "abc" becomes "\"abc\"".
        /// </summary>
        public string ConvertToJson(object parameter)
        {
            string serializedObj = null;
            if (!(parameter is null))
            {
                var settings = new JsonSerializerSettings();
                settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
                settings.NullValueHandling = NullValueHandling.Ignore;
                serializedObj = JsonConvert.SerializeObject(parameter, settings);
            }
            return serializedObj;
        }

        #region Private methods
        private void SubscribeHandler()
        {
            if (_jsHandler != null)
            {
                // Each registration passes the event name as a quoted JavaScript string and an
                // arrow-function source built by CreateCallback.
                _jsHandler.ExecuteJavascript($@"{_genMap}.on", new List<object> { "'mapobjectselect'", CreateBridgeItemSelectedCallback() });
                _jsHandler.ExecuteJavascript($@"{_genMap}.on", new List<object> { "'geolocationtrackingchange'", CreateGeolocationTrackingChangedCallback() });
                _jsHandler.ExecuteJavascript($@"{_genMap}.on", new List<object> { "'mapobjectshow'", CreateMarkerAddedCallback() });
                _jsHandler.ExecuteJavascript($@"{_genMap}.on", new List<object> { "'clusterclickmaxzoom'", CreateClusterClickedCallback() });
                // whenReady takes only the callback, so it is not wrapped in a list.
                _jsHandler.ExecuteJavascript($@"{_genMap}.whenReady", CreateLoadedCallback());
                // Pans, zooms and resizes all report the new bounding box through the same
                // callback.
                _jsHandler.ExecuteJavascript($@"{_genMap}.on", new List<object> { "'moveend'", CreateAreaViewChangedCallback() });
                _jsHandler.ExecuteJavascript($@"{_genMap}.on", new List<object> { "'zoomend'", CreateAreaViewChangedCallback() });
                _jsHandler.ExecuteJavascript($@"{_genMap}.on", new List<object> { "'resize'", CreateAreaViewChangedCallback() });
            }
        }

        private string CreateAreaViewChangedCallback()
        {
            return CreateCallback("", $"invokeViewChangedCallback(GenMap.getBounds().toBBoxString());");
        }

        private string CreateBridgeItemSelectedCallback()
        {
            return CreateCallback("event", $"invokeMapObjectViewSelected(event.mapObjectView.id);");
        }

        private string CreateGeolocationTrackingChangedCallback()
        {
            return CreateCallback("event", $"invokeGeolocationTrackingChanged(event.watch.toString());");
        }

        private string CreateMarkerAddedCallback()
        {
            return CreateCallback("event", $"invokeMarkerAdded(event.mapObjectView.id);");
        }

        private string CreateClusterClickedCallback()
        {
            // The marker ids are joined with commas by Array.toString, for example "a,b,c".
            return CreateCallback("event", $"invokeClusterClicked(event.markers.map(marker => marker.id).toString());");
        }

        private string CreateLoadedCallback()
        {
            return CreateCallback("", $"invokeLoaded();");
        }

        private string CreateCallback(string parameterName, string content)
        {
            // CreateCallback("event", "invokeMarkerAdded(event.mapObjectView.id);") yields
            // "(event) => {" + prefix + "invokeMarkerAdded(event.mapObjectView.id);}", with the
            // bridge prefix placed before the function name.
            return $"({parameterName}) => {{" + _jsHandler?.Bridge.Prefix + $"{content}}}";
        }

        private string CSBoolToJSBool(bool b)
        {
            // Boolean.ToString gives "True" or "False", and lowering it gives the JavaScript
            // literals.
            return b.ToString().ToLower();
        }
        #endregion
    }
}

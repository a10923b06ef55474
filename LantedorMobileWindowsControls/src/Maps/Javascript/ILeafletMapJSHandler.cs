/*
 * Commands and notifications for a Leaflet map driven through JavaScript. They cover loading
 * providers and the map, adding, updating, removing and selecting map objects, toggling type
 * visibility, controlling the geolocation marker, and changing view, pan and zoom. Most id-based
 * calls have string and Guid overloads, and single and batch forms. Notifications are
 * delegate-typed properties rather than events, and the JavaScript handler is supplied through
 * SetJSHandler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options;
using Xamarin.Essentials;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript
{
    public interface ILeafletMapJSHandler
    {
        /// <summary>
        /// Because these are settable properties, assigning with = replaces any earlier handler; +=
        /// reads the value, combines it and writes it back.
        /// </summary>
        EventHandler<Guid> MapObjectViewSelected { get; set; }
        EventHandler<bool> GeolocationTrackingChanged { get; set; }
        EventHandler<Guid> MarkerAdded { get; set; }
        /// <summary>
        /// Carries the visible corners as a tuple, the same shape that GetBounds returns.
        /// </summary>
        EventHandler<(GeoCoordinate topLeft, GeoCoordinate bottomRight)> ViewChanged { get; set; }
        EventHandler Loaded { get; set; }
        EventHandler<IList<Guid>> ClusterClicked { get; set; }

        void SetGeolocationEnabled(bool enabled);
        /// <summary>
        /// Heading may be null and panToIt defaults to false; the next overload takes a
        /// GeoCoordinate instead of raw latitude and longitude.
        /// </summary>
        void UpdateGeolocationMarkerPosition(double latitude, double longitude, double? heading, bool panToIt = false);
        void UpdateGeolocationMarkerPosition(GeoCoordinate coord, double? heading, bool panToIt = false);
        Task<GeoCoordinate> GetCenter();
        Task<(GeoCoordinate topLeft, GeoCoordinate bottomRight)> GetBounds();
        void SetGeolocationTrackingEnabled(bool enabled);
        void SetGeolocationMarkerVisible(bool visible);
        void SetJSHandler(IJSHandler jsHandler);
        /// <summary>
        /// The string and Guid overloads both default emitMapObjectSelect to true.
        /// </summary>
        void Select(string id, bool emitMapObjectSelect = true);
        void Select(Guid id, bool emitMapObjectSelect = true);

        void AddMapObjectViewIconsIfNotExist(IEnumerable<Workspace.Components.Maps.IMapObjectView> views);

        void AddMapObjectTypes(MapObjectType mapObjectType);
        void AddMapObjectTypes(IEnumerable<MapObjectType> mapObjectTypes);

        void AddMapObjectsToMap(IEnumerable<MapObjectData> mapObjectDatas);

        void AddOrUpdateMapObjects(MapObjectData mapObject);
        void AddOrUpdateMapObjects(IEnumerable<MapObjectData> mapObjectDatas);
        void AddMapObjectToMap(MapObjectData mapObjectData);

        void CenterMapObject(string id);
        void CenterMapObject(Guid id);

        void ClearMap();
        void ClearSelection();

        void UpdateMapObjects(IEnumerable<MapObjectData> mapObjectDatas);
        void UpdateMapObject(MapObjectData mapObjectData);

        void SetAttributionMargins(AttributionMargin margin);
        void SetAttributionPosition(string position);

        void SetMapObjectTypeVisible(string type, bool visible);

        void RemoveItems(IEnumerable<string> ids);
        void RemoveItem(string id);
        void RemoveItems(IEnumerable<Guid> ids);
        void RemoveItem(Guid id);
        /// <summary>
        /// clearPins defaults to true, while the id-based and type-based removals take no such
        /// flag.
        /// </summary>
        void ClearAllItems(bool clearPins = true);

        void ClearItemsOfTypes(Guid typeId);
        void ClearItemsOfTypes(IEnumerable<string> typeIds);
        void ClearItemsOfTypes(IEnumerable<Guid> typeIds);

        /// <summary>
        /// LoadMap takes MapOptions, while LoadProviderAsync takes a provider type and options and
        /// returns a Task.
        /// </summary>
        void LoadMap(MapOptions uiOptions);

        void LeafletHandleGeolocationResponse(Location location);

        Task LoadProviderAsync(MapProviderType providerInfoType, IMapProviderOptions providerOptions);
        void CenterView(int? zoom = default, SetViewOptions options = default);
        void SetView(double latitude, double longitude, int? zoom = default, SetViewOptions options = default);
        void SetView(GeoCoordinate center, int? zoom = default, SetViewOptions options = default);

        void PanBy(double x, double y, ZoomPanOptions options = default);
        /// <summary>
        /// Bounds come either as a raw two-dimensional double array or as IBounds.
        /// </summary>
        void FitBounds(double[,] bounds, FitBoundsOptions fitBoundsOptions = default);
        void FitBounds(IBounds bounds, FitBoundsOptions fitBoundsOptions = default);

        // Visibilty
        void SetMapObjectTypesVisible(Guid id, bool visible);
        void SetMapObjectTypesVisible(string id, bool visible);
        void SetMapObjectTypesVisible(IEnumerable<string> ids, bool visible);
        void SetMapObjectTypesVisible(IEnumerable<Guid> ids, bool visible);

        // Zoom methods
        void SetZoom(int zoom, ZoomPanOptions options = default);
        /// <summary>
        /// ZoomIn takes an optional step, while ZoomOut takes none.
        /// </summary>
        void ZoomIn(int? delta = default, ZoomOptions options = default);
        void ZoomOut();

        void AddMapObjectIcon(string key, string data);

        // internal
        void InvokeProviderLoaded();
        string ConvertToJson(object parameter);
    }
}

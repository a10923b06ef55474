/*
 * Declares the service that the map code calls for everything about the map on screen. Entity map
 * object views call GetIcon while they are built, and entity map objects are handed this service
 * to prefetch their entity through it. A tapped search result first sets
 * LastSearchResultTappedBounds and calls SetViewArea with the same bounds. It then calls the
 * SelectAsync overload that takes a location and a type, and it selects its own map object only
 * when that call returns false.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// The maps of the system as the app shows them: the map on screen, its objects, their views
    /// and icons, selection, search pin and map engines.
    /// </summary>
    public interface IMapService
    {
        IMapContext CurrentContext { get; set; }

        IMapObject SelectedLocatableObject { get; }

        /// <summary>
        /// A tapped search result sets this to the bounds it moves the map to, just before it calls
        /// SetViewArea with those bounds.
        /// </summary>
        IBounds LastSearchResultTappedBounds { get; set; }

        bool IsMapSelectionEnabled { get; }

        bool SupportsStreetView { get; }

        event EventHandler<Guid> SelectionTargetRequested;

        event EventHandler<IMapObject> SelectedLocatableObjectChanged;

        event EventHandler<List<IMapObject>> ExposeItemsRequested;

        Task<IEnumerable<IMapEntity>> GetFloorsForMap(Guid mapId);

        Task<IBounds> GetMapDefaultViewAsync(Guid mapId);

        IEnumerable<string> GetSupportedMapObjectFromProviders();

        Task<Guid> GetAreaIdForCurrentMapAsync();

        Task<Guid> GetCurrentMapParentAreaIdAsync();

        Task<IMapEntity> GetLastOrDefaultMapAsync();

        void AddDirections(Directions directions);

        /// <summary>
        /// Callers may leave out everything but the predicate. The defaults are then any provider,
        /// no location, int.MaxValue results, no entity prefetching and no cancellation token.
        /// </summary>
        Task<IEnumerable<IMapObject>> QueryCacheAsync(Func<IMapObject, bool> predicate, Guid? providerId = null,
            GeoCoordinate location = null, int maxResults = int.MaxValue, bool prefetchEntites = false, CancellationToken? token = null);

        Task<Guid> GetMapIdAsync();

        bool IsMapObjectTypeSupported(Guid mapObjectType);

        void AddMapObjectTypeSupport(Guid mapObjectType);

        IBounds GetViewArea();

        void SetViewArea(IBounds viewArea);

        /// <summary>
        /// T must be an Entity with a public parameterless constructor, and fields is a params
        /// array, so a caller may pass no field names.
        /// </summary>
        Task<T> PrefetchEntityAsync<T>(Guid entityId, params string[] fields) where T : Entity, new();

        Task GoToAsync(IBounds viewArea);

        Task<IList<IEntityMapObject>> RetrieveCamerasInRangeAsync(GeoCoordinate location, Distance radius, int maximum);

        /// <summary>
        /// Gives the icon for a map object type and passes its tint colour back through the out
        /// parameter. Entity map object views take both as their starting look.
        /// </summary>
        BufferedImage GetIcon(Guid type, out Color tintColor);

        Icons GetIconPath(Guid type);

        Task<List<IMapObject>> QueryMapObjectsAsync(CancellationToken cancellationToken, MapObjectProviderContext context);

        Task SelectAsync(IMapObject mapObject);

        Task<bool> SelectAsync(object source);

        /// <summary>
        /// A tapped search result falls back to selecting its own map object when this returns
        /// false.
        /// </summary>
        Task<bool> SelectAsync(GeoCoordinate location, Guid type);

        void ExposeItems(List<IMapObject> mapObjects);

        Task ShowStreetView(INavigationService navigationService, GeoCoordinate location);

        Task<IList<IMapObjectView>> CreateViews(IList<IMapObject> mapObjects);

        IEnumerable<IMapObject> FilterMapObjectsInBounds(IEnumerable<IMapObject> mapObjects, IBounds bounds, int maxItem);

        IMapEngineImplementation GetDefaultMapEngine();

        IMapEngineImplementation GetMapEngineForProvider(Guid providerId);

        bool IsMapProviderSupported(Guid providerId);

        void SetSearchPin(SearchPinInfo pin);

        SearchPinInfo GetLastSearchPin();

        void ClearSearchPin();
    }
}

/*
 * Supplies the preset selection page for one map. Query loads the map's presets and favorites
 * through the map presets service, filters them by name, and wraps each match in a
 * MapPresetSelectionView. The favorite action of each view saves through the same service. The
 * service is resolved from the Prism container once at construction, and every query fetches the
 * presets again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Maps.Interfaces;
using Lantedor.Mobile.Maps.DataTemplates;
using Xamarin.Forms;
using Prism;
using Prism.Ioc;

namespace Lantedor.Mobile.Maps.Data
{
    /// <seealso cref="Lantedor.Mobile.Interfaces.Data.ElementSelectionPageDelegateBase" />
    public class MapPresetsDelegateHandler : ElementSelectionPageDelegateBase
    {
        private Guid _mapId;
        private IMapPresetsService _mapPresetService;

        /// <summary>
        /// A new selector is created on each read.
        /// </summary>
        public override DataTemplateSelector ItemTemplateSelector => new MapPresetsDataTemplateSelector();

        /// <summary>
        /// Initializes a new instance of the <see cref="MapPresetsDelegateHandler"/> class.
        /// </summary>
        /// <param name="mapId">The map identifier.</param>
        public MapPresetsDelegateHandler(Guid mapId)
        {
            _mapId = mapId;
            // The map itself is the only available selection.
            AvailableSelection = new List<Guid> { mapId };
            _mapPresetService = PrismApplicationBase.Current.Container.Resolve<IMapPresetsService>();
        }

        /// <summary>
        /// Override for handling your query.
        /// </summary>
        /// <param name="page">Requested Page.</param>
        /// <param name="searchQuery">Requested search query</param>
        public override async Task<IList<IElementView>> Query(int page, string searchQuery, int pageSize)
        {
            // Without a service, or when the service has nothing for this map, null is returned
            // instead of an empty list.
            if (_mapPresetService == null) return null;
            var service = _mapPresetService?.ForMap(_mapId);
            if (service == null) return null;
            // Page and page size are not used; every query returns all matching presets.
            var geoBounds = await service.GetPresetsAsync();
            var favorites = await service.GetFavorites();
            var elementViews = new List<IElementView>();

            if (geoBounds != null)
            {
                foreach (var geoBound in geoBounds)
                {
                    // Case-insensitive substring match, so an empty query keeps every preset, and
                    // searchQuery must not be null; for example, the query "lob" matches "Main
                    // Lobby".
                    if (geoBound.Name.ToLower().Contains(searchQuery.ToLower()))
                    {
                        // A preset is marked favorite when any favorite has the same name, and it
                        // is the default view when its name is exactly "Home".
                        var mapPresetItem = new MapPresetItem(geoBound.Name, geoBound, _mapId, favorites.Any(x => x.Name == geoBound.Name), geoBound.Name == "Home");
                        elementViews.Add(CreateView(mapPresetItem));
                    }
                }
            }

            return elementViews;
        }

        /// <summary>
        /// Being async void, the command that triggers it neither waits for the save nor observes
        /// its failure; it uses the preset's own map id rather than the handler's.
        /// </summary>
        private async void UpdateFavoritesCommand(MapPresetItem mapPreset)
        {
            var service = _mapPresetService?.ForMap(mapPreset.MapId);
            if (service != null)
            {
                await service.SetFavoriteAsync(mapPreset);
            }
        }

        private IElementView CreateView(object element)
        {
            if (element is MapPresetItem mapPresetItem)
            {
                return new MapPresetSelectionView(mapPresetItem) { UpdateFavoritesAction = UpdateFavoritesCommand };
            }
            // Elements other than MapPresetItem get no view.
            return null;
        }
    }
}

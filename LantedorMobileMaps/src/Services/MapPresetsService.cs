/*
 * Loads and caches, per selected map, the map's entity, its default view and its view-area
 * presets, and keeps the user's favorite presets in persistent settings. Callers pick the map with
 * ForMap, which clears the caches when the id changes; the other methods then work on that map,
 * and GetMapEntityAsync returns null until a non-empty id is chosen. The preset list starts with
 * the default view labelled with the home text, when one exists, followed by the presets sorted by
 * name. Favorites are stored as names under user id then map id and are matched back against the
 * loaded presets.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Maps.Interfaces;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.Services
{
    internal class MapPresetsService : IInitializedMapPresetsService
    {
        /// <summary>
        /// Guid.Empty until ForMap is called; the cached fields below all belong to this id.
        /// </summary>
        private Guid _mapId;
        private IMapEntity _mapEntity;
        private IBounds _defaultViewArea;
        private ObservableCollection<IBounds> _mapPresets;
        private readonly IWorkspaceSecurityCenterClient _securityCenterClient;
        private readonly IMapService _mapService;
        private readonly IPersistentSettingsService _persistentSettingsService;

        /// <summary>
        /// Name given to the default view's bounds, both in GetDefaultViewAsync and as the first
        /// preset entry.
        /// </summary>
        internal static string DefaultViewMapPresetText = ResourcesProvider.GetString("STR_LABEL_HOME");

        /// <summary>
        /// Initialize a new instance of <see cref="MapPresetsService"/> class.
        /// </summary>
        /// <param name="scClient"></param>
        /// <param name="mapService"></param>
        /// <param name="persistentSettingsService"></param>
        public MapPresetsService(IWorkspaceSecurityCenterClient scClient, IMapService mapService, IPersistentSettingsService persistentSettingsService)
        {
            _securityCenterClient = scClient;
            _mapService = mapService;
            _persistentSettingsService = persistentSettingsService;
        }

        /// <summary>
        /// Gets a value indicating whether there are presets saved for the map.
        /// </summary>
        /// <returns>Returns true if there are preset otherwise false.</returns>
        public async Task<bool> HasPresetsAsync()
        {
            // A map with no presets leaves the cache null, so each call for such a map queries the
            // entity again.
            if (_mapPresets == null)
            {
                await GetPresetsAsync();
            }

            if (_mapPresets != null && _mapPresets.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets current map favorites.
        /// </summary>
        public async Task<List<IBounds>> GetFavorites()
        {
            if (_mapPresets == null)
                await GetPresetsAsync();
            var favoritePresets = _persistentSettingsService.FavoriteMapPresets;
            // FirstOrDefault over the dictionary yields a pair with a null Value when no entry
            // matches, so a user or map with no saved favorites ends in the empty list below.
            var userFavorites = favoritePresets.FirstOrDefault(x => x.Key == _securityCenterClient.IdentityClaims.UserId).Value;
            var filteredPresets = userFavorites?.FirstOrDefault(x => x.Key == _mapId).Value;
            // If _mapPresets is still null here, none of the user's saved names for this map
            // are matched.
            var existingPresets = filteredPresets?.Intersect(_mapPresets?.Select(x => x.Name) ?? Enumerable.Empty<string>())?.ToList();

            if (existingPresets != null && _mapPresets != null)
            {
                // The result holds the cached preset bounds objects, in preset order; saved names
                // that match no current preset are left out.
                var favorites = _mapPresets.Where(x => existingPresets.Contains(x.Name)).ToList();
                return favorites;
            }

            return new List<IBounds>();
        }

        /// <summary>
        /// Gets the default view of the map in geographic coordinates.
        /// </summary>
        /// <returns>Returns the default view if one exist or the current map view.</returns>
        public async Task<IBounds> GetDefaultViewAsync()
        {
            if (_defaultViewArea != null)
            {
                return _defaultViewArea;
            }

            var mapEntity = await GetMapEntityAsync();
            IDefaultView defaultView = null;

            if (mapEntity != null) defaultView = await mapEntity.GetDefaultViewAsync();

            if (defaultView != null)
            {
                _defaultViewArea = defaultView.ToBounds(mapEntity.GeoLocalized, DefaultViewMapPresetText);
                return _defaultViewArea;
            }
            // Without a stored default view, the current map view is cached and returned; it stays
            // cached until ForMap switches map, even if the view later moves.
            _defaultViewArea = _mapService.CurrentContext?.ViewArea;
            return _defaultViewArea;
        }

        /// <summary>
        /// Gets presets of the map.
        /// </summary>
        public async Task<ObservableCollection<IBounds>> GetPresetsAsync()
        {
            if (_mapPresets != null)
            {
                return _mapPresets;
            }

            try
            {
                var mapEntity = await GetMapEntityAsync();

                // Returns null without caching, so a later call retries loading.
                if (mapEntity == null)
                    return null;

                var viewAreaCollection = await mapEntity.GetViewAreaPresetsAsync();
                var mapPresets = viewAreaCollection?.ToList().OrderBy(x => x.Name);

                // The default view is added only when the map also has presets; a map with only a
                // default view yields null.
                if (mapPresets != null && mapPresets.Any())
                {
                    // The cache is assigned before the remaining awaits, so an exception partway
                    // leaves the entries added so far cached and returned.
                    _mapPresets = new ObservableCollection<IBounds>();
                    var defaultView = await mapEntity.GetDefaultViewAsync();
                    if (defaultView != null)
                    {
                        var geoBounds = defaultView.ToBounds(mapEntity.GeoLocalized, DefaultViewMapPresetText);
                        _mapPresets.Add(geoBounds);
                    }

                    foreach (var viewArea in mapPresets)
                    {
                        var geoBounds = viewArea.ToBounds(mapEntity.GeoLocalized, viewArea.Name);
                        _mapPresets.Add(geoBounds);
                    }
                }
                else
                {
                    _mapPresets = null;
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace($"Error while getting map presets for {_mapId}", e);
            }

            return _mapPresets;
        }

        /// <summary>
        /// Selects the map the service works on.
        /// </summary>
        public IInitializedMapPresetsService ForMap(Guid mapId)
        {
            // Repeating the same id keeps every cache; a new id drops all three so nothing from
            // the previous map carries over.
            if (_mapId != mapId)
            {
                _mapEntity = null;
                _mapPresets = null;
                _defaultViewArea = null;
                _mapId = mapId;
            }

            // Guid.Empty yields null, signalling that no map is selected.
            return _mapId != Guid.Empty ? this : null;
        }

        public async Task SetFavoriteAsync(IMapPresetItem presetItem)
        {
            try
            {
                // The favorite list is toggled for this preset by IBounds equality, and its names
                // are used only when this user or map has no stored entry yet.
                var currentFavorites = await GetFavorites();
                if (!currentFavorites.Contains(presetItem.GeoBounds))
                {
                    currentFavorites.Add(presetItem.GeoBounds);
                }
                else
                {
                    currentFavorites.Remove(presetItem.GeoBounds);
                }

                var favoritesNames = currentFavorites.Select(x => x.Name).ToList();
                var currentSettings = _persistentSettingsService.FavoriteMapPresets;
                if (currentSettings.ContainsKey(_securityCenterClient.IdentityClaims.UserId))
                {
                    var userPresets = currentSettings.FirstOrDefault(x => x.Key == _securityCenterClient.IdentityClaims.UserId);
                    // For an existing map entry the stored names are toggled directly by the
                    // item's Name instead of being replaced with favoritesNames.
                    if (userPresets.Value.ContainsKey(_mapId))
                    {
                        var mapPresets = userPresets.Value.FirstOrDefault(x => x.Key == _mapId);
                        if (mapPresets.Value.Contains(presetItem.Name))
                        {
                            mapPresets.Value.Remove(presetItem.Name);
                        }
                        else
                        {
                            mapPresets.Value.Add(presetItem.Name);
                        }
                    }
                    else
                    {
                        userPresets.Value.Add(_mapId, favoritesNames);
                    }
                }
                else
                {
                    currentSettings.Add(_securityCenterClient.IdentityClaims.UserId, new Dictionary<Guid, List<string>> { { _mapId, favoritesNames } });
                }

                // Writing the whole dictionary back gives the setter every user's entries, not
                // just the edited one.
                _persistentSettingsService.FavoriteMapPresets = currentSettings;
                // Flipped only after the settings were written; an exception skips this, leaving
                // the flag unchanged.
                presetItem.IsFavorite = !presetItem.IsFavorite;
            }
            catch (Exception e)
            {
                Application.Current.Trace($"Error while saving favorite presets", e);
            }
        }

        private async Task<IMapEntity> GetMapEntityAsync()
        {
            if (_mapEntity == null && _mapId != Guid.Empty)
            {
                // Fetches the entity with its GeoLocalized and ProviderId properties, GeoLocalized
                // being what the ToBounds calls receive; a null result is not cached and is
                // requested again next time.
                _mapEntity = await _securityCenterClient.GetEntityAsync<IMapEntity>(_mapId, "GeoLocalized", "ProviderId");
            }

            return _mapEntity;
        }
    }
}

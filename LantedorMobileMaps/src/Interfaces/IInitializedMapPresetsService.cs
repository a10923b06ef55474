/*
 * Per-map preset operations obtained through IMapPresetsService.ForMap: checking for presets,
 * reading the default view, favorites and all presets as bounds, and marking a favorite.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces;

namespace Lantedor.Mobile.Maps.Interfaces
{
	public interface IInitializedMapPresetsService : IMapPresetsService
	{
		Task<bool> HasPresetsAsync();

		Task<IBounds> GetDefaultViewAsync();

		Task<List<IBounds>> GetFavorites();

		Task<ObservableCollection<IBounds>> GetPresetsAsync();

		Task SetFavoriteAsync(IMapPresetItem preset);
	}
}

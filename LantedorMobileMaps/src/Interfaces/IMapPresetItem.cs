/*
 * A listable map preset with geographic bounds and settable default-view and favorite flags.
 */
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Maps.Interfaces
{
	public interface IMapPresetItem : IListBaseItem
	{
		IBounds GeoBounds { get; }

		bool IsDefaultView { get; set; }

		bool IsFavorite { get; set; }
	}
}

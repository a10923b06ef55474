/*
 * Entry point returning the preset service scoped to one map id.
 */
using System;

namespace Lantedor.Mobile.Maps.Interfaces
{
	public interface IMapPresetsService
	{
		IInitializedMapPresetsService ForMap(Guid map);
	}
}

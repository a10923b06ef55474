/*
 * Exposes a read-only collection of map engine implementations.
 */
using System.Collections.Generic;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Maps.Services
{
	public interface IMapEngineService
	{
		IReadOnlyCollection<IMapEngineImplementation> GetMapEngines();
	}
}

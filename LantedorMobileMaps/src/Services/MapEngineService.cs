/*
 * Exposes the map engine implementations that the current security center connection supports,
 * filtering the injected list of all engines through an IsSupported check on each engine's type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Maps.Services
{
    class MapEngineService :IMapEngineService
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IEnumerable<IMapEngineImplementation> _allMapEngines;

        public MapEngineService(IWorkspaceSecurityCenterClient scClient, IEnumerable<IMapEngineImplementation> allMapEngines)
        {
            _workspaceSecurityCenterClient = scClient;
            _allMapEngines = allMapEngines;
        }

        /// <summary>
        /// Gets the map engines.
        /// </summary>
        public IReadOnlyCollection<IMapEngineImplementation> GetMapEngines()
        {
            // Filtering runs on every call, so the result follows the client's current state; the
            // list is materialized before being wrapped read-only.
            var supportedMapEngines = _allMapEngines.Where(x => x.GetType().IsSupported(_workspaceSecurityCenterClient)).ToList();
            return new ReadOnlyCollection<IMapEngineImplementation>(supportedMapEngines);
        }

    }
}

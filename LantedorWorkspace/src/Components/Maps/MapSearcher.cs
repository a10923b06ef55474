using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Interfaces.Services;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// Finds what the user searches for on the map.
    /// </summary>
    public interface IMapSearcher
    {
        Guid UniqueId { get; }

        Task<MapSearchResults> SearchAsync(MapSearcherContext context, CancellationToken? token = null);
    }

    /// <summary>
    /// A map searcher with the client and the map service at hand.
    /// </summary>
    public abstract class MapSearcher : IMapSearcher
    {
        protected MapSearcher(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IMapService mapService)
        {
            WorkspaceSecurityCenterClient = workspaceSecurityCenterClient;
            MapService = mapService;
        }

        protected IWorkspaceSecurityCenterClient WorkspaceSecurityCenterClient { get; }

        protected IMapService MapService { get; }

        public abstract Guid UniqueId { get; }

        public abstract Task<MapSearchResults> SearchAsync(MapSearcherContext context, CancellationToken? token = null);
    }
}

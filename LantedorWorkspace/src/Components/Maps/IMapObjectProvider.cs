using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// Gives the objects to show on a map.
    /// </summary>
    public interface IMapObjectProvider
    {
        Guid UniqueId { get; }

        int Priority { get; }

        bool IsEnabled { get; set; }

        /// <summary>
        /// Whether the provider only works on a geo-referenced map.
        /// </summary>
        bool RequiresGeoReference { get; }

        event EventHandler<InvalidatedEventArgs> Invalidated;

        bool IsSupported();

        IList<string> GetSupportedEntityTypes();

        void UpdateAllowedEntityType(IList<string> allowedEntityTypes);

        Task<IList<IMapObject>> QueryAsync(MapObjectProviderContext context, CancellationToken? token = null);

        Task<List<MapSearcherResult>> SearchAsync(MapSearcherContext context, CancellationToken? token = null);

        Task ClearAsync();
    }
}

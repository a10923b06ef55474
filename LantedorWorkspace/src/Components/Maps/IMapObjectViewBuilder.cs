using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// Makes the views of the map objects it knows; others are left to other builders.
    /// </summary>
    public interface IMapObjectViewBuilder : IDisposable
    {
        Guid UniqueId { get; }

        int Priority { get; }

        bool IsEnabled { get; set; }

        Task<IList<IMapObjectView>> CreateViewsAsync(IEnumerable<IMapObject> mapObjects);
    }
}

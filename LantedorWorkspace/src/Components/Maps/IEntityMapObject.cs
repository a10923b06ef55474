using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A map object that stands for an entity, which it fetches on demand.
    /// </summary>
    public interface IEntityMapObject : IProvidedMapObject
    {
        Guid EntityId { get; }

        /// <summary>
        /// Null until the entity is fetched.
        /// </summary>
        Entity Entity { get; }

        string Name { get; }

        bool IsPrefetched { get; }

        event EventHandler Prefetched;

        event EventHandler Invalidated;

        void Invalidate();

        Task PrefetchEntityAsync(IMapService mapService);

        void SetEntity(Entity entity);
    }

    /// <summary>
    /// A map object that stands for several entities.
    /// </summary>
    public interface IEntitiesMapObject : IEntityMapObject
    {
        IList<Guid> EntitiesIds { get; }

        IList<Entity> Entities { get; }
    }
}

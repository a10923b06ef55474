using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Workspace.Components.Maps;
using Prism.Events;

namespace Lantedor.Workspace.Events
{
    /// <summary>
    /// How an entity's state is shown on its map views.
    /// </summary>
    public interface IStateUiData
    {
        void ApplyToAffectedViews(IEnumerable<IMapObjectView> views);
    }

    /// <summary>
    /// State to show on the views it selects.
    /// </summary>
    public abstract class StateUiPayload
    {
        protected StateUiPayload(Guid identifier, IStateUiData data)
        {
            Identifier = identifier;
            Data = data;
        }

        public Guid Identifier { get; }

        public IStateUiData Data { get; }

        public abstract IEnumerable<IEntityMapObjectView> FilterViews(IEnumerable<IEntityMapObjectView> views);
    }

    /// <summary>
    /// State to show on the views of one entity.
    /// </summary>
    public sealed class EntityStateUiPayload : StateUiPayload
    {
        public EntityStateUiPayload(Guid entityId, IStateUiData data) : base(entityId, data)
        {
        }

        public override IEnumerable<IEntityMapObjectView> FilterViews(IEnumerable<IEntityMapObjectView> views)
        {
            return views?.Where(view => view.EntityId == Identifier).ToList() ?? new List<IEntityMapObjectView>();
        }
    }

    /// <summary>
    /// A state to show on map views.
    /// </summary>
    public class StateUiUpdateEvent : PubSubEvent<StateUiPayload>
    {
    }

    /// <summary>
    /// The entities whose state the map asks to be published again.
    /// </summary>
    public sealed class EntityStateUIRequestData
    {
        public EntityStateUIRequestData(IEnumerable<Guid> entitiesId)
        {
            EntitiesId = entitiesId?.ToList() ?? new List<Guid>();
        }

        public IReadOnlyList<Guid> EntitiesId { get; }
    }

    /// <summary>
    /// The map asks for the state of entities it shows.
    /// </summary>
    public class EntityStateUIUpdateRequestEvent : PubSubEvent<EntityStateUIRequestData>
    {
    }
}

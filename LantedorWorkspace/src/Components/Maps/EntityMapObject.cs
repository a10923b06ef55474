/*
 * A map marker for one entity, made from a provider's server map object. The constructor copies
 * the server object's position, size, rotation, field of view, type and state colors, and keeps
 * the original as Source. The entity itself arrives later, through PrefetchEntityAsync or
 * SetEntity, which raise Prefetched once it is known. Invalidate only signals listeners.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// A map object of a provider that stands for the entity it links to. It copies the place,
    /// size and look of the server's map object it is made from.
    /// </summary>
    public class EntityMapObject : FieldObject, IEntityMapObject, ISourceMapObject, IClusterableMapObject
    {
        /// <summary>
        /// Leaves every value at its default, so Entity and Name stay null until SetEntity is
        /// called.
        /// </summary>
        public EntityMapObject()
        {
        }

        /// <summary>
        /// A null mapObject throws NullReferenceException at the first copy. StateColors is
        /// assigned by reference, so later changes to the server object's list show here too.
        /// </summary>
        public EntityMapObject(Guid providerId, IMapObject mapObject, Guid entityId)
        {
            ProviderId = providerId;
            EntityId = entityId;
            Source = mapObject;
            GuidValue = mapObject.GuidValue;
            Data = mapObject.Data;
            File = mapObject.File;
            Latitude = mapObject.Latitude;
            Longitude = mapObject.Longitude;
            Link = mapObject.Link;
            RelativeHeight = mapObject.RelativeHeight;
            RelativeWidth = mapObject.RelativeWidth;
            Rotation = mapObject.Rotation;
            ShowFov = mapObject.ShowFov;
            FovDistance = mapObject.FovDistance;
            FovMaxDistance = mapObject.FovMaxDistance;
            FovElevation = mapObject.FovElevation;
            FovOrientation = mapObject.FovOrientation;
            FovWidth = mapObject.FovWidth;
            Type = mapObject.Type;
            StateColors = mapObject.StateColors;
        }

        public Guid GuidValue { get; set; }
        public string Data { get; set; }
        public Guid? File { get; set; }
        public double Latitude { get; set; }
        public Guid? Link { get; set; }
        public double Longitude { get; set; }
        public double RelativeHeight { get; set; }
        public double RelativeWidth { get; set; }
        public double Rotation { get; set; }
        public bool ShowFov { get; set; }
        public double FovDistance { get; set; }
        public double FovMaxDistance { get; set; }
        public double FovElevation { get; set; }
        public double FovOrientation { get; set; }
        public double FovWidth { get; set; }
        public Guid Type { get; set; }
        public IList<IStateColor> StateColors { get; set; }

        public Guid ProviderId { get; set; }

        public object Source { get; set; }

        public Guid EntityId { get; set; }

        public Entity Entity { get; private set; }

        /// <summary>
        /// Null until an entity has been set.
        /// </summary>
        public string Name => Entity?.Name;

        public bool IsClusterable => true;

        /// <summary>
        /// True only while a non-null entity is held.
        /// </summary>
        public bool IsPrefetched { get; private set; }

        public event EventHandler Prefetched;

        public event EventHandler Invalidated;

        /// <summary>
        /// Raises the event only. Entity and IsPrefetched stay as they are.
        /// </summary>
        public void Invalidate()
        {
            Invalidated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fetches the entity through the map service once.
        /// </summary>
        public async Task PrefetchEntityAsync(IMapService mapService)
        {
            // If an earlier fetch returned null, this flag is still false, so the next call
            // fetches again. Two calls made before either finishes both fetch.
            if (IsPrefetched)
                return;

            SetEntity(await mapService.PrefetchEntityAsync<Entity>(EntityId));
        }

        /// <summary>
        /// Passing null clears Entity and resets IsPrefetched without raising an event. Each
        /// non-null entity raises Prefetched, even when one was already set.
        /// </summary>
        public void SetEntity(Entity entity)
        {
            Entity = entity;
            IsPrefetched = entity != null;
            if (IsPrefetched)
                Prefetched?.Invoke(this, EventArgs.Empty);
        }
    }
}

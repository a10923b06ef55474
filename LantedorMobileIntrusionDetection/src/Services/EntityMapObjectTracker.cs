/*
 * Keeps an in-memory index from entity IDs to the IDs of the map objects linked to them. Track and
 * UntrackMapObject add and remove single map objects, and an entity is dropped once its last map
 * object is gone. As a result, an entity counts as tracked exactly while at least one of its map
 * objects is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.IntrusionDetection.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.IntrusionDetection.Services
{
    class EntityMapObjectTracker : IEntityMapObjectTracker
    {
        /// <summary>
        /// Key is the entity ID taken from a map object's Link; value is the set of map object
        /// GuidValues pointing at it.
        /// </summary>
        private readonly Dictionary<Guid, HashSet<Guid>> _trackedEntityMapObjects =
            new Dictionary<Guid, HashSet<Guid>>();

        public void Track(IMapObject mapObject)
        {
            // Map objects whose Link is not a Guid are ignored.
            if (mapObject.Link is Guid entityId)
            {
                if (!IsEntityTracked(entityId))
                {
                    _trackedEntityMapObjects.Add(entityId, new HashSet<Guid>());
                }

                // The set ignores a duplicate add, so tracking the same map object twice leaves
                // one entry.
                _trackedEntityMapObjects[entityId].Add(mapObject.GuidValue);
            }
        }

        public bool IsTracked(IMapObject mapObject)
        {
            // Scans every entity's set, so the cost grows with the number of tracked entities.
            return _trackedEntityMapObjects.Any(trackedEntity => trackedEntity.Value.Contains(mapObject.GuidValue));
        }

        public bool IsTracked(IEntity entity)
        {
            return IsEntityTracked(entity.Id);
        }

        public void UntrackMapObject(IMapObject mapObject)
        {
            if (mapObject.Link is Guid entityId)
            {
                if (IsEntityTracked(entityId))
                {
                    _trackedEntityMapObjects[entityId].Remove(mapObject.GuidValue);

                    // Removing the empty key keeps IsEntityTracked false once no map objects
                    // remain.
                    if (_trackedEntityMapObjects[entityId].Count == 0)
                    {
                        _trackedEntityMapObjects.Remove(entityId);
                    }
                }
            }
        }

        public void UntrackEntity(Guid entityId)
        {
            if (_trackedEntityMapObjects.ContainsKey(entityId))
            {
                // Drops the entity together with all its map objects at once.
                _trackedEntityMapObjects.Remove(entityId);
            }
        }

        public bool IsEntityTracked(Guid entityId)
        {
            return _trackedEntityMapObjects.ContainsKey(entityId);
        }

        public IEnumerable<Guid> GetEntitiesBeingTracked()
        {
            // Returns a copy of the keys, so callers can untrack entities while looping over the
            // result without invalidating the enumeration.
            return _trackedEntityMapObjects.Keys.ToArray();
        }
    }
}

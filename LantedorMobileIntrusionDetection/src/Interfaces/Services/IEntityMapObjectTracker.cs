/*
 * Contract for tracking map objects and their entities: check, add or remove one by object or by
 * entity ID, and list the entity IDs being tracked.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.IntrusionDetection.Interfaces.Services
{
    internal interface IEntityMapObjectTracker
    {
        bool IsTracked(IMapObject mapObject);

        void Track(IMapObject obj);

        bool IsEntityTracked(Guid entityId);

        void UntrackMapObject(IMapObject mapObject);

        void UntrackEntity(Guid entityBeingListenedTo);

        IEnumerable<Guid> GetEntitiesBeingTracked();
    }
}

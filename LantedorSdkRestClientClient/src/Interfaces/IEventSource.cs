/*
 * Exposes three .NET events, for received events, invalidated entities and removed entities, each
 * carrying its own argument type.
 */
using System;
using Lantedor.Sdk.Rest.Client.Client.Args;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The events the server's stream brings.</summary>
    public interface IEventSource
    {
        event EventHandler<EventReceivedArgs> EventReceived;

        event EventHandler<EntityInvalidatedArgs> EntityInvalidated;

        event EventHandler<EntityRemovedArgs> EntityRemoved;
    }
}

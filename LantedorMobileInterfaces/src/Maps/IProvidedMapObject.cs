/*
 * Extends IMapObject with a read-only Guid that identifies the object's provider.
 */
using System;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Interfaces.Maps
{
    public interface IProvidedMapObject : IMapObject
    {
        Guid ProviderId { get; }
    }
}

/*
 * Contract for wrapping entities, one at a time or as a sequence, returning them as IEntity.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System.Collections.Generic;

namespace Lantedor.Mobile.IntrusionDetection.Interfaces.Services
{
    internal interface IIntrusionEntityWrapper
    {
        IEnumerable<IEntity> Wrap(IEnumerable<IEntity> entities);

        IEntity Wrap(IEntity entity);
    }
}

/*
 * Contract for publishing a UI update for one entity, identified by its ID.
 */
using Lantedor.Workspace.Events;
using System;

namespace Lantedor.Mobile.IntrusionDetection.Interfaces.Services
{
    public interface IIntrusionEventPublisher
    {
        void PublishEntityUiUpdateEvent(Guid entityId, IStateUiData data);
    }
}

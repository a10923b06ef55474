/*
 * Contract for a single handler whose signature matches the meaningful state change event, so it
 * can be attached to that event.
 */
using Lantedor.Workspace.EntitySynchronization.StateChange;

namespace Lantedor.Mobile.IntrusionDetection.Interfaces.Services
{
    public interface IIntrusionEntityStateChangeHandlerAggregator
    {
        void OnStateChange(object sender, MeaningfulEntityStateChangeEventArgs eventArgs);
    }
}

/*
 * Extends the general entity state change notifier with an asynchronous way to start listening to
 * a set of entities. The output widget calls it before it attaches its handler.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.EntitySynchronization.StateChange;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.IntrusionDetection.Interfaces.Services
{
    public interface IIntrusionEntityStateChangeNotifier : IEntityStateChangeNotifier
    {
        Task ListenToAsync(IEnumerable<IEntity> entities);
    }
}

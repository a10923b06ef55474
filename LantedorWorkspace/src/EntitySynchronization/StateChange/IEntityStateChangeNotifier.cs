using System;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.EntitySynchronization.StateChange
{
    /// <summary>
    /// Tells when a watched property of an entity it listens to changes.
    /// </summary>
    public interface IEntityStateChangeNotifier : IDisposable
    {
        event EventHandler<MeaningfulEntityStateChangeEventArgs> MeaningfulEntityStateChanged;

        Task StopListeningToAsync(Guid entityId);
    }

    /// <summary>
    /// Acts on the state changes of the entities it is registered for.
    /// </summary>
    public interface IEntityStateChangeHandler
    {
        void OnEntityStateChange(IEntity entity, System.Collections.Generic.ISet<string> propertyChanges);
    }
}

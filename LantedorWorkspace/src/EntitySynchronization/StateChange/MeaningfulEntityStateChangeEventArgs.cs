using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.EntitySynchronization.StateChange
{
    /// <summary>
    /// An entity's new state and which of the watched properties changed.
    /// </summary>
    public sealed class MeaningfulEntityStateChangeEventArgs : EventArgs
    {
        public MeaningfulEntityStateChangeEventArgs(IEntity entity, ISet<string> changedProperties)
        {
            Entity = entity;
            ChangedProperties = changedProperties;
        }

        public IEntity Entity { get; }

        public ISet<string> ChangedProperties { get; }
    }
}

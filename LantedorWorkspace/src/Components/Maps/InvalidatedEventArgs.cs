/*
 * Carries the three groups of map objects that a provider's Invalidated event reports: the added,
 * removed and changed ones.
 */
using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// The map objects a provider added, removed and changed.
    /// </summary>
    public sealed class InvalidatedEventArgs : EventArgs
    {
        /// <summary>
        /// The sequences are stored as given, with no copy and no null check, so a null argument
        /// stays null for the event's handlers.
        /// </summary>
        public InvalidatedEventArgs(IEnumerable<IMapObject> addedItems, IEnumerable<IMapObject> removedItems, IEnumerable<IMapObject> invalidatedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
            InvalidatedItems = invalidatedItems;
        }

        public IEnumerable<IMapObject> AddedItems { get; }

        public IEnumerable<IMapObject> RemovedItems { get; }

        public IEnumerable<IMapObject> InvalidatedItems { get; }
    }
}

/*
 * Event data for a widget item; the constructor takes an ILocatableEntity, but ManagedItem exposes
 * it only as object.
 */
using System;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Interfaces
{
    public class WidgetEventArgs : EventArgs
    {
        public WidgetEventArgs(ILocatableEntity managedItem)
        {
            ManagedItem = managedItem;
        }

        public object ManagedItem { get; }
    }
}

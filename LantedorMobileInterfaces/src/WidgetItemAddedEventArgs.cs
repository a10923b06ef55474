/*
 * Event data for an item added to a widget, carrying the item typed as ILocatableEntity and the
 * WidgetInsertMode chosen for it, both fixed at construction.
 */
using System;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Interfaces
{
    public class WidgetItemAddedEventArgs : EventArgs
    {
        public WidgetItemAddedEventArgs(ILocatableEntity managedItem, WidgetInsertMode insertMode)
        {
            AddedItem = managedItem;
            InsertMode = insertMode;
        }

        public ILocatableEntity AddedItem { get; }
        public WidgetInsertMode InsertMode { get; }
    }
}

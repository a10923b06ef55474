using System;

namespace Lantedor.Mobile.Windows.Controls.Controls
{
    /// <summary>
    /// Event arguments of an item selected in a list.
    /// </summary>
    public class ItemSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the selected item.
        /// </summary>
        public object SelectedItem { get; }

        /// <summary>
        /// Create a new instance of <see cref="ItemSelectedEventArgs"/>
        /// </summary>
        /// <param name="selectedItem">The selected item.</param>
        public ItemSelectedEventArgs(object selectedItem)
        {
            SelectedItem = selectedItem;
        }
    }
}

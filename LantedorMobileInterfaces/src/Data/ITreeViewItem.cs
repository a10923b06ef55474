using System.Collections.Generic;

namespace Lantedor.Mobile.Interfaces.Data 
{
    /// <summary>
    /// Basic tree view item for Mobile
    /// </summary>
    public interface ITreeViewItem : IListBaseItem
    {
        /// <summary>
        /// Indicates whether the item is considered as partially selected by one of its sub items.
        /// </summary>
        bool IsPartialSelected { get; set; }

        /// <summary>
        /// Sub items contained within this instance
        /// </summary>
        List<ITreeViewItem> SubItems { get; set; }

        /// <summary>
        /// Parent of this item
        /// </summary>
        ITreeViewItem Parent { get; set; }
    }
}

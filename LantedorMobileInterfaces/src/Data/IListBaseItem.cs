namespace Lantedor.Mobile.Interfaces.Data 
{
    /// <summary>
    /// Basic item in a list/tree
    /// </summary>
    public interface IListBaseItem
    {
        /// <summary>
        /// The item name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Indicates whether the item is selected or not.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Indicates whether the item is selectable or not.
        /// </summary>
        bool IsSelectable { get; }

        /// <summary>
        /// This value is only interesting when IsSelected is already true. 
        /// It allows to distinguish multiple selection mode where the checkbox would
        /// be displayed and shows the item considered selected.
        /// </summary>
        bool IsMultiSelected { get; set; }
    }
}

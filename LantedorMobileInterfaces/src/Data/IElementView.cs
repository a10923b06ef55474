/*
 * Selectable wrapper around an element object that notifies property changes and supports equality
 * with other wrappers.
 */
using System.ComponentModel;

namespace Lantedor.Mobile.Interfaces.Data 
{
    public interface IElementView : INotifyPropertyChanged, System.IEquatable<IElementView>
    {
        bool IsMultiSelectable { get; set; }
        bool IsSelected { get; set; }
        string GroupName { get; }
        object Element { get; set; }
    }
}

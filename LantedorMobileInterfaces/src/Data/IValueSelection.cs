/*
 * Describes a selectable option: display name, icon, selection flag, a predicate that takes the
 * option itself, and two selection callbacks.
 */
using System;

namespace Lantedor.Mobile.Interfaces.Data 
{
    public interface IValueSelection
    {
        Func<IValueSelection, bool> CanExecuteSelectDelegate { get; set; }
        Action OnSelected { get; set; }
        Action<IValueSelection> OnWillBeSelected { get; set; }
        string DisplayName { get; set; }
        bool IsSelected { get; set; }
        string Icon { get; set; }
    }
}

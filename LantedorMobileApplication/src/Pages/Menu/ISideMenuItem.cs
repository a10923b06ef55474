/*
 * Contract for side menu entries: the icon, title, selection flag and highlight flag can be set,
 * while Priority can only be read.
 */
using Lantedor.Enums;

namespace Lantedor.Mobile.Application.Pages.Menu
{
    public interface ISideMenuItem
    {
        Icons Icon
        {
            get;
            set;
        }
        
        bool IsSelected
        {
            get;
            set;
        }

        bool IsHighlighted
        {
            get;
            set;
        }

        string Title
        {
            get;
            set;
        }

        int Priority { get; }

    }
}

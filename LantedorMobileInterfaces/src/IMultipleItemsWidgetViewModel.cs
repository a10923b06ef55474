/*
 * Widget view model that manages several items, exposing their count, async membership checks, and
 * insertion by insert mode with privileges.
 */
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Interfaces 
{
    public interface IMultipleItemsWidgetViewModel : IWidgetViewModel
    {
        int ItemsCount { get; }
        Task<bool> Contains(object item);
        Task AddManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, WidgetInsertMode insertMode);
    }
}
